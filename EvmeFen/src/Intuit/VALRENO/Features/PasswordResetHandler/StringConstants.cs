/*
 * Holds the path of a feature configuration file and the text pieces used to build
 * behaviour-tracking events. Utility.TrackEvent puts DatafilePasswordRemover in front of each
 * event, so TrackEvent(Tracking_PasswordRemoved) sends "dpwr:PasswordRemoved".
 * Utility.TrackAlwaysEvent sends its text with no prefix.
 */
namespace Intuit.VALRENO.Features.PasswordResetHandler
{
    class StringConstants
    {
        //Text for pwd_remover_config.xml file
        public static readonly string PasswordRemoverConfigPath = "\\Quicken\\Inet\\Common\\Features\\pwd_remover\\pwd_remover_config.xml";

        //Text to track the events
        public static readonly string DatafilePasswordRemover = "dpwr:";
        /// <summary>
        /// Event text separates its parts with ';' and reports outcomes as 'name:Y' or 'name:N'
        /// pairs, as in the success and failure pair below.
        /// </summary>
        public static readonly string Tracking_Started = "started";
        public static readonly string Tracking_NoSecurityQuestions = "NoSecurityQuestions";
        public static readonly string Tracking_AnsweredSecurityQuestionsSuccess = "AnsweredSecurityQuestions;success:Y";
        public static readonly string Tracking_AnsweredSecurityQuestionsFailure = "AnsweredSecurityQuestions;success:N";
        public static readonly string Tracking_ExceptionInAnsweredSecurityQuestion = "ExceptionInAnsweredSecurityQuestion";
        public static readonly string Tracking_PasswordRemoved = "PasswordRemoved";
        public static readonly string Tracking_TryAgain = "TryAgain";
        public static readonly string Tracking_LaunchedQuickenSupportPage_NoData = "LaunchedQuickenSupportPage;noSecurityQuestions:Y";
        public static readonly string Tracking_LaunchedQuickenSupportPage_WithData = "LaunchedQuickenSupportPage;noSecurityQuestions:N";
        /// <summary>
        /// Values that end in ';' are prefixes, and the caller appends the rest of the event text
        /// after that separator.
        /// </summary>
        public static readonly string Tracking_SecurityQuesion_Result = "SecurityQuestion;";
        public static readonly string Tracking_PasswordResetn_GetUserProfile = "PasswordResetMainPageVm;GetUserProfile;";
        public static readonly string Tracking_SecurityQuesion_Page = "PasswordResetMainPageVm;SecurityQuestionPage;";


        public static readonly string Tracking_VerifyOTPVm_GoPreviousPage = "VerifyOTPVm;GoBack;";
        /// <summary>
        /// The Mode and Type values start with ';' so they can be appended straight onto another
        /// event string, giving for example "...;Mode:Online;Type:OTP".
        /// </summary>
        public static readonly string Tracking_ForgotDataFilePwdModeOnline = ";Mode:Online";
        public static readonly string Tracking_ForgotDataFilePwdModeOffine = ";Mode:Offline";
        public static readonly string Tracking_ForgotDataFilePwdTypeSecurityQuestions = ";Type:SecurityQuestions";
        public static readonly string Tracking_ForgotDataFilePwdTypeOTP = ";Type:OTP";
    }
}
