/*
 * Encrypts a user id and password with an RSA public key fetched from the key service.
 * GetEncryptedCredentials asks KmsClientService for the key named "ofxsecureplus", then passes
 * each value through EncryptDataUsingRSA, which returns Base64 ciphertext or, on any failure, the
 * original text. The returned KmsInfo starts with the plaintext values and IsEncrypted false, so a
 * failed key lookup hands back plaintext.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;
using EvmeFen.Kms.Model;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using KmsClientService = EvmeFen.Kms.KmsClientService;

namespace EvmeFen.Kms
{
    /// <summary>
    /// KmsHelper
    /// </summary>
    public class KmsHelper
    {
        /// <summary>
        /// Get Credentials
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="userPassword">userPassword</param>
        /// <returns>Encrypted caredential</returns>
        public static KmsInfo GetEncryptedCredentials(string userId, string userPassword)
        {
            KmsInfo kmsInfo = new KmsInfo { IsEncrypted = false, UserId = userId, UserPassword = userPassword };
            KmsClientService kmsClientService = new KmsClientService();
            string encryptedData;
            if (kmsClientService.GetKmsKey("ofxsecureplus", string.Empty, out KmsResponse kmsResponseObject))
            {
                // IsEncrypted ends true when at least one of the two calls succeeded, because the
                // second result is OR-ed in. A null response or blank key makes both calls return
                // false.
                kmsInfo.IsEncrypted = EncryptDataUsingRSA(userId, kmsResponseObject?.PublicKey, out encryptedData);
                kmsInfo.UserId = encryptedData;
                kmsInfo.IsEncrypted |= EncryptDataUsingRSA(userPassword, kmsResponseObject?.PublicKey, out encryptedData);
                kmsInfo.UserPassword = encryptedData;
            }

            return kmsInfo;
        }

        /// <summary>
        /// EncryptDataUsingRSA
        /// </summary>
        public static bool EncryptDataUsingRSA(string inputData, string publicKey, out string encryptedData)
        {
            encryptedData = inputData;
            if (string.IsNullOrWhiteSpace(publicKey))
            {
                return false;
            }

            bool isEncryptionDone = false;
            // The service key is expected as a bare Base64 body; wrapping it in PEM header and
            // footer lines lets PemReader parse it.
            publicKey = "-----BEGIN PUBLIC KEY-----\n" + publicKey + "\n-----END PUBLIC KEY-----";
            try
            {
                byte[] byteData = Encoding.UTF8.GetBytes(inputData);
                // PKCS#1 v1.5 padding over raw RSA encrypts a single block, so the UTF-8 input
                // must be at most the key size in bytes minus 11. With a 2048-bit key that is 256
                // - 11 = 245 bytes, and longer input throws and lands in the catch.
                Pkcs1Encoding pkcs1Encoding = new Pkcs1Encoding(new RsaEngine());
                using (StringReader textReader = new StringReader(publicKey))
                {
                    AsymmetricKeyParameter asymmetricKeyParameter = (AsymmetricKeyParameter)new PemReader(textReader).ReadObject();
                    if (asymmetricKeyParameter != null)
                    {
                        pkcs1Encoding.Init(true, asymmetricKeyParameter);
                        encryptedData = Convert.ToBase64String(pkcs1Encoding.ProcessBlock(byteData, 0, byteData.Length));
                        isEncryptionDone = true;
                    }
                }
            }
            catch(Exception exception)
            {
                encryptedData = inputData;
                isEncryptionDone = false;
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData($"Error in Encryption: {exception}", logType.eStandard);
            }
            return isEncryptionDone;
        }
    }
}
