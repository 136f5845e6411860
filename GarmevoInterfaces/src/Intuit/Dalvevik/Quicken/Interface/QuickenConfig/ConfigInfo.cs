/*
 * Keeps one process-wide choice of country and server environment, and maps that choice to
 * configuration values: base URLs, sign-in and activation URLs, and client ids and secrets. Each
 * value is read from the QuickenConfigURL default settings under a key picked by environment and,
 * for client credentials, also by country. Until SetQuickenRunningEnvironment runs, the private
 * constructor's defaults apply: production and US. That method records the choice as marker files
 * under the common application data folder, so the choice carries over between runs. The class
 * also has two RSA helpers built on BouncyCastle: one verifies a signature and one encrypts with a
 * public key.
 */
using Intuit.Dalvevik.Quicken.Capabilities.QuickenConfig;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ENVIRONMENT = System.Environment;

namespace Intuit.Dalvevik.Quicken.Interface.QuickenConfig
{
    public class ConfigInfo
    {
        /// <summary>
        /// Every credential lookup treats any country other than US as Canada and reads the
        /// settings key ending in _ca.
        /// </summary>
        public enum Country
        {
            US,
            Canada
        }
        /// <summary>
        /// Each mode other than Prod has its own marker file, QA.ini, STG.ini, PREPROD.ini or
        /// BLD.ini, which SetQuickenRunningEnvironment creates or removes. Prod is the mode used
        /// when none of these files exists.
        /// </summary>
        public enum EnvironmentMode
        {
            Prod,
            QA,
            Stg,
            Preprod,
            Bld
        }

        /// <summary>
        /// Only the private constructor and SetQuickenRunningEnvironment assign these fields. Every
        /// getter below reads them, either directly or through Instance.
        /// </summary>
        private Country country;
        private EnvironmentMode environment;

        /// <summary>
        /// Picks one settings key per environment. Every enum value has its own branch, so the
        /// empty-string start value is returned only for an out-of-range value.
        /// </summary>
        public string GetQCSBaseURL()
        {
            string url = string.Empty;

            if (environment == EnvironmentMode.Prod)
            {
                url = (string)QuickenConfigURL.Default["QCS_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.QA)
            {
                url = (string)QuickenConfigURL.Default["QCS_QA_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Stg)
            {
                url = (string)QuickenConfigURL.Default["QCS_STG_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Preprod)
            {
                url = (string)QuickenConfigURL.Default["QCS_PREPROD_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Bld)
            {
                url = (string)QuickenConfigURL.Default["QCS_BLD_BaseServerURL"];
            }

            return url;
        }

        /// <summary>
        /// Uses the same one-key-per-environment mapping as GetQCSBaseURL, but for the FENVARIO
        /// server keys.
        /// </summary>
        public string GetFENVARIOBaseURL()
        {
            string url = string.Empty;

            if (environment == EnvironmentMode.Prod)
            {
                url = (string)QuickenConfigURL.Default["FENVARIO_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.QA)
            {
                url = (string)QuickenConfigURL.Default["FENVARIO_QA_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Stg)
            {
                url = (string)QuickenConfigURL.Default["FENVARIO_STG_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Preprod)
            {
                url = (string)QuickenConfigURL.Default["FENVARIO_PREPROD_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Bld)
            {
                url = (string)QuickenConfigURL.Default["FENVARIO_BLD_BaseServerURL"];
            }
            return url;
        }


        /// <summary>
        /// Only Prod and QA have keys of their own. Stg, Preprod and Bld all fall through to the
        /// SignUrl_Stg key.
        /// </summary>
        public string GetSignInURL()
        {
            string signInUrl;

            if (environment == EnvironmentMode.Prod)
            {
                signInUrl = (string)QuickenConfigURL.Default["SignUrl"]; //prod              
            }
            else if (environment == EnvironmentMode.QA)
            {
                signInUrl = (string)QuickenConfigURL.Default["SignUrl_QA"]; //QA            
            }
            else
            {
                signInUrl = (string)QuickenConfigURL.Default["SignUrl_Stg"];  //stage
            }

            return signInUrl;
        }

        /// <summary>
        /// Any environment other than Prod, including Stg, Preprod and Bld, reads the QA key.
        /// </summary>
        public string GetPayPalBaseURL()
        {
            if (environment == EnvironmentMode.Prod)
            {
                return (string)QuickenConfigURL.Default["PayPalBase_URL"];
            }
            else
            {
                return (string)QuickenConfigURL.Default["PayPalBase_URL_QA"];
            }
        }

        public EnvironmentMode GetQuickenRunningEnvironment()
        {
            return environment;
        }


        public string GetBankLogInURL()
        {
            return "www.google.co.in";
        }

        /// <summary>
        /// The single instance, created when the type is initialized, with the constructor's Prod
        /// and US defaults.
        /// </summary>
        private static readonly ConfigInfo configInfo = new ConfigInfo();

        public static ConfigInfo Instance
        {
            get
            {
                return configInfo;
            }
        }

        /// <summary>
        /// Checks an RSA signature over SHA-256 with PKCS#1 v1.5 padding. dnsPublicKey is the
        /// Base64 of a DER-encoded SubjectPublicKeyInfo, and signature is Base64. Any failure, such
        /// as bad Base64 or an unreadable key, is logged through the IoC error report and returns
        /// false rather than throwing.
        /// </summary>
        public static bool VerifySignature(string plainText, string signature, string dnsPublicKey)
        {
            bool result = false;
            try
            {
                AsymmetricKeyParameter publicKey = PublicKeyFactory.CreateKey(Convert.FromBase64String(dnsPublicKey));
                ISigner signer = SignerUtilities.GetSigner("SHA256WithRSAEncryption");
                // Encoding.ASCII turns each non-ASCII character into '?', so text that contains
                // such characters verifies only if the signer signed those same replaced bytes.
                byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(plainText);
                // Passing false to Init puts the signer in verification mode. BlockUpdate then
                // feeds in the whole message before the signature is compared.
                signer.Init(false, publicKey);
                signer.BlockUpdate(messageBytes, 0, messageBytes.Length);

                byte[] bytestoverify;
                using (MemoryStream ms = new MemoryStream())
                {
                    // The Base64 signature is decoded into a memory stream and then copied out as
                    // the byte array the signer checks.
                    Org.BouncyCastle.Utilities.Encoders.Base64.Decode(signature, ms);
                    bytestoverify = ms.ToArray();
                }

                result = signer.VerifySignature(bytestoverify);
            }
            catch (Exception exc)
            {
                IoC.Resolve<IErrorReport>(IErrorReport_Field.name).LogData("Error Verify DNS Signature : " + exc, logType.Error);
                return false;
            }

            return result;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of strInputData with RSA and PKCS#1 v1.5 padding, and returns
        /// the ciphertext as Base64. strPublicKey must be the bare Base64 body of a public key,
        /// because the PEM header and footer are added here. The data goes through a single
        /// ProcessBlock call, so it must fit in one RSA block: for a 2048-bit key that is 256 minus
        /// 11, or 245 bytes.
        /// </summary>
        public string EncryptDataUsingRSA(string strInputData, string strSignAlgorithm, string strPublicKey,
            string strSignText)
        {
            strPublicKey = "-----BEGIN PUBLIC KEY-----\n" + strPublicKey + "\n-----END PUBLIC KEY-----";
            string strCipherText = string.Empty;

            try
            {
                byte[] plainText = Encoding.UTF8.GetBytes(strInputData);
                Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding engine = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(
                    new Org.BouncyCastle.Crypto.Engines.RsaEngine());

                using (StringReader rdr = new StringReader(strPublicKey))
                {
                    Org.BouncyCastle.OpenSsl.PemReader pemReader =
                        new Org.BouncyCastle.OpenSsl.PemReader(rdr);
                    AsymmetricKeyParameter publicKey =
                        (AsymmetricKeyParameter)pemReader.ReadObject();

                    // If the PEM reader returns no key object, nothing is encrypted and the empty
                    // string is returned.
                    if (publicKey != null)
                    {
                        engine.Init(true, publicKey);
                        strCipherText = Convert.ToBase64String(engine.ProcessBlock(plainText, 0,
                            plainText.Length));
                    }
                }
            }
            catch (CryptographicException exc)
            {
                // Only CryptographicException is caught and logged here; any other exception type
                // leaves the method.
                IoC.Resolve<IErrorReport>(IErrorReport_Field.name).LogData("Error in Encryption: " + exc, logType.Error);
            }

            return strCipherText;
        }

        /// <summary>
        /// country is matched without regard to case against US and CAN; any other value leaves the
        /// current country as it was. For env, Prod deletes all four marker files. QA, Stg, Preprod
        /// or BLD each deletes the other marker files and creates its own. A null, empty or
        /// unrecognised env touches no files.
        /// </summary>
        public void SetQuickenRunningEnvironment(string country, string env)
        {
            // The marker files go in a Quicken folder under the machine-wide common application
            // data folder. That folder must already exist, because File.Create does not create
            // directories.
            string path = ENVIRONMENT.GetFolderPath(ENVIRONMENT.SpecialFolder.CommonApplicationData);
            string sPath = path + @"\Quicken\";
            string QAPath = sPath + "QA.ini";
            string StgPath = sPath + "STG.ini";
            string podPath = sPath + "PREPROD.ini";
            string BldPath = sPath + "BLD.ini";
            if (string.Compare(country, "US", true) == 0)
                this.country = Country.US;
            else if (string.Compare(country, "CAN", true) == 0)
                this.country = Country.Canada;

            // Each env comparison is case-sensitive. For example, "qa" matches no branch, so no
            // files change and the markers left by an earlier run decide the environment.
            if (!string.IsNullOrEmpty(env) && string.Compare(env, "Prod")==0)
            {
                //reset
                if (File.Exists(QAPath))
                    File.Delete(QAPath);
                if (File.Exists(StgPath))
                    File.Delete(StgPath);
                if (File.Exists(podPath))
                    File.Delete(podPath);
                if (File.Exists(BldPath))
                    File.Delete(BldPath);
            }
            else if (!string.IsNullOrEmpty(env) && string.Compare(env, "QA")==0)
            {
                //QA set
                if (File.Exists(StgPath))
                    File.Delete(StgPath);
                if (File.Exists(podPath))
                    File.Delete(podPath);
                if (File.Exists(BldPath))
                    File.Delete(BldPath);

                // File.Create returns an open stream; closing it straight away leaves an empty
                // file whose only job is to exist.
                File.Create(QAPath).Close();
            }
            else if (!string.IsNullOrEmpty(env) && string.Compare(env, "Stg") ==0)
            {
                //Stg set
                if (File.Exists(QAPath))
                    File.Delete(QAPath);
                if (File.Exists(podPath))
                    File.Delete(podPath);
                if (File.Exists(BldPath))
                    File.Delete(BldPath);
                File.Create(StgPath).Close();
            }
            else if(!string.IsNullOrEmpty(env) && string.Compare(env, "Preprod")==0)
            {
                //Preprod set
                if (File.Exists(StgPath))
                    File.Delete(StgPath);
                if (File.Exists(QAPath))
                    File.Delete(QAPath);
                if (File.Exists(BldPath))
                    File.Delete(BldPath);
                File.Create(podPath).Close();
            }
            else if (!string.IsNullOrEmpty(env) && string.Compare(env, "BLD") ==0)
            {
                //BLD set
                if (File.Exists(QAPath))
                    File.Delete(QAPath);
                if (File.Exists(StgPath))
                    File.Delete(StgPath);
                if (File.Exists(podPath))
                    File.Delete(podPath);
                File.Create(BldPath).Close();
            }

            // The environment is read back from the files rather than from env, checked in the
            // order QA, Stg, Preprod, Bld. For example, a null env with both STG.ini and BLD.ini
            // present gives Stg, and with no marker files the result is Prod.
            if (System.IO.File.Exists(QAPath))
            {
                environment = EnvironmentMode.QA;
            }
            else if (System.IO.File.Exists(StgPath))
            {
                environment = EnvironmentMode.Stg;
            }
            else if (System.IO.File.Exists(podPath))
            {
                environment = EnvironmentMode.Preprod;
            }
            else if (System.IO.File.Exists(BldPath))
            {
                environment = EnvironmentMode.Bld;
            }
            else
            {
                environment = EnvironmentMode.Prod;
            }
        }
    

        //Based on product decision they will use different client ID.
        public string GetClientID()
        {
            // Reads the environment through Instance but the country through this object, using
            // the private per-environment helpers below. Since the constructor is private and
            // configInfo is the only instance created in this class, both point to the same state.
            // An out-of-range environment returns the empty string.
            string clientId = string.Empty;
            if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Prod)
            {
                clientId = GetProdClientId();
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.QA)
            {
                clientId = GetQAClientId();
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Stg)
            {
                clientId = GetSTGClientId();
            }
            else if(Instance.GetQuickenRunningEnvironment() ==EnvironmentMode.Preprod)
            {
                clientId = GetPREPRODClientId();
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Bld)
            {
                clientId = GetBLDClientId();
            }
            return clientId;
        }

        /// <summary>
        /// Each client id and secret helper reads its US key when country is US and its _ca key
        /// otherwise. For example, a Canada selection in Prod reads client_id_ca.
        /// </summary>
        private string GetProdClientId()
        {
            string clientId = string.Empty;
            if (country == Country.US)
            {
                clientId = (string)QuickenConfigURL.Default["client_id"];
            }
            else
            {
                clientId = (string)QuickenConfigURL.Default["client_id_ca"];
            }
            return clientId;
        }

        /// <summary>
        /// Looks up one key per environment. Prod reads the ActivationURL key, and Preprod and Bld
        /// read the same RfmPlusUrl_Stg key as Stg.
        /// </summary>
        public string GetRfmPlusUrl()
        {
            string rfmPlusUrl = string.Empty;
            if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Prod)
            {
                rfmPlusUrl = (string)QuickenConfigURL.Default["ActivationURL"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.QA)
            {
                rfmPlusUrl = (string)QuickenConfigURL.Default["RfmPlusUrl_QA"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Stg)
            {
                rfmPlusUrl = (string)QuickenConfigURL.Default["RfmPlusUrl_Stg"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Preprod)
            {
                rfmPlusUrl = (string)QuickenConfigURL.Default["RfmPlusUrl_Stg"];
            }
            else if(Instance.GetQuickenRunningEnvironment()== EnvironmentMode.Bld)
            {
                rfmPlusUrl = (string)QuickenConfigURL.Default["RfmPlusUrl_Stg"];
            }
            return rfmPlusUrl;
        }

        /// <summary>
        /// Works like GetClientID: it picks the per-environment secret helper, and each helper
        /// splits on country in the same way.
        /// </summary>
        public string GetClientSecret()
        {
            string clientSecret = string.Empty;
            if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Prod)
            {
                clientSecret = GetProdClientSecret();
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.QA)
            {
                clientSecret = GetQAClientSecret();
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Stg)
            {
                clientSecret = GetSTGClientSecret();
            }
            else if(Instance.GetQuickenRunningEnvironment()== EnvironmentMode.Preprod)
            {
                clientSecret = GetPREPRODClientSecret();
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Bld)
            {
                clientSecret = GetBLDClientSecret();
            }
            return clientSecret;
        }

        private string GetProdClientSecret()
        {
            string clientSecret = string.Empty;
            if (country == Country.US)
            {
                clientSecret = (string)QuickenConfigURL.Default["client_secret"];
            }
            else
            {
                clientSecret = (string)QuickenConfigURL.Default["client_secret_ca"];
            }
            return clientSecret;
        }

        #region QA ClientID and Secret

        private string GetQAClientId()
        {
            string clientId = string.Empty;
            if (country == Country.US)
            {
                clientId = (string)QuickenConfigURL.Default["client_qa_id"];
            }
            else
            {
                clientId = (string)QuickenConfigURL.Default["client_qa_id_ca"];
            }
            return clientId;
        }

        private string GetQAClientSecret()
        {
            string clientSecret = string.Empty;
            if (country == Country.US)
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_qa_Secret"];
            }
            else
            {
                clientSecret = (string)QuickenConfigURL.Default["client_qa_secret_ca"];
            }
            return clientSecret;
        }
        #endregion

        #region STG ClientID and Secret

        private string GetSTGClientId()
        {
            string clientId = string.Empty;
            if (country == Country.US)
            {
                clientId = (string)QuickenConfigURL.Default["client_stg_id"];
            }
            else
            {
                clientId = (string)QuickenConfigURL.Default["client_stg_id_ca"];
            }
            return clientId;
        }
        #endregion

        #region PREPROD ClientID and Secret

        private string GetPREPRODClientId()
        {
            string clientId = string.Empty;
            if (country == Country.US)
            {
                clientId = (string)QuickenConfigURL.Default["client_preprod_id"];
            }
            else
            {
                clientId = (string)QuickenConfigURL.Default["client_preprod_id_ca"];
            }
            return clientId;
        }
        #endregion

        #region BLD ClientID and Secret

        private string GetBLDClientId()
        {
            string clientId = string.Empty;
            if (country == Country.US)
            {
                clientId = (string)QuickenConfigURL.Default["client_bld_id"];
            }
            else
            {
                clientId = (string)QuickenConfigURL.Default["client_bld_id_ca"];
            }
            return clientId;
        }
        #endregion

        /// <summary>
        /// The secret keys use different capitalisation in different environments, and each lookup
        /// uses its key exactly as written here.
        /// </summary>
        private string GetSTGClientSecret()
        {
            string clientSecret = string.Empty;
            if (country == Country.US)
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_Stg_Secret"];
            }
            else
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_stg_secret_ca"];
            }
            return clientSecret;
        }

        private string GetPREPRODClientSecret()
        {
            string clientSecret = string.Empty;
            if (country == Country.US)
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_preprod_Secret"];
            }
            else
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_preprod_secret_ca"];
            }
            return clientSecret;
        }

        #region BLD ClientSecret
        private string GetBLDClientSecret()
        {
            string clientSecret = string.Empty;
            if (country == Country.US)
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_bld_Secret"];
            }
            else
            {
                clientSecret = (string)QuickenConfigURL.Default["Client_bld_secret_ca"];
            }
            return clientSecret;
        }
        #endregion

        // Activate the Subscription
        public string GetSubscriptionActivationURL()
        {
            // Unlike the RFM and partner-auth lookups, every environment here has an activation
            // key of its own.
            string activationUrl = string.Empty;
            if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Prod)
            {
                activationUrl = (string)QuickenConfigURL.Default["ActivationURL"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.QA)
            {
                activationUrl = (string)QuickenConfigURL.Default["ActivationUrl_QA"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Stg)
            {
                activationUrl = (string)QuickenConfigURL.Default["ActivationUrl_Stg"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Preprod)
            {
                activationUrl = (string)QuickenConfigURL.Default["ActivationUrl_PREPROD"];
            }
            else if(Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Bld)
            {
                activationUrl = (string)QuickenConfigURL.Default["ActivationUrl_BLD"];
            }
            return activationUrl;
        }

        // Authorization ENd Endpoint URL
        public string GetPartnerAuthEndPointURL()
        {
            // Only Prod, QA and Stg have keys of their own; Preprod and Bld reuse the
            // PartnerAuthUrl_Stg key.
            string partnerAuthUrl = string.Empty;
            if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Prod)
            {
                partnerAuthUrl = (string)QuickenConfigURL.Default["PartnerAuthUrl"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.QA)
            {
                partnerAuthUrl = (string)QuickenConfigURL.Default["PartnerAuthUrl_QA"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Stg)
            {
                partnerAuthUrl = (string)QuickenConfigURL.Default["PartnerAuthUrl_Stg"];
            }
            else if (Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Preprod)
            {
                partnerAuthUrl = (string)QuickenConfigURL.Default["PartnerAuthUrl_Stg"];
            }
            else if(Instance.GetQuickenRunningEnvironment() == EnvironmentMode.Bld)
            {
                partnerAuthUrl = (string)QuickenConfigURL.Default["PartnerAuthUrl_Stg"];
            }

            return partnerAuthUrl;
        }

        /// <summary>
        /// Private, so the static configInfo field is the only instance. It points to production
        /// and US until SetQuickenRunningEnvironment changes that.
        /// </summary>
        private ConfigInfo()
        {
            environment = EnvironmentMode.Prod;  //by default it will be pointed to production
            country = Country.US; //by defult it will be US.
        }

        /// <summary>
        /// Picks the data platform URL from the executing assembly's version, whatever the
        /// environment. A minor version of 0, as in 3.0.5, reads the QCS_DataPlatformInternalURL
        /// key; any other minor version, as in 3.2.1, reads QCS_DataPlatformURL.
        /// </summary>
        public string GetDataPlatformUrl()
        {
            string url = string.Empty;
            if (Assembly.GetExecutingAssembly().GetName().Version.Minor == 0)
            {
                url = (string)QuickenConfigURL.Default["QCS_DataPlatformInternalURL"];
            }
            else
            {
                url = (string)QuickenConfigURL.Default["QCS_DataPlatformURL"];
            }

            return url;
        }
    }
}
