using System.Windows;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for CategoryUnlinkMessage.xaml
    /// </summary>
    public partial class CategoryUnlinkMessage : Window
    {
        /// <summary>
        /// catlist is a comma-separated string, which the view model splits into display items.
        /// </summary>
        public CategoryUnlinkMessage(string catlist)
        {
            InitializeComponent();
            ViewModel = new CategoryUnlinkMsgVm(catlist);
            // The view model needs the window so that its commands can close it.
            ViewModel.CategoryUnlinkMsg = this;
            DataContext = ViewModel;
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        public CategoryUnlinkMsgVm ViewModel { get; set; }

        /// <summary>
        /// gets the user decision to either proceed or not
        /// </summary>
        public bool UserDecision => ViewModel.UserDecision;
    }


    /// <summary>
    /// Returns false when the dialog is closed without Continue, since UserDecision defaults to
    /// false.
    /// </summary>
    public static class CategoryUnlinkMsgHelper
    {

        /// <summary>
        /// Shows the Category Unlink Message.
        /// </summary>
        /// <param name="catList">The catList we are trying to unlink</param>
        public static bool ShowMessage(string catList)
        {
            CategoryUnlinkMessage messageBox = new CategoryUnlinkMessage(catList);
            UtilityClass.ShowDialog(messageBox);
            return messageBox.UserDecision;
        }
    }
}
