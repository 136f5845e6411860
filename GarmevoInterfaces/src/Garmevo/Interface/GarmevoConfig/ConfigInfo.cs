using System;
using System.Collections.Generic;
using System.Linq;
using Garmevo.Capabilities.GarmevoConfig;
using System.Windows;
using System.IO;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Utilities.Encoders;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.OpenSsl;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using System.Reflection;

namespace Garmevo.Interface.GarmevoConfig
{
	/// <summary>
	/// Process-wide settings holder reached through Instance. Environment and country stay at
	/// Prod/US until SetGarmevoRunningEnvironment runs.
	/// </summary>
	public class ConfigInfo
	{

		#region Enums

		/// <summary>
		/// Garmevo running environment
		/// </summary>
		public enum EnvironmentMode
		{
			Prod,
			QA,
			Stg,
			Preprod,
            Bld,

			// Other names callers give the same environments.
			Production = Prod, ProdMode = Prod, Modelstation = Prod,
			QaAutomation = QA, QueenLab = QA,
			Staging = Stg, STAGING = Stg,
			PreProd = Preprod,
			BLD = Bld, Build = Bld, Develop = Bld,
		}

		/// <summary>
		/// Garmevo running country
		/// </summary>
		public enum Country
		{
			US,
			Canada
		}

		#endregion

		#region Members

		private Country country;
		private EnvironmentMode environment;
		/// <summary>
		/// The static readonly field is built once, when the type initialises, so every caller
		/// shares one environment and country.
		/// </summary>
		private static readonly ConfigInfo configInfo = new ConfigInfo();

		#endregion

		/// <summary>
		/// Check whether Garmevo is running in Prod environment
		/// </summary>
		/// <returns></returns>
		public bool IsInProdEnvironment()
		{
			return environment == EnvironmentMode.Prod;
		}

		/// <summary>
		/// Get Garmevo Customer Service (QCS) base URL based on the current running environment.
		/// </summary>
		/// <returns>QCS URL</returns>
		public string GetQCSBaseURL()
		{
			// An environment with no matching branch yields an empty string, not null.
			string baseURL = string.Empty;

			if (environment == EnvironmentMode.Prod)
			{
				baseURL = (string)GarmevoConfigURL.Default["QCS_BaseServerURL"];
			}
			else if (environment == EnvironmentMode.QA)
			{
				baseURL = (string)GarmevoConfigURL.Default["QCS_QA_BaseServerURL"];
			}
			else if (environment == EnvironmentMode.Stg)
			{
				baseURL = (string)GarmevoConfigURL.Default["QCS_STG_BaseServerURL"];
			}
            else if (environment == EnvironmentMode.Preprod)
            {
                baseURL = (string)GarmevoConfigURL.Default["QCS_PREPROD_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Bld)
            {
                baseURL = (string)GarmevoConfigURL.Default["QCS_BLD_BaseServerURL"];
            }

            return baseURL;
		}

		/// <summary>
		/// Get Garmevo App Mobile (FENVARIO) URL based on the current running environment.
		/// </summary>
		/// <returns>FENVARIO URL</returns>
		public string GetFENVARIOBaseURL()
		{
			string baseURL = string.Empty;

			if (environment == EnvironmentMode.Prod)
			{
				baseURL = (string)GarmevoConfigURL.Default["FENVARIO_BaseServerURL"];
			}
			else if (environment == EnvironmentMode.QA)
			{
				baseURL = (string)GarmevoConfigURL.Default["FENVARIO_QA_BaseServerURL"];
			}
			else if (environment == EnvironmentMode.Stg)
			{
				baseURL = (string)GarmevoConfigURL.Default["FENVARIO_STG_BaseServerURL"];
			}
            else if (environment == EnvironmentMode.Preprod)
            {
                baseURL = (string)GarmevoConfigURL.Default["FENVARIO_PREPROD_BaseServerURL"];
            }
            else if (environment == EnvironmentMode.Bld)
            {
                baseURL = (string)GarmevoConfigURL.Default["FENVARIO_BLD_BaseServerURL"];
            }

            return baseURL;
		}

		/// <summary>
		/// Get SignInURL based on the current running environment.
		/// </summary>
		/// <returns>string</returns>
		public string GetSignInURL()
		{
			string signInURL;

			// Stg has no branch of its own here. It and any value not listed fall to the
			// SignUrl_Stg key.
			if (environment == EnvironmentMode.Prod)
			{
				signInURL = (string)GarmevoConfigURL.Default["SignUrl"];
			}
			else if (environment == EnvironmentMode.QA)
			{
				signInURL = (string)GarmevoConfigURL.Default["SignUrl_QA"];
			}
            else if (environment == EnvironmentMode.Preprod)
            {
                signInURL = (string)GarmevoConfigURL.Default["SignUrl_PREPROD"];
            }
            else if (environment == EnvironmentMode.Bld)
            {
                signInURL = (string)GarmevoConfigURL.Default["SignUrl_BLD"];
            }
            else
			{
				signInURL = (string)GarmevoConfigURL.Default["SignUrl_Stg"];
			}

			return signInURL;
		}

		/// <summary>
		/// Get PayPal Base URL based on the current running environment.
		/// </summary>
		/// <returns>PayPalBase URL</returns>
		public string GetPayPalBaseURL()
		{
			// Every non-Prod environment shares the QA PayPal address.
			if (environment == EnvironmentMode.Prod)
			{
				return (string)GarmevoConfigURL.Default["PayPalBase_URL"];
			}

			return (string)GarmevoConfigURL.Default["PayPalBase_URL_QA"];
		}

		/// <summary>
		/// Get the My Account sign-in page URL; one setting serves every environment.
		/// </summary>
		public string GetMyAccountLoginURL()
		{
			return (string)GarmevoConfigURL.Default["MyAccountLoginURL"];
		}

		/// <summary>
		/// Get current Garmevo running environment like Prod/QA Environment
		/// </summary>
		/// <returns>Garmevo running environment. </returns>
		public EnvironmentMode GetGarmevoRunningEnvironment()
		{
			return environment;
		}

		/// <summary>
		/// to find the bank login url
		/// </summary>
		/// <returns></returns>
		public string GetBankLogInURL()
		{
			string bankLoginUrl = string.Empty;

			bankLoginUrl = "www.google.co.in";

			return bankLoginUrl;
		}

		/// <summary>
		/// Verify Xml signature using DNS public key
		/// </summary>
		/// <param name="plainText">Signature needed to be verified</param>
		/// <param name="signature">Signature to be matched with plain text signature</param>
		/// <param name="dnsPublicKey">DNS public key</param>
		/// <returns>True if Signature is verified else false</returns>
		public static bool VerifySignature(string plainText, string signature, string dnsPublicKey)
		{
			// Any failure (bad Base64, malformed key, wrong key type) is logged and reported as
			// false, so callers never see an exception from here.
			try
			{
				// Convert DNS String Form to DER Encode byte encoding
				AsymmetricKeyParameter publicKey = PublicKeyFactory.CreateKey(Convert.FromBase64String(dnsPublicKey));

				ISigner verifier = SignerUtilities.GetSigner("SHA256WithRSAEncryption");

				// The text is hashed as ASCII, so each non-ASCII character becomes '?'. The signer
				// must have signed the same bytes or verification fails.
				byte[] plainTextSignature = Encoding.ASCII.GetBytes(plainText);

				// false puts the signer into verify mode with the public key.
				verifier.Init(false, publicKey);

				verifier.BlockUpdate(plainTextSignature, 0, plainTextSignature.Length);

				byte[] receivedSignature;

				using (MemoryStream memoryStream = new MemoryStream())
				{
					// Convert Signature String Form to byte encoding
					Base64.Decode(signature, memoryStream);
					receivedSignature = memoryStream.ToArray();
				}

				bool isVerified = verifier.VerifySignature(receivedSignature);

				return isVerified;
			}
			catch (Exception e)
			{
				// The logger is resolved through IoC at failure time, so a missing registration
				// surfaces only inside this catch.
				IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData(@"Error Verify DNS Signature : " + e.ToString(), logType.Error);
			}

			return false;
		}

		/// <summary>
		/// Encrypt Data using RSA Encryption
		/// </summary>
		/// <param name="strInputData">Data to Encrypt</param>
		/// <param name="strSignAlgorithm">RSA Signature Algorithm</param>
		/// <param name="strPublicKey">Public Key for Encryption</param>
		/// <param name="strSignText">Sign Text</param>
		/// <returns>Encrypted String</returns>
		public string EncryptDataUsingRSA(string strInputData, string strSignAlgorithm, string strPublicKey, string strSignText)
		{
			// Add new line characters because we are getting public key without new line characters from dns
			strPublicKey = "-----BEGIN PUBLIC KEY-----\n" + strPublicKey + "\n-----END PUBLIC KEY-----";
			// Stays empty when the PEM text yields no key or a CryptographicException is caught.
			// Other exception types propagate to the caller.
			string strEncryptedString = string.Empty;

			try
			{
				byte[] bInputData = Encoding.UTF8.GetBytes(strInputData);
				// PKCS#1 v1.5 padding caps the input at key size minus 11 bytes. For example, a
				// 2048-bit key (256 bytes) accepts at most 245 UTF-8 bytes in one block.
				Pkcs1Encoding rsaEngine = new Pkcs1Encoding(new RsaEngine());

				AsymmetricKeyParameter publicKeyParam;
				using (StringReader sr = new StringReader(strPublicKey))
				{
					var pemReader = new PemReader(sr);
					// The cast assumes the PEM holds a bare public key. Other PEM object types
					// make the cast throw.
					publicKeyParam = (AsymmetricKeyParameter)pemReader.ReadObject();
					if (publicKeyParam != null)
					{
						rsaEngine.Init(true, publicKeyParam);
					}
					else
					{
						return strEncryptedString;
					}
				}

				// A single ProcessBlock call encrypts everything, so input longer than one block
				// is not split.
				strEncryptedString = Convert.ToBase64String(rsaEngine.ProcessBlock(bInputData, 0, bInputData.Length));
			}
			catch (System.Security.Cryptography.CryptographicException cryptoGraphicException)
			{
				IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData(@"Error in Encryption: " + cryptoGraphicException.ToString(), logType.Error);
			}

			return strEncryptedString;
		}

		/// <summary>
		/// The name callers of the other family use for GetGarmevoRunningEnvironment.
		/// </summary>
		public EnvironmentMode GetQuickenRunningEnvironment()
		{
			return GetGarmevoRunningEnvironment();
		}

		/// <summary>
		/// The name callers of the other family use for SetGarmevoRunningEnvironment.
		/// </summary>
		public void SetQuickenRunningEnvironment(string country, string env)
		{
			SetGarmevoRunningEnvironment(country, env);
		}

		/// <summary>
		/// Prod reuses the ActivationURL setting, and Preprod and Bld both reuse the staging RFM+
		/// URL.
		/// </summary>
		public string GetRfmPlusUrl()
		{
			string rfmPlusUrl = string.Empty;
			if (environment == EnvironmentMode.Prod)
			{
				rfmPlusUrl = (string)GarmevoConfigURL.Default["ActivationURL"];
			}
			else if (environment == EnvironmentMode.QA)
			{
				rfmPlusUrl = (string)GarmevoConfigURL.Default["RfmPlusUrl_QA"];
			}
			else if (environment == EnvironmentMode.Stg || environment == EnvironmentMode.Preprod || environment == EnvironmentMode.Bld)
			{
				rfmPlusUrl = (string)GarmevoConfigURL.Default["RfmPlusUrl_Stg"];
			}
			return rfmPlusUrl;
		}

		/// <summary>
		/// Set Running Environment based on the Command line argument
		/// </summary>
		public void SetGarmevoRunningEnvironment(string country, string env)
		{
			// Get the Default path for Config. files
			string strConfigFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\";

			// QA Environment required configuration files 
			string strIntuFilePath = strConfigFilePath + "\\Config\\intu_onl.ini";
			// Each marker file only needs to exist to select its environment. Its contents are
			// never read.
			string strConfigFileQAEnv = strConfigFilePath + "QA.ini";
			string strConfigFileSTGEnv = strConfigFilePath + "STG.ini";
			string strConfigFilePreProdEnv = strConfigFilePath + "PREPROD.ini";
            string strConfigFileBldEnv = strConfigFilePath + "BLD.ini";

            // The country match ignores case. An unrecognised or null country keeps the previous
            // value, US by default.
            if (string.Compare(country, "US", true) == 0)
			{
				this.country = Country.US;
			}
			else if (string.Compare(country, "CAN", true) == 0)
			{
				this.country = Country.Canada;
			}

			// The environment match is case-sensitive and exact: "Prod", "QA", "Stg", "Preprod",
			// "BLD". A null or other value leaves the marker files untouched, so the environment
			// comes from whatever files already exist.
			if (!string.IsNullOrEmpty(env) && (string.Compare(env, "Prod") == 0))
			{
				// File.Delete does nothing for a missing file but throws if the directory is
				// missing. File.Create below likewise needs the directory to exist.
				File.Delete(strConfigFileQAEnv);
				File.Delete(strConfigFileSTGEnv);
				File.Delete(strConfigFilePreProdEnv);
				File.Delete(strConfigFileBldEnv);
				// Only Prod removes the intu file. Every test environment rewrites it.
				File.Delete(strIntuFilePath);
			}
			else if (!string.IsNullOrEmpty(env) && (string.Compare(env, "QA") == 0))
			{
				File.Delete(strConfigFileSTGEnv);
				File.Delete(strConfigFilePreProdEnv);
				File.Delete(strConfigFileBldEnv);
				// Create returns an open stream. It is closed at once so the marker is not held
				// locked.
				File.Create(strConfigFileQAEnv).Close();
				WriteIntuFile(strIntuFilePath);
			}
			else if (!string.IsNullOrEmpty(env) && (string.Compare(env, "Stg") == 0))
			{
				File.Delete(strConfigFileQAEnv);
				File.Delete(strConfigFilePreProdEnv);
				File.Delete(strConfigFileBldEnv);
				File.Create(strConfigFileSTGEnv).Close();
				WriteIntuFile(strIntuFilePath);
			}
			else if (!string.IsNullOrEmpty(env) && (string.Compare(env, "Preprod") == 0))
			{
				File.Delete(strConfigFileQAEnv);
				File.Delete(strConfigFileSTGEnv);
				File.Delete(strConfigFileBldEnv);
				File.Create(strConfigFilePreProdEnv).Close();
				WriteIntuFile(strIntuFilePath);
			}
			else if (!string.IsNullOrEmpty(env) && (string.Compare(env, "BLD") == 0))
			{
				File.Delete(strConfigFileQAEnv);
				File.Delete(strConfigFileSTGEnv);
				File.Delete(strConfigFilePreProdEnv);
				File.Create(strConfigFileBldEnv).Close();
				WriteIntuFile(strIntuFilePath);
			}

			// If several markers exist, the precedence is QA, then STG, then PREPROD, then BLD.
			// With none present the environment is Prod.
			if (File.Exists(strConfigFileQAEnv))
			{
				environment = EnvironmentMode.QA;
			}
			else if (File.Exists(strConfigFileSTGEnv))
			{
				environment = EnvironmentMode.Stg;
			}
			else if (File.Exists(strConfigFilePreProdEnv))
			{
				environment = EnvironmentMode.Preprod;
			}
            else if (File.Exists(strConfigFileBldEnv))
            {
                environment = EnvironmentMode.Bld;
            }
            else
			{
				environment = EnvironmentMode.Prod;
			}
		}

		#region PrivateMethods

		/// <summary>
		/// Write contents in Intu config file
		/// </summary>
		/// <param name="intuFilePath"></param>
		private void WriteIntuFile(string intuFilePath)
		{
			// The file is deleted before being rewritten, so it is always replaced, never appended
			// to.
			File.Delete(intuFilePath);
			List<string> intuFileContents = new List<string>
			{
				"[CustomerCentral]",
				"WebService=https://aggregation-e2e.example/soap/api",
				"userid=testadmin",
				"Password=<password>"
			};

			File.WriteAllLines(intuFilePath, intuFileContents);
		}

		/// <summary>
		/// Get Client Id from connect client registration spreadsheet
		/// </summary>
		/// <returns></returns>
		public string GetClientID()
		{
			string strClientId = string.Empty;

			// These branches read the shared Instance, not this object. Since the constructor is
			// private they are the same object.
			if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Prod)
			{
				strClientId = GetProdClientId();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.QA)
			{
				strClientId = GetQAClientId();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Stg)
			{
				strClientId = GetSTGClientId();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Preprod)
			{
				strClientId = GetPREPRODClientId();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Bld)
			{
                strClientId = GetBLDClientId();
            }

			return strClientId;
		}

		/// <summary>
		/// Get PROD Client Id
		/// </summary>
		/// <returns></returns>
		private string GetProdClientId()
		{
			string strClientId = string.Empty;

			// Every non-US country uses the _ca keys. The same split applies in the other client
			// id and secret getters.
			if (country == Country.US)
			{
				strClientId = (string)GarmevoConfigURL.Default["client_id"];
			}
			else
			{
				strClientId = (string)GarmevoConfigURL.Default["client_id_ca"];
			}

			return strClientId;
		}

		/// <summary>
		/// Get Client Secret from connect client registration spreadsheet
		/// </summary>
		/// <returns></returns>
		public string GetClientSecret()
		{
			string strClientSecret = string.Empty;
			if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Prod)
			{
				strClientSecret = GetProdClientSecret();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.QA)
			{
				strClientSecret = GetQAClientSecret();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Stg)
			{
				strClientSecret = GetSTGClientSecret();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Preprod)
			{
				strClientSecret = GetPREPRODClientSecret();
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Bld)
			{
                strClientSecret = GetBLDClientSecret();

            }

			return strClientSecret;
		}
		/// <summary>
		/// Get PROD Client Secret
		/// </summary>
		/// <returns></returns>
		private string GetProdClientSecret()
		{
			string strClientSecret = string.Empty;
			if (country == Country.US)
			{
				strClientSecret = (string)GarmevoConfigURL.Default["client_secret"];
			}
			else
			{
				strClientSecret = (string)GarmevoConfigURL.Default["client_secret_ca"];
			}

			return strClientSecret;
		}
		/// <summary>
		/// Get QA Client Id
		/// </summary>
		/// <returns></returns>
		private string GetQAClientId()
		{
			string strClientId = string.Empty;

			if (country == Country.US)
			{
				strClientId = (string)GarmevoConfigURL.Default["client_qa_id"];
			}
			else
			{
				strClientId = (string)GarmevoConfigURL.Default["client_qa_id_ca"];
			}

			return strClientId;
		}

		/// <summary>
		/// Get QA Client Secret
		/// </summary>
		/// <returns></returns>
		private string GetQAClientSecret()
		{
			string strClientSecret = string.Empty;

			if (country == Country.US)
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_qa_Secret"];
			}
			else
			{
				strClientSecret = (string)GarmevoConfigURL.Default["client_qa_secret_ca"];
			}
			return strClientSecret;
		}
		/// <summary>
		/// Get STG Client Id
		/// </summary>
		/// <returns></returns>
		private string GetSTGClientId()
		{
			string strClientId = string.Empty;

			if (country == Country.US)
			{
				strClientId = (string)GarmevoConfigURL.Default["client_stg_id"];
			}
			else
			{
				strClientId = (string)GarmevoConfigURL.Default["client_stg_id_ca"];
			}

			return strClientId;
		}

		/// <summary>
		/// Get PREPROD Client Id
		/// </summary>
		/// <returns></returns>
		private string GetPREPRODClientId()
		{
			string strClientId = string.Empty;

			if (country == Country.US)
			{
				strClientId = (string)GarmevoConfigURL.Default["client_preprod_id"];
			}
			else
			{
				strClientId = (string)GarmevoConfigURL.Default["client_preprod_id_ca"];
			}

			return strClientId;
		}

        /// <summary>
        /// Get BLD Client Id
        /// </summary>
        /// <returns></returns>
        private string GetBLDClientId()
        {
            string strClientId = string.Empty;

            if (country == Country.US)
            {
                strClientId = (string)GarmevoConfigURL.Default["client_bld_id"];
            }
            else
            {
                strClientId = (string)GarmevoConfigURL.Default["client_bld_id_ca"];
            }

            return strClientId;
        }

        /// <summary>
        /// Get STG Client Secret
        /// </summary>
        /// <returns></returns>
        private string GetSTGClientSecret()
		{
			string strClientSecret = string.Empty;

			if (country == Country.US)
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_Stg_Secret"];
			}
			else
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_stg_secret_ca"];
			}

			return strClientSecret;
		}

		/// <summary>
		/// Get PREPROD Client Secret
		/// </summary>
		/// <returns></returns>
		private string GetPREPRODClientSecret()
		{
			string strClientSecret = string.Empty;

			if (country == Country.US)
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_preprod_Secret"];
			}
			else
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_preprod_secret_ca"];
			}

			return strClientSecret;
		}

		/// <summary>
		/// Get BLD Client Secret
		/// </summary>
		/// <returns></returns>
		private string GetBLDClientSecret()
		{
			string strClientSecret = string.Empty;

			if (country == Country.US)
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_bld_Secret"];
			}
			else
			{
				strClientSecret = (string)GarmevoConfigURL.Default["Client_bld_secret_ca"];
			}

			return strClientSecret;
		}


		#endregion

		#region PublicProperties

		/// <summary>
		/// Get instance for Singleton class
		/// Initialize static readonly will be initialized only once
		///  </summary>
		public static ConfigInfo Instance
		{
			get
			{
				return configInfo;
			}
		}

		#endregion

		/// <summary>
		/// Subscription Activation URL
		/// </summary>
		/// <returns></returns>
		public string GetSubscriptionActivationURL()
		{
			string strActivationURL = string.Empty;

			// An environment with no matching branch returns an empty string.
			if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Prod)
			{
				strActivationURL = (string)GarmevoConfigURL.Default["ActivationURL"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.QA)
			{
				strActivationURL = (string)GarmevoConfigURL.Default["ActivationUrl_QA"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Stg)
			{
				strActivationURL = (string)GarmevoConfigURL.Default["ActivationUrl_Stg"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Preprod)
			{
				strActivationURL = (string)GarmevoConfigURL.Default["ActivationUrl_PREPROD"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Stg) // This suppose to be .GarmevoConstants.Environment.BLD, but to avoid config changes - in testing phase
			{
				strActivationURL = (string)GarmevoConfigURL.Default["ActivationUrl_BLD"];
			}

			return strActivationURL;
		}

		/// <summary>
		/// Get Partner Authentication End Point
		/// </summary>
		/// <returns></returns>
		public string GetPartnerAuthEndPointURL()
		{
			string strAuthenticationURL = string.Empty;

			if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Prod)
			{
				strAuthenticationURL = (string)GarmevoConfigURL.Default["PartnerAuthUrl"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.QA)
			{
				strAuthenticationURL = (string)GarmevoConfigURL.Default["PartnerAuthUrl_QA"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Stg)
			{
				strAuthenticationURL = (string)GarmevoConfigURL.Default["PartnerAuthUrl_Stg"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Preprod)
			{
				// Preprod and Bld read the same PartnerAuthUrl_Stg key as Stg.
				strAuthenticationURL = (string)GarmevoConfigURL.Default["PartnerAuthUrl_Stg"];
			}
			else if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == EnvironmentMode.Bld)
			{
				strAuthenticationURL = (string)GarmevoConfigURL.Default["PartnerAuthUrl_Stg"];
			}

			return strAuthenticationURL;
		}

		/// <summary>
		/// Default Constructor sets Prod EnvironmentMode and US Country
		/// </summary>
		private ConfigInfo ()
		{
			// These defaults apply until SetGarmevoRunningEnvironment is called.
			environment = EnvironmentMode.Prod;
			country = Country.US;
		}

		/// <summary>
		/// Get DataPlatform URL
		/// </summary>
		/// <returns></returns>
		public string GetDataPlatformUrl()
		{
			string strDataPlatformUrl = string.Empty;
			// The choice depends on the assembly version, not the environment. For example,
			// 3.0.x.x selects the internal URL and 3.1.x.x the public one.
			if (Assembly.GetExecutingAssembly().GetName().Version.Minor == 0)
			{
				strDataPlatformUrl = (string)GarmevoConfigURL.Default["QCS_DataPlatformInternalURL"];
			}
			else
			{
				strDataPlatformUrl = (string)GarmevoConfigURL.Default["QCS_DataPlatformURL"];
			}

			return strDataPlatformUrl;
		}

		/// <summary>
		/// Gets the certificates thumb print
		/// </summary>		
		public static string GetFileThumbprint(string fileName)
		{
			// Returned empty when the file is missing, unreadable or carries no certificate,
			// because every failure is caught and logged.
			string thumbprint = string.Empty;

			try
			{
				X509Certificate2 certificate = new X509Certificate2();
				if (certificate != null)
				{
					FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
					if (fileStream != null)
					{
						// The length is cast to int, so files of 2 GB or more fail here.
						int iFileSize = (int)fileStream.Length;
						byte[] certificateData = new byte[iFileSize];
						iFileSize = fileStream.Read(certificateData, 0, iFileSize);
						fileStream.Close();
						// Importing a signed file loads its signer certificate, so the thumbprint
						// is that of the signing certificate, not a hash of the file.
						certificate.Import(certificateData);
						thumbprint = certificate.Thumbprint;
					}
					// Reset releases the certificate's native resources once the thumbprint string
					// has been copied out.
					certificate.Reset();
				}
			}
			catch (Exception ex)
			{
				IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("GetFileThumbprint : " + ex, logType.Error);
			}
			return thumbprint;
		}

		/// <summary>
		/// Match the file thumbprint values
		/// </summary>		
		public static bool VerifyFileThumbprint(string filePath)
		{
			// Returns true only when the running executable and the given file carry the same
			// signer thumbprint. Any exception yields false.
			bool isVerfied = false;
			try
			{
				Process currentProcess = Process.GetCurrentProcess();
				string processFilePath = currentProcess.MainModule.FileName;
				FileVersionInfo fileVersionInfo = currentProcess.MainModule.FileVersionInfo;
				string processThumbPrint = GetFileThumbprint(processFilePath);
				string thumbPrint = GetFileThumbprint(filePath);
				if (processThumbPrint == thumbPrint)
					isVerfied = true;
				else
					IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("File thumb print didn't match", logType.Error);
			}
			catch (Exception ex)
			{
				IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Error in verify file thumb print : " + ex, logType.Error);
			}
			return isVerfied;
		}

		/// <summary>
		/// Boolean expression to find weather Canada version is running or US
		/// </summary>		
		public static bool IsCanadaVersion()
		{
			// Reads the shared Instance, so the result follows the last
			// SetGarmevoRunningEnvironment call.
			return (Country.Canada == ConfigInfo.Instance.country);
		}
	}
}
