namespace UseCases.Registration {
    /// <summary>
    /// A class to hold the setting properties
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class RegistrationSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static RegistrationSettings defaultInstance = ((RegistrationSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new RegistrationSettings())));
        
        /// <summary>
        /// Get the default instance of the settings
        /// </summary>
        public static RegistrationSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://ledgerly.example/go/accountid")]
        public string IntuitIDUrl {
            get {
                return ((string)(this["IntuitIDUrl"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.ledgerly.example/support/how-do-i-move-my-data-file-one-computer-" +
            "another")]
        public string MoveQuickenDataFile {
            get {
                return ((string)(this["MoveQuickenDataFile"]));
            }
            set {
                this["MoveQuickenDataFile"] = value;
            }
        }
    }
}
