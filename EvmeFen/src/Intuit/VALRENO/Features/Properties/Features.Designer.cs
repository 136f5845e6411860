namespace EvmeFen.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0" +
        ".0")]
    internal sealed partial class Features : global::System.Configuration.ApplicationSettingsBase {
        
        private static Features defaultInstance = ((Features)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Features())));
        
        public static Features Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://services.vendor.example")]
        public string ServiceBaseURL {
            get {
                return ((string)(this["ServiceBaseURL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/notifications/email/send")]
        public string EmailNotificationEndPoint {
            get {
                return ((string)(this["EmailNotificationEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/documents")]
        public string DocumentServiceEndPoint {
            get {
                return ((string)(this["DocumentServiceEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.paypal.com")]
        public string PayPalBaseURL {
            get {
                return ((string)(this["PayPalBaseURL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/oauth/send-code")]
        public string SendOTPEndPoint {
            get {
                return ((string)(this["SendOTPEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/oauth/verify-code")]
        public string VerifyOTPEndPoint {
            get {
                return ((string)(this["VerifyOTPEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/userprofiles/me")]
        public string UserprofilesEndPoint {
            get {
                return ((string)(this["UserprofilesEndPoint"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/userinfo")]
        public string UserinfoEndPoint {
            get {
                return ((string)(this["UserinfoEndPoint"]));
            }
            set {
                this["UserinfoEndPoint"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string KeyRecoveryBuildEndPoint {
            get {
                return ((string)(this["KeyRecoveryBuildEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string KeyRecoveryRetrieveEndPoint {
            get {
                return ((string)(this["KeyRecoveryRetrieveEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string KeyRecoveryPrimitiveRetrieveEndPoint {
            get {
                return ((string)(this["KeyRecoveryPrimitiveRetrieveEndPoint"]));
            }
        }
    }
}
