using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Bank Login Page
    /// </summary>
    public partial class BankLogInPage : Page
    {
        #region Properties
        /// <summary>
        /// Property to bool value
        /// </summary>
        public bool ClickedFromX { get; set; }

        /// <summary>
        /// Property for main container page
        /// </summary>
        public MainContainer _container { get; set; }
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor for BankLogInPage class
        /// </summary>
        public BankLogInPage(string bankURL, MainContainer container)
        {
            InitializeComponent();

            this._container = container;

            // The view model is given the container so it can reach the hosting window.
            ViewModel.BankLoginViewModel vm = new ViewModel.BankLoginViewModel(container);
            vm.WebAddress = bankURL;
            // WebAddress is set before the view model becomes the DataContext, so bindings see the
            // URL from the start.
            DataContext = vm;
        }
        
        #endregion
    }
}
