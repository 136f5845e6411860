/*
 * Eagerly created singleton that copies the user id from the user profile service into the IAuth
 * store.
 */
using System.Windows;


using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;

using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.Utilities.QW;

namespace Intuit.VALRENO.Features.QCSIDPopulation
{
    public class qcsidPoplulate
    {
        
        private static qcsidPoplulate _qcsidpopulate = new qcsidPoplulate();

        public static qcsidPoplulate Instance
        {
            get
            {
                return _qcsidpopulate;
            }
        }

        //To Populate QCSID by singleton instance
        public void PopulateQCSID()
        {
            
            UserProfileInformation _upInfo = null;

            UPSRestClientService upsservice = new UPSRestClientService();
            // SetUserId is called only when the profile request reports success and returns a
            // non-empty UserID; otherwise the stored id is left as it was.
            if ((upsservice.GetUserProfileInformationRequest(out _upInfo)) == true)
            {
                if (!string.IsNullOrEmpty(_upInfo.UserID))
                {
                    //Write UID
                    IAuth _auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                    _auth.SetUserId(_upInfo.UserID);
                }
            }
        }

        private qcsidPoplulate() { }

    }
}
