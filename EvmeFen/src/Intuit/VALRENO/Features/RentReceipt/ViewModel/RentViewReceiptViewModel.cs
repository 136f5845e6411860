using System.Windows;
using Garmevo.Interface.App;

namespace EvmeFen.RentReceipt.ViewModel
{
    /// <summary>
    /// View model of the receipt view; holds the dialog hosting it.
    /// </summary>
    public class RentViewReceiptViewModel : ViewModelBase
    {
        public RentViewReceiptViewModel(Window parentWindow)
        {
            ParentWindow = parentWindow;
        }

        public Window ParentWindow { get; private set; }
    }
}
