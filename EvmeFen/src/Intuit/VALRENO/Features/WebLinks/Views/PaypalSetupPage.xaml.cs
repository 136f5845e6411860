using System;
using System.ComponentModel;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using EvmeFen.WebLinks.Helper;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Paypal Setup Page
    /// </summary>
    public partial class PaypalSetupPage : Window
    {
        #region Properties
        /// <summary>
        /// Property to bool value
        /// </summary>
        public bool ClickedFromX { get; set; }

        /// <summary>
        /// Property for return url
        /// </summary>
        public static string ReturnURL { set; get; }
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor for PaypalSetupPage class
        /// </summary>
        public PaypalSetupPage()
        {
            InitializeComponent();

            // Starts true so a close by the user asks for confirmation; closing from code without
            // a prompt needs this cleared first.
            ClickedFromX = true;

            // The view model receives this window.
            ViewModel.PaypalSetupPageVM vm = new ViewModel.PaypalSetupPageVM(this);

            DataContext = vm;
        }

        #endregion
        /// <summary>
        /// Window Closing event handler
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                //Ask for confirmation when the user closes the window
                if (ClickedFromX == true)
                {
                    // Answering No cancels the close; Yes lets the window close.
                    if (MessageBox.Show(StringConstants.PaypalSetupCancelConfirmationMsg, StringConstants.Quicken, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the prompt fails, the error is logged and the window closes without
                // confirmation.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("PaypalSetupPageVM.PaypalSetupPageVM : {0}", ex.Message), Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.normal);

            }
        }
    }
}
