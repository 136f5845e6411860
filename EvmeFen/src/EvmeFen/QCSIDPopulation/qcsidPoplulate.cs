using System;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;

namespace EvmeFen.QCSIDPopulation
{
    /// <summary>
    /// Qcsid poplulate class
    /// </summary>
    public class qcsidPoplulate
    {
        /// <summary>
        /// static qcsid populate
        /// </summary>
        private static readonly qcsidPoplulate qcsidpopulate = new qcsidPoplulate();

        /// <summary>
        /// Currently using this property in settingsmanager
        /// </summary>
        public static qcsidPoplulate Instance
        {
            get
            {
                return qcsidpopulate;
            }
        }

        /// <summary>
        /// Currently using this method in settingsManager.
        /// </summary>
        private qcsidPoplulate()
        {
        }

        /// <summary>
        /// Populates the QCS ID for the loged in user. Calls the Fetch QCS ID call.
        /// </summary>
        public void PopulateQCSID()
        {   
                // The profile is read only after the call returns true, so it is not touched when
                // the request fails.
                UserProfileInformation userProfile;
                var upsService = new UPSRestClientService();
                // The ID is set only when the profile call reports success and returns a non-empty
                // UserID; otherwise the current user ID is left unchanged.
                if (upsService.GetUserProfileInformationRequest(out userProfile) && !String.IsNullOrEmpty(userProfile.UserID))
                    Garmevo.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth").SetUserId(userProfile.UserID);
        }

    }
}
