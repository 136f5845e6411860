/*
 * Reads the session once, at construction, to decide whether to show the data file name and to
 * build the QR code text; neither property changes afterwards.
 */
using Newtonsoft.Json;
using Garmevo.Interface.App;
using CyroLix;

namespace EvmeFen.EasyConnect.ViewModel
{
   public class EasyConnectMobileSignInInfoVm : ViewModelBase
    {
        public EasyConnectMobileSignInInfoVm()
        {
            this.ShowDataFileName = !EasyConnectHelper.SessionInfo.OnlyOneDataSet;
            var refreshTokenClass = new
            {
                RefreshToken = EasyConnectHelper.SessionInfo.RefreshToken,
            };
            // The text is a JSON object whose only key is RefreshToken, for example
            // {"RefreshToken":"abc"}.
            this.QRCodeText = JsonConvert.SerializeObject(refreshTokenClass);
        }

        public bool ShowDataFileName { get; set; }

        public string QRCodeText { get; set; }
    }
}
