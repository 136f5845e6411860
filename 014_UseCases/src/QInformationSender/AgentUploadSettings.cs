namespace QInformationSender
{
    /// <summary>
    /// Where the log files are uploaded. The address has no built-in value: the program's
    /// configuration (or a test) sets it.
    /// </summary>
    public sealed partial class AgentUploadSettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static AgentUploadSettings defaultInstance = ((AgentUploadSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AgentUploadSettings())));

        public static AgentUploadSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UploadURL
        {
            get
            {
                return ((string)(this["UploadURL"]));
            }
        }
    }
}
