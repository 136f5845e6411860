using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Custom Links Setup Page
    /// </summary>
    public partial class CusomLinksSetupPage : System.Windows.Window
    {
        #region Constructors
        /// <summary>
        /// Constructor for CusomLinksSetupPage class
        /// </summary>
        public CusomLinksSetupPage(object data)
        {
            InitializeComponent();
            // The view model receives the passed data and this window.
            this.DataContext = new ViewModel.CusomLinksSetupPageVM(data, this);
        }
        #endregion
    }
}
