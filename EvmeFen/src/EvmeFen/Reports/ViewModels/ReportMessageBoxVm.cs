/*
 * Holds the image, button texts and chosen button of a report message box; its auto-properties
 * raise no change notices, so UpdateProperties must be called after the image or texts are set.
 */
using Garmevo.Interface.App;
using System.Windows.Media.Imaging;

namespace EvmeFen.Reports.ViewModels
{
    public class ReportMessageBoxVm:ViewModelBase
    {
        public OkCancelEnum UserSelection { get; set; }
        public BitmapSource MessageBoxImage { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        
        public void UpdateProperties()
        {
            RaisePropertyChanged("MessageBoxImage");
            RaisePropertyChanged("OkText");
            RaisePropertyChanged("CancelText");
        }
    }
}
