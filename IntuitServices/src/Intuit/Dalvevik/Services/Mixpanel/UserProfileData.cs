////----------------------------------------------------------------------------
// <summary>
// Defines Mixpanel device data that's used for analytic reporting.
// </summary>
////----------------------------------------------------------------------------
namespace Intuit.Dalvevik.Services.Mixpanel
{
    /// <summary>
    /// Contains Mixpanel user profile data used for reporting user's activity.
    /// </summary>
    public class UserProfileData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfileData"/> class.
        /// </summary>
        public UserProfileData()
        {
            // This value is assigned in every new instance.
            this.last_client = "quicken_windows"; // Native Mac & Windows Repport $last_client in this form
        }

        /// <summary>
        /// Gets or sets the timestamp in milliseconds.
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// Gets or sets the unique device id.
        /// </summary>
        public string DistinctId { get; set; }

        /// <summary>
        /// Gets or sets the client information.
        /// </summary>
        public string last_client { get; set; }

        /// <summary>
        /// Gets or sets active quicken year being used.
        /// </summary>
        public string quicken_year { get; set; }

        /// <summary>
        /// Gets or sets build number of QDP/QC.
        /// </summary>
        public string app_build_number { get; set; }

        /// <summary>
        /// Gets or sets app version string.
        /// </summary>
        public string app_version_string { get; set; }

        /// <summary>
        /// Gets or sets edition string.
        /// </summary>
        public string sku { get; set; }
    }
}
