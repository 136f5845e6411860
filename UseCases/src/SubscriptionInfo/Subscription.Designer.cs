namespace UseCases.SubscriptionInfo {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Subscription : global::System.Configuration.ApplicationSettingsBase {
        
        private static Subscription defaultInstance = ((Subscription)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Subscription())));
        
        public static Subscription Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/entitlements/receipt")]
        public string ProductInfoEndpoint {
            get {
                return ((string)(this["ProductInfoEndpoint"]));
            }
        }
    }
}
