namespace EvmeFen.Properties
{
    /// <summary>
    /// Addresses of the LifeHub server and web app (applicationSettings EvmeFen.Properties.Features).
    /// They have no built-in values: the program's config sets them.
    /// </summary>
    internal sealed partial class Features
    {
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LifeHubServiceURL
        {
            get { return ((string)(this["LifeHubServiceURL"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LifeHubWebURL
        {
            get { return ((string)(this["LifeHubWebURL"])); }
        }
    }
}
