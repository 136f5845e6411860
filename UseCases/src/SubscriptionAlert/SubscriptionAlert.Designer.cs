namespace UseCases.SubscriptionAlert {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0" +
        ".0.0")]
    internal sealed partial class SubscriptionAlert : global::System.Configuration.ApplicationSettingsBase {
        
        private static SubscriptionAlert defaultInstance = ((SubscriptionAlert)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new SubscriptionAlert())));
        
        public static SubscriptionAlert Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/alert/alerts")]
        public string ProductInfoEndpoint {
            get {
                return ((string)(this["ProductInfoEndpoint"]));
            }
        }
    }
}
