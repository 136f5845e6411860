namespace EvmeFen.PasswordResetHandler
{
    internal class StringConstants
    {
        public StringConstants()
        {
        }

        public static readonly string PasswordRemoverConfigPath = "\\Garmevo\\Inet\\Common\\Features\\pwd_remover\\pwd_remover_config.xml";

        /// <summary>
        /// Prefix for every tracked event name. Changing it changes the names of all events this
        /// feature reports.
        /// </summary>
        public static readonly string DatafilePasswordRemover = "dpwr:";

        public static readonly string Tracking_Started = "started";

        public static readonly string Tracking_NoSecurityQuestions = "NoSecurityQuestions";

        /// <summary>
        /// Values are ';'-separated key:value pairs, such as "AnsweredSecurityQuestions;success:Y".
        /// </summary>
        public static readonly string Tracking_AnsweredSecurityQuestionsSuccess = "AnsweredSecurityQuestions;success:Y";

        public static readonly string Tracking_AnsweredSecurityQuestionsFailure = "AnsweredSecurityQuestions;success:N";

        public static readonly string Tracking_ExceptionInAnsweredSecurityQuestion = "ExceptionInAnsweredSecurityQuestion";

        public static readonly string Tracking_PasswordRemoved = "PasswordRemoved";

        public static readonly string Tracking_TryAgain = "TryAgain";

        public static readonly string Tracking_LaunchedGarmevoSupportPage_NoData = "LaunchedGarmevoSupportPage;noSecurityQuestions:Y";

        public static readonly string Tracking_LaunchedGarmevoSupportPage_WithData = "LaunchedGarmevoSupportPage;noSecurityQuestions:N";

        /// <summary>
        /// These entries end with ';' so that a detail can be appended after them.
        /// </summary>
        public static readonly string Tracking_SecurityQuesion_Result = "SecurityQuestion;";

        public static readonly string Tracking_PasswordResetn_GetUserProfile = "PasswordResetMainPageVm;GetUserProfile;";

        public static readonly string Tracking_SecurityQuesion_Page = "PasswordResetMainPageVm;SecurityQuestionPage;";

        public static readonly string Tracking_VerifyOTPVm_GoPreviousPage = "VerifyOTPVm;GoBack;";

        /// <summary>
        /// The entries from here on start with ';' because they are suffixes added to an event
        /// name, such as "dpwr:started;Mode:Online;Connected:1".
        /// </summary>
        public static readonly string Tracking_ForgotDataFilePwdModeOnline = ";Mode:Online";

        public static readonly string Tracking_ForgotDataFilePwdModeOffine = ";Mode:Offline";

        public static readonly string Tracking_ForgotDataFilePwdTypeSecurityQuestions = ";Type:SecurityQuestions";

        public static readonly string Tracking_ForgotDataFilePwdTypeOTP = ";Type:OTP";

        public static readonly string Tracking_ConnectedMode = ";Connected:1";

        public static readonly string Tracking_NonConnectedMode = ";Connected:0";
    }
}
