/*
 * Carries user profile properties named in lowercase. The constructor presets last_client to
 * "quicken_windows"; every other property starts null or zero.
 */
namespace Intuit.VALRENO.Features.Mixpanel
{
    public class UserProfileData
    {
        public UserProfileData()
        {
            last_client = "quicken_windows";
        }
        public double time { get; set; }

        public string distinct_id { get; set; }

        public string last_client { get; set; }

        public string quicken_year { get; set; }

        public string app_build_number { get; set; }

        public string app_version_string { get; set; }

        public string sku { get; set; }
    }
}
