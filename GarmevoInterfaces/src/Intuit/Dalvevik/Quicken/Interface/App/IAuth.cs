using System;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;


namespace Intuit.Dalvevik.Quicken.Interface.App
{
    /// <summary>
    /// Contract for sign-in, password vault, registration and subscription state. Methods with an
    /// out string always assign it, as C# requires, even when they return false. Check the bool
    /// before using the string.
    /// </summary>
    public interface IAuth
    {
        /// <summary>
        /// Password from the auth password vault.
        /// </summary>
        /// <param name="aSecPassword"></param>
        /// <returns></returns>
        bool GetAuthPassword( out string aSecPassword );



        /// <summary>
        /// Retrieve authenticated user name.
        /// </summary>
        /// <returns></returns>
        string GetAuthUserName();


        /// <summary>
        /// Retrieve and return a .ini section/key pair.
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        string GetINIValue( string FileName, string Section, string Key );



        /// <summary>
        /// Prompt to open a password vault and return password.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        bool GetVaultPassword( out string password );



        /// <summary>
        /// Read side of SetUserId.
        /// </summary>
        string GetUserID();




        /// <summary>
        /// Return a skuname.
        /// </summary>
        /// <returns></returns>
        string GetSkuName();

        /// <summary>
        /// Read side of SetRegId.
        /// </summary>
        string GetRegId();
        string GetOracleSKU();
        /// <summary>
        /// Returned as a plain string; no format is enforced by this contract.
        /// </summary>
        string GetProductKey();



        /// <summary>
        /// Return ISO code for user's country.
        /// </summary>
        /// <returns></returns>
        string GetCountryName();


        /// <summary>
        /// Return OS which the product is running on
        /// </summary>
        /// <returns></returns>
        string GetCurrentOS();

        /// <summary>
        /// Return Application Version 
        /// </summary>
        /// <returns></returns>
        string GetApplicationVersion();

        /// <summary>
        /// Return Patch Version
        /// </summary>
        /// <returns></returns>
        string GetPatchVersion();

        /// <summary>
        /// Return Qw Version
        /// </summary>
        int[] GetQWVersion();

        /// <summary>
        /// Return true if pwd file is created indicator of Subscription user.
        /// </summary>
        bool IsPasswordVaultExist();


        /// <summary>
        /// Return true if the password vault is open.
        /// </summary>
        bool IsPasswordVaultOpen();


        /// <summary>
        /// One of several SKU checks, alongside GetSkuName and GetOracleSKU.
        /// </summary>
        bool IsCheckBookSKU();


        /// <summary>
        /// Returns true if migratin flag has been set.
        /// </summary>
        /// <returns></returns>
        bool IsConvertedToIAM();



        /// <summary>
        /// Returns true if sync is in progress.
        /// </summary>
        /// <returns></returns>
        bool IsSyncInProgress();




        /// <summary>
        /// Return truw if trial mode flag in AuthFiles\password.ini is set.
        /// </summary>
        /// <returns></returns>
        bool IsTrialMode();



        /// <summary>
        /// Returns true if product is registered.
        /// </summary>
        /// <returns></returns>
        bool IsProductRegistered();


        /// <summary>
        /// Return true if the is_signedup key in auth.ini
        /// </summary>
        /// <returns></returns>
        bool IsUserSignedup();

        /// <summary>
        /// Removes the SignUp info added 
        /// We need to remove the signupinfo after sucessful and unsucessful signup as we are adding info in the
        /// getsubscriptioninfo
        /// </summary>
        void ClearSignUpInfo();
        


        /// <summary>
        /// if the pid is stolen, check at least one entry(pid for filu stamp) exists.
        /// </summary>
        /// <returns>true if yes, false, otherwise.</returns>
        bool IsVaultContainsAuthPassword();



        /// <summary>
        /// Opens quicken password vault
        /// </summary>
        /// <param name="aPassword"></param>
        /// <returns></returns>
        bool OpenPasswordVault(string aPassword);



        /// <summary>
        /// Send password and password entitlements token to QW for saving in the vault.
        /// </summary>
        /// <param name="aRespObj"></param>
        void SendAuthHeaders(CAuthHeadersResponseObj aRespObj);




        /// <summary>
        /// Send details of newly created user to QW for saving.
        /// </summary>
        /// <param name="aRespObj"></param>
        void SendSignUpResponse(CSignupResponseObj aRespObj);



        /// <summary>
        /// set the Auth User name and signedup state in one function call
        /// </summary>
        /// <param name="aUserName">User Name to be set in Auth.ini</param>
        /// <param name="isSignedUp">ture if the user is signedup else false</param>
        void SetAuthUserNameAndSignedUpState(string aUserName, bool isSignedUp);


        /// <summary>
        /// Set the boolean registry key whether the user has gone through the end of the registration process.
        /// </summary>
        /// <param name="isRegsitered"></param>
        void SetUserAsRegistered(bool isRegsitered);



        /// <summary>
        /// Set the boolean registry key whether the user has gone through the end of sign-up process.
        /// </summary>
        /// <param name="isSignedup"></param>
        void SetUserAsSignedup(bool isSignedup);



        /// <summary>
        /// Write side of GetUserID.
        /// </summary>
        void SetUserId(string aUserId);


        /// <summary>
        /// Write side of GetRegId.
        /// </summary>
        void SetRegId(string aRegId);


        /// <summary>
        /// Invoke the add account flow (open the wizard) in QW.
        /// </summary>
        void InvokeAddAccountFlow();

        /// <summary>
        /// Notify Quicken that FTU flow has completed.
        /// </summary>
        void FTUFlowComplete();

        /// <summary>
        /// Launches SignOutDialog if user is signed in
        /// </summary>
        bool LaunchSignOutDialog();

        /// <summary>
        /// Returns True if Quicken is configured for vault access through OIP else returns False
        /// </summary>
        bool OpenVaultIfOIPUsedAsVaultPwd();


        /// <summary>
        /// Returns the QCS DatasetID associated with a dataset if the dataset is a mobile dataset and if the dataset is registered.        
        /// </summary>
        /// <returns></returns>
        UInt64 GetQCSDatasetID();


		// Return true if password.ini has the mode ID equal to "subscr".
		bool IsSubscrMode();

		// Set the value to the key in specified section
		void SetValueInQuickenINI(string section, string key, string value);

        // Returns value of key in the section
		string GetValueInQuickenINI(string section, string key);

        //Returns the Subscrition Expriy Date
        string GetSubscrExpiryDate();
        //Change vault password
        bool ChangePasswordVault(string oldPassword, string newPassword);
        //Delete the Password vault.
        bool DeletePasswordVault(bool bConfirm);

        //Return true if expired state 
        bool IsSubscrStateExpired();

        // Return true if no subscr state 
        bool IsNoSubscrState();

        //Check subscr alert until expired in auth.ini
        bool IsInSubscrCheckAlertsUntil();

		/// <summary>
		/// The caller picks the file, section and key, as with GetINIValue, so the flag's location
		/// is not fixed by this contract.
		/// </summary>
		bool IsRegVideoEnabled_INI(string FileName, string Section, string Key);

		/// <summary>
		/// Takes the same file, section and key arguments as IsRegVideoEnabled_INI.
		/// </summary>
		string GetRegVideoURL_INI(string FileName, string Section, string Key);

        /// <summary>
        /// Returns the QCS DATASET Platform.        
        /// </summary>
        /// <returns></returns>
        UInt64 GetQCSDatasetPlatForm();

        /// <summary>
        /// The signed-in user's cloud (QCS) user id.
        /// </summary>
        UInt64 GetCloudUserId();

        /// <summary>
        /// The user's type as the profile service records it; forceCheck asks the host to look
        /// it up again instead of using the stored value.
        /// </summary>
        string GetUserType(bool forceCheck);

        /// <summary>
        /// Sends the data file manifest when the user is entitled to it.
        /// </summary>
        void PostDataFileManifestIfQEMEntitled();
    }

    public static class AuthExtensions
    {
        /// <summary>
        /// The name callers of the other family use for GetValueInQuickenINI.
        /// </summary>
        public static string GetValueInGarmevoINI(this IAuth auth, string section, string key)
        {
            return auth.GetValueInQuickenINI(section, key);
        }

        /// <summary>
        /// The name callers of the other family use for SetValueInQuickenINI.
        /// </summary>
        public static void SetValueInGarmevoINI(this IAuth auth, string section, string key, string value)
        {
            auth.SetValueInQuickenINI(section, key, value);
        }
    }
}
