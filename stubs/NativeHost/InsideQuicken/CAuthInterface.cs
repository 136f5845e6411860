// Stands in for the native host program: its sign-in, password vault, registration and
// subscription interface (CAuthInterface), registered by 011's ContainerConfig as IAuth.
using System;
using System.IO;
using Garmevo.Interface.App;
using Garmevo.Interface.IniReader;
using NativeHost;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;

namespace InsideQuicken
{
    /// <summary>
    /// Every instance reads the one host state (NativeHostState, keys "CAuthInterface.Name"). What
    /// a caller sets (user id, registration id, user name, signed-up and registered flags, INI
    /// values) is read back; an INI value nothing set is read from its file; every other query
    /// answers false, 0 or empty. No vault opens, no password or product key is handed out, and
    /// the subscription state is "none" (not in subscription mode, no expiry date), unless a test
    /// sets it.
    /// </summary>
    public class CAuthInterface : NativeHostObject, IAuth
    {
        #region Values the program sets and reads back

        public void SetUserId(string aUserId) { Set(nameof(GetUserID), aUserId); }
        public string GetUserID() { return Text(nameof(GetUserID)); }
        public void SetRegId(string aRegId) { Set(nameof(GetRegId), aRegId); }
        public string GetRegId() { return Text(nameof(GetRegId)); }
        public string GetAuthUserName() { return Text(nameof(GetAuthUserName)); }
        public bool IsUserSignedup() { return Query(nameof(IsUserSignedup)); }
        public bool IsProductRegistered() { return Query(nameof(IsProductRegistered)); }

        public void SetAuthUserNameAndSignedUpState(string aUserName, bool isSignedUp)
        {
            Set(nameof(GetAuthUserName), aUserName);
            Set(nameof(IsUserSignedup), isSignedUp);
        }

        public void SetUserAsSignedup(bool isSignedup) { Set(nameof(IsUserSignedup), isSignedup); }
        public void SetUserAsRegistered(bool isRegsitered) { Set(nameof(IsProductRegistered), isRegsitered); }

        public void SetValueInQuickenINI(string section, string key, string value)
        {
            Set(nameof(GetValueInQuickenINI) + "." + section + "." + key, value);
        }

        /// <summary>
        /// The value set here, else the one in the host's Quicken.ini
        /// (%ProgramData%\Quicken\Config\Quicken.ini), else empty.
        /// </summary>
        public string GetValueInQuickenINI(string section, string key)
        {
            return Value<string>(nameof(GetValueInQuickenINI) + "." + section + "." + key)
                ?? new IniParser(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quicken", "Config", "Quicken.ini")).Read(key, section);
        }

        /// <summary>
        /// The value set under "CAuthInterface.GetINIValue.&lt;file&gt;.&lt;section&gt;.&lt;key&gt;", else the
        /// one in that INI file: a full path as given, a name ("bullseyeURL", "BullseyeSettings.ini")
        /// beside the program, ".ini" added where it has none; else empty.
        /// </summary>
        public string GetINIValue(string FileName, string Section, string Key)
        {
            string file = Path.IsPathRooted(FileName) ? FileName
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.HasExtension(FileName) ? FileName : FileName + ".ini");
            return Value<string>(nameof(GetINIValue) + "." + FileName + "." + Section + "." + Key) ?? new IniParser(file).Read(Key, Section);
        }

        public bool IsRegVideoEnabled_INI(string FileName, string Section, string Key)
        {
            return Query(nameof(IsRegVideoEnabled_INI) + "." + FileName + "." + Section + "." + Key);
        }

        public string GetRegVideoURL_INI(string FileName, string Section, string Key)
        {
            return Text(nameof(GetRegVideoURL_INI) + "." + FileName + "." + Section + "." + Key);
        }

        #endregion

        #region Product, vault and subscription queries (not passed unless a test sets them)

        public string GetSkuName() { return Text(nameof(GetSkuName)); }
        public string GetOracleSKU() { return Text(nameof(GetOracleSKU)); }
        public string GetProductKey() { return Text(nameof(GetProductKey)); }
        public string GetCountryName() { return Text(nameof(GetCountryName)); }
        public string GetCurrentOS() { return Text(nameof(GetCurrentOS)); }
        public string GetApplicationVersion() { return Text(nameof(GetApplicationVersion)); }
        public string GetPatchVersion() { return Text(nameof(GetPatchVersion)); }
        public string GetSubscrExpiryDate() { return Text(nameof(GetSubscrExpiryDate)); }
        public UInt64 GetCloudUserId() { return Value<UInt64>(nameof(GetCloudUserId)); }
        public string GetUserType(bool forceCheck) { Record(nameof(GetUserType), forceCheck); return Text(nameof(GetUserType)); }
        public void PostDataFileManifestIfQEMEntitled() { Record(nameof(PostDataFileManifestIfQEMEntitled)); }

        /// <summary>
        /// Major, minor, patch and build; all 0 until set.
        /// </summary>
        public int[] GetQWVersion()
        {
            return (int[])(Value<int[]>(nameof(GetQWVersion)) ?? new int[4]).Clone();
        }

        public ulong GetQCSDatasetID() { return Value<ulong>(nameof(GetQCSDatasetID)); }
        public ulong GetQCSDatasetPlatForm() { return Value<ulong>(nameof(GetQCSDatasetPlatForm)); }

        public bool IsPasswordVaultExist() { return Query(nameof(IsPasswordVaultExist)); }
        public bool IsPasswordVaultOpen() { return Query(nameof(IsPasswordVaultOpen)); }
        public bool IsVaultContainsAuthPassword() { return Query(nameof(IsVaultContainsAuthPassword)); }
        public bool IsCheckBookSKU() { return Query(nameof(IsCheckBookSKU)); }
        public bool IsConvertedToIAM() { return Query(nameof(IsConvertedToIAM)); }
        public bool IsSyncInProgress() { return Query(nameof(IsSyncInProgress)); }
        public bool IsTrialMode() { return Query(nameof(IsTrialMode)); }
        public bool IsSubscrMode() { return Query(nameof(IsSubscrMode)); }
        public bool IsSubscrStateExpired() { return Query(nameof(IsSubscrStateExpired)); }
        public bool IsInSubscrCheckAlertsUntil() { return Query(nameof(IsInSubscrCheckAlertsUntil)); }

        /// <summary>
        /// True (no subscription) unless a test sets it.
        /// </summary>
        public bool IsNoSubscrState() { return Value(nameof(IsNoSubscrState), true); }

        public bool GetAuthPassword(out string aSecPassword)
        {
            aSecPassword = string.Empty;
            return false;
        }

        public bool GetVaultPassword(out string password)
        {
            password = string.Empty;
            return false;
        }

        #endregion

        #region Requests to act (recorded; no vault, dialog or flow is carried out here)

        public bool OpenPasswordVault(string aPassword)
        {
            Record(nameof(OpenPasswordVault));
            return false;
        }

        public bool ChangePasswordVault(string oldPassword, string newPassword)
        {
            Record(nameof(ChangePasswordVault));
            return false;
        }

        public bool DeletePasswordVault(bool bConfirm)
        {
            Record(nameof(DeletePasswordVault), bConfirm);
            return false;
        }

        public bool OpenVaultIfOIPUsedAsVaultPwd()
        {
            Record(nameof(OpenVaultIfOIPUsedAsVaultPwd));
            return false;
        }

        public bool LaunchSignOutDialog()
        {
            Record(nameof(LaunchSignOutDialog));
            return false;
        }

        /// <summary>
        /// Kept as handed over (readable under "CAuthInterface.SendAuthHeaders").
        /// </summary>
        public void SendAuthHeaders(CAuthHeadersResponseObj aRespObj)
        {
            Record(nameof(SendAuthHeaders));
            Set(nameof(SendAuthHeaders), aRespObj);
        }

        /// <summary>
        /// Kept as handed over (readable under "CAuthInterface.SendSignUpResponse") until
        /// ClearSignUpInfo.
        /// </summary>
        public void SendSignUpResponse(CSignupResponseObj aRespObj)
        {
            Record(nameof(SendSignUpResponse));
            Set(nameof(SendSignUpResponse), aRespObj);
        }

        public void ClearSignUpInfo()
        {
            Record(nameof(ClearSignUpInfo));
            Set(nameof(SendSignUpResponse), null);
        }

        public void InvokeAddAccountFlow() { Record(nameof(InvokeAddAccountFlow)); }
        public void FTUFlowComplete() { Record(nameof(FTUFlowComplete)); }
        public void InvokeHTMLPopUp(string htmlFile, IntPtr parentWindow) { Record(nameof(InvokeHTMLPopUp), htmlFile, parentWindow); }

        #endregion
    }
}
