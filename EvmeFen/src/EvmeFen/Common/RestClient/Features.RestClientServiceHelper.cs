namespace EvmeFen.Properties {
    
    
    /// <summary>
    /// The endpoints RestClientServiceHelper calls, below ServiceBaseURL. Like the key recovery
    /// endpoints they have no built-in value: the program's settings give them.
    /// </summary>
    internal sealed partial class Features {
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ROCLastScrapeDateEndPoint {
            get {
                return ((string)(this["ROCLastScrapeDateEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ROCLastDownloadDateEndPoint {
            get {
                return ((string)(this["ROCLastDownloadDateEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ROCBrowserEndPoint {
            get {
                return ((string)(this["ROCBrowserEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ROCCategoryFeedbackEndPoint {
            get {
                return ((string)(this["ROCCategoryFeedbackEndPoint"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CompanionActivityEndPoint {
            get {
                return ((string)(this["CompanionActivityEndPoint"]));
            }
        }
    }
}
