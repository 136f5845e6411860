// Stands in for the native host program: its cloud sync and install licence interface
// (CSyncInterface), as the registration pages and the alerts window call it.
using NativeHost;

namespace InsideQuicken
{
    /// <summary>
    /// One instance per process (Instance()). Requests go to the trace output
    /// (NativeHostState.Record); queries answer what was set under "CSyncInterface.Name", else
    /// false, 0 or empty. The
    /// licence handed to SetInstallLicense is only recorded: no query here or elsewhere reads it
    /// as a subscription, and no sign-in or activation query passes unless a test sets it.
    /// </summary>
    public class CSyncInterface : NativeHostObject
    {
        private static readonly CSyncInterface instance = new CSyncInterface();

        public static CSyncInterface Instance()
        {
            return instance;
        }

        public bool IsUserSignedIn() { return Query(nameof(IsUserSignedIn)); }
        public bool IsCloudSyncEnabled() { return Query(nameof(IsCloudSyncEnabled)); }
        public bool IsCloudSyncMigrationNeeded() { return Query(nameof(IsCloudSyncMigrationNeeded)); }
        public bool IsIqcActivated() { return Query(nameof(IsIqcActivated)); }
        public bool IsIqcActivationNeeded() { return Query(nameof(IsIqcActivationNeeded)); }
        public bool IsLytoActivated() { return Query(nameof(IsLytoActivated)); }
        public bool IsLytoActivationNeeded() { return Query(nameof(IsLytoActivationNeeded)); }
        public bool IsXrayActivated() { return Query(nameof(IsXrayActivated)); }
        public bool IsXrayActivationNeeded() { return Query(nameof(IsXrayActivationNeeded)); }

        public int GetValidAccountsCount() { return Value<int>(nameof(GetValidAccountsCount)); }

        /// <summary>
        /// The host's SKU name for a server SKU name; empty unless set under
        /// "CSyncInterface.GetQWSKUName.&lt;server SKU name&gt;".
        /// </summary>
        public string GetQWSKUName(string skuName)
        {
            return Text(nameof(GetQWSKUName) + "." + skuName);
        }

        /// <summary>
        /// The cloud account name RegisterCloudUser gave the user; empty before.
        /// </summary>
        public string GetCloudAccountName(string userName)
        {
            return Text(nameof(GetCloudAccountName) + "." + userName);
        }

        public void RegisterCloudUser(string userName, string zip, string cloudAccountName, string aggregator)
        {
            Record(nameof(RegisterCloudUser), userName, zip, cloudAccountName, aggregator);
            Set(nameof(GetCloudAccountName) + "." + userName, cloudAccountName);
        }

        /// <summary>
        /// No cloud data is restored here, so the answer is false.
        /// </summary>
        public bool RestoreCloudSyncData(string userName)
        {
            Record(nameof(RestoreCloudSyncData), userName);
            return false;
        }

        /// <summary>
        /// No web-first user is looked up here, so the answer is false.
        /// </summary>
        public bool LookForWebFirstUser(string userName)
        {
            Record(nameof(LookForWebFirstUser), userName);
            return false;
        }

        public void SetInstallLicense(string skuName, string expiresOn, bool active)
        {
            Record(nameof(SetInstallLicense), skuName, expiresOn, active);
        }

        /// <summary>
        /// Answers whether the user is an online-only user; false, as nothing is installed here.
        /// </summary>
        public bool SetInstallLicense_AfterSignIn(string skuName, string expiryDate)
        {
            Record(nameof(SetInstallLicense_AfterSignIn), skuName, expiryDate);
            return false;
        }

        public void RefreshInstallLicense() { Record(nameof(RefreshInstallLicense)); }
        public void ClearInstallLicense() { Record(nameof(ClearInstallLicense)); }
        public void ClearInstallLicense_AfterSignIn() { Record(nameof(ClearInstallLicense_AfterSignIn)); }
        public void SetCountryVersionInfo(string country) { Record(nameof(SetCountryVersionInfo), country); }
        public void SetDefCloudSyncPref(bool syncEnabled) { Record(nameof(SetDefCloudSyncPref), syncEnabled); }
        public void SetOIIForVaultPreference(bool useOII) { Record(nameof(SetOIIForVaultPreference), useOII); }

        public void PrepareDatasetForFenvario(string userName, string zip, bool migrationFlow)
        {
            Record(nameof(PrepareDatasetForFenvario), userName, zip, migrationFlow);
        }
    }
}
