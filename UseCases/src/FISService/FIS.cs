namespace UseCases.FISService
{
    /// <summary>
    /// Where the bill-pay product information is posted, below the QCS base URL. The path has no
    /// built-in value: the program's configuration (or a test) sets it.
    /// </summary>
    public sealed partial class FIS : global::System.Configuration.ApplicationSettingsBase
    {
        private static FIS defaultInstance = ((FIS)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new FIS())));

        public static FIS Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProductInfoEndpoint
        {
            get
            {
                return ((string)(this["ProductInfoEndpoint"]));
            }
        }
    }
}
