/*
 * Encrypts a user id and password with an RSA public key fetched from the key-management service.
 * GetEncryptedCredentials asks KmsClientService for the key of a fixed client id and passes it to
 * EncryptDataUsingRSA. That method wraps the key body in PEM markers, reads it with BouncyCastle,
 * applies PKCS#1 v1.5 RSA and returns base64 text. KmsInfo carries the two results, and RSAUtility
 * offers a separate encryption path built on RSACryptoServiceProvider.
 */
using Intuit.VALRENO.Features.Kms.Model;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.VALRENO.Features.Kms
{
    public class KmsInfo
    {
        /// <summary>
        /// Both values start empty, so a failed key fetch yields empty strings rather than null.
        /// </summary>
        public KmsInfo()
        {
            this.userId = string.Empty;
            this.userPassword = string.Empty;
        }

        public string userId { get; set; }

        public string userPassword { get; set; }
    }

    public class RSAUtility
    {
        /// <summary>
        /// Returns null if a CryptographicException is raised while importing the parameters or
        /// encrypting.
        /// </summary>
        public static string RSAEncrypt(string plainText, string key)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    RSAParameters exportParams = rsa.ExportParameters(false);
                    byte[] buffer = Encoding.Default.GetBytes(key);
                    exportParams.Modulus = buffer;
                    rsa.ImportParameters(exportParams);
                    return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(plainText), false));
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }

    public class KmsHelper
    {
        /// <summary>
        /// If the key fetch fails, both fields stay empty; if encrypting one value fails, only that
        /// field is empty.
        /// </summary>
        public static KmsInfo GetEncryptedCredentials(string userId, string userPassword)
        {
            KmsInfo data = new KmsInfo();
            KmsClientService kmsClient = new KmsClientService();
            // This instance is replaced by the out argument of GetKmsKey.
            KmsResponse response = new KmsResponse();
            if (kmsClient.GetKmsKey("ofxsecureplus", string.Empty, out response))
            {
                data.userId = EncryptDataUsingRSA(userId, response.PublicKey);
                data.userPassword = EncryptDataUsingRSA(userPassword, response.PublicKey);
            }
            return data;
        }

        public static string EncryptDataUsingRSA(string strInputData, string strPublicKey)
        {
            // strPublicKey must be the base64 key body alone; adding the header and footer lets
            // PemReader parse it as a public key.
            strPublicKey = "-----BEGIN PUBLIC KEY-----\n" + strPublicKey + "\n-----END PUBLIC KEY-----";
            string encData = string.Empty;
            try
            {
                var publicKeyPlainTextbyte = System.Text.Encoding.UTF8.GetBytes(strInputData);
                Pkcs1Encoding rsa = new Pkcs1Encoding(new RsaEngine());

                using (StringReader sr = new StringReader(strPublicKey))
                {
                    // When ReadObject finds nothing and returns null, encData stays empty; a PEM
                    // object of another type makes the cast throw, which the catch handles.
                    AsymmetricKeyParameter publicKey = (AsymmetricKeyParameter)new PemReader(sr).ReadObject();
                    if (publicKey != null)
                    {
                        rsa.Init(true, publicKey);
                        // ProcessBlock encrypts a single block, so input longer than the key size
                        // minus the 11 bytes of PKCS#1 padding throws and ends in the catch.
                        encData = Convert.ToBase64String(rsa.ProcessBlock(publicKeyPlainTextbyte, 0, publicKeyPlainTextbyte.Length));
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged at error level, and the method still returns the empty string.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Error in Encryption: " + ex, logType.Error);
            }
            return encData;
        }
    }
}
