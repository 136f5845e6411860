using EvmeFen.Properties;

namespace EvmeFen.Common.RestClient
{
    /// <summary>
    /// Addresses of the feature services: the base URL and the full URLs of the endpoints below
    /// it, all from the program's Features settings (applicationSettings
    /// EvmeFen.Properties.Features), read each time they are asked for.
    /// </summary>
    public class ServiceEndpoints
    {
        private static readonly ServiceEndpoints instance = new ServiceEndpoints();

        private ServiceEndpoints()
        {
        }

        public static ServiceEndpoints Instance
        {
            get { return instance; }
        }

        public string ServiceBaseUrl
        {
            get { return Features.Default.ServiceBaseURL; }
        }

        public string NotificationServiceEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.EmailNotificationEndPoint; }
        }

        public string SendOTPEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.SendOTPEndPoint; }
        }

        public string VerifyOTPEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.VerifyOTPEndPoint; }
        }

        public string UserprofilesEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.UserprofilesEndPoint; }
        }

        public string UserinfoEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.UserinfoEndPoint; }
        }

        public string ROCLastScrapeDateEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.ROCLastScrapeDateEndPoint; }
        }

        public string ROCLastDownloadDateEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.ROCLastDownloadDateEndPoint; }
        }

        public string ROCBrowserEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.ROCBrowserEndPoint; }
        }

        public string ROCCategoryFeedbackEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.ROCCategoryFeedbackEndPoint; }
        }

        public string CompanionActivityEndPoint
        {
            get { return ServiceBaseUrl + Features.Default.CompanionActivityEndPoint; }
        }
    }
}
