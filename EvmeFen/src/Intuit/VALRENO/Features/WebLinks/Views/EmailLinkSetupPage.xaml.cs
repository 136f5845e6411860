using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Email Link Setup Page
    /// </summary>
    public partial class EmailLinkSetupPage : System.Windows.Window
    {
        #region Constructors
        /// <summary>
        /// Constructor for EmailLinkSetupPage class
        /// </summary>
        public EmailLinkSetupPage(object data)
        {
            InitializeComponent();
            // The view model receives the passed data and this window.
            this.DataContext = new ViewModel.EmailLinkSetupPageVM(data, this);
        }
        #endregion
    }
}
