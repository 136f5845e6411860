namespace Intuit.Dalvevik.Services.Authentication
{
    /// <summary>
    /// The sign-in, identity, survey and account settings AuthenticationServices and OAuth2Service
    /// read by name. None has a built-in value: the program's configuration (applicationSettings
    /// Intuit.Dalvevik.Services.Authentication.AuthSettings) sets them, or a test does.
    /// </summary>
    public sealed partial class AuthSettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static AuthSettings defaultInstance = ((AuthSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AuthSettings())));

        public static AuthSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AppToken_US
        {
            get
            {
                return ((string)(this["AppToken_US"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FENVARIOToOIIURL
        {
            get
            {
                return ((string)(this["FENVARIOToOIIURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FENVARIOUserIDURL
        {
            get
            {
                return ((string)(this["FENVARIOUserIDURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HeaderValue_Authorization_Survey_US
        {
            get
            {
                return ((string)(this["HeaderValue_Authorization_Survey_US"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_AppTokenURL
        {
            get
            {
                return ((string)(this["IUS_AppTokenURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_AttributesAPI
        {
            get
            {
                return ((string)(this["IUS_AttributesAPI"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_EncryptedAttributesAPI
        {
            get
            {
                return ((string)(this["IUS_EncryptedAttributesAPI"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_GarmevoOfferingID_US
        {
            get
            {
                return ((string)(this["IUS_GarmevoOfferingID_US"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_HostedUI_ServerBaseURL
        {
            get
            {
                return ((string)(this["IUS_HostedUI_ServerBaseURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_PasswordRecoveryURL
        {
            get
            {
                return ((string)(this["IUS_PasswordRecoveryURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_PostSignUpURL
        {
            get
            {
                return ((string)(this["IUS_PostSignUpURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IUS_UsernameRecoveryURL
        {
            get
            {
                return ((string)(this["IUS_UsernameRecoveryURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KeyAuthServerRedirectURL
        {
            get
            {
                return ((string)(this["KeyAuthServerRedirectURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Client_ID
        {
            get
            {
                return ((string)(this["MyAccounts_Client_ID"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Client_ID_QA
        {
            get
            {
                return ((string)(this["MyAccounts_Client_ID_QA"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Client_ID_Stg
        {
            get
            {
                return ((string)(this["MyAccounts_Client_ID_Stg"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Redirect_URL
        {
            get
            {
                return ((string)(this["MyAccounts_Redirect_URL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Redirect_URL_BLD
        {
            get
            {
                return ((string)(this["MyAccounts_Redirect_URL_BLD"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Redirect_URL_PREPROD
        {
            get
            {
                return ((string)(this["MyAccounts_Redirect_URL_PREPROD"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Redirect_URL_QA
        {
            get
            {
                return ((string)(this["MyAccounts_Redirect_URL_QA"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyAccounts_Redirect_URL_STG
        {
            get
            {
                return ((string)(this["MyAccounts_Redirect_URL_STG"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Survey_AppID_US
        {
            get
            {
                return ((string)(this["Survey_AppID_US"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Survey_ServerBaseURL
        {
            get
            {
                return ((string)(this["Survey_ServerBaseURL"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Survey_SurveyID_US
        {
            get
            {
                return ((string)(this["Survey_SurveyID_US"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UPS_ReAuthServerBaseURL
        {
            get
            {
                return ((string)(this["UPS_ReAuthServerBaseURL"]));
            }
        }

        /// <summary>
        /// The host name IsConnectedToInternet resolves to tell whether the machine is online; the
        /// default is the name the code always used.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("www.google.com")]
        public string InternetCheckHost
        {
            get
            {
                return ((string)(this["InternetCheckHost"]));
            }
        }
    }
}
