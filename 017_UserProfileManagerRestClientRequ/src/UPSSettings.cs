namespace UserProfileManager.RestClient
{
    /// <summary>
    /// Where the user profile service is. The base URL has no built-in value: the program's
    /// configuration (or a test) sets it; the endpoint path is the service's own.
    /// </summary>
    public sealed partial class UPSSettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static UPSSettings defaultInstance = ((UPSSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new UPSSettings())));

        public static UPSSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UPS_BaseServerURL
        {
            get
            {
                return ((string)(this["UPS_BaseServerURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/userprofiles/me")]
        public string UserprofilesEndPoint
        {
            get
            {
                return ((string)(this["UserprofilesEndPoint"]));
            }
        }
    }
}
