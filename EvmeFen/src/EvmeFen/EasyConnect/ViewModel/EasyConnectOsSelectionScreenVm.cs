/*
 * Keeps the iOS/Android choice exclusive, so that exactly one is selected, and copies each change
 * into the shared session info. Each setter raises change notifications for both properties,
 * because setting one always flips the other.
 */
using Garmevo.Interface.App;
using CyroLix;

namespace EvmeFen.EasyConnect.ViewModel
{
    public class EasyConnectOsSelectionScreenVm : ViewModelBase
    {
        private bool iosSelected;
        public bool IosSelected
        {
            get
            {
                return iosSelected;
            }
            set
            {
                // Setting false here selects Android, so there is no "neither" state, either
                // locally or in the session.
                EasyConnectHelper.SessionInfo.IsIosSelected = value;
                EasyConnectHelper.SessionInfo.IsAndroidSelected = !EasyConnectHelper.SessionInfo.IsIosSelected;
                this.iosSelected = value;
                this.androidSelected = !this.iosSelected;
                this.RaisePropertyChanged(() => this.IosSelected);
                this.RaisePropertyChanged(() => this.AndroidSelected);
            }
        }

        private bool androidSelected;
        public bool AndroidSelected
        {
            get
            {
                return androidSelected;
            }
            set
            {
                EasyConnectHelper.SessionInfo.IsAndroidSelected = value;
                EasyConnectHelper.SessionInfo.IsIosSelected = !EasyConnectHelper.SessionInfo.IsAndroidSelected;
                this.androidSelected = value;
                this.iosSelected = !this.androidSelected;
                this.RaisePropertyChanged(() => this.IosSelected);
                this.RaisePropertyChanged(() => this.AndroidSelected);
            }
        }

        public EasyConnectOsSelectionScreenVm()
        {
            // Restores the earlier choice from the session and falls back to iOS when Android was
            // not selected. Going through the setter also writes both session flags.
            this.IosSelected = !EasyConnectHelper.SessionInfo.IsAndroidSelected;
        }
    }
}
