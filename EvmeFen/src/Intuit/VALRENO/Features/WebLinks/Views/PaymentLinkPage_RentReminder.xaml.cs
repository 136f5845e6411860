/*
 * Window whose constructor builds its layout and then binds to a new
 * PaymentLinkPage_RentReminderVM, built from the payment data and this window.
 */
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Rent Reminder Payment Link Page
    /// </summary>
    public partial class PaymentLinkPage_RentReminder : System.Windows.Window
    {
        #region Constructors
        /// <summary>
        /// Constructor for PaymentLinkPage_RentReminder class
        /// </summary>
        public PaymentLinkPage_RentReminder(object paymentData)
        {
            InitializeComponent();
            // Passing this gives the view model a reference to the window it serves.
            this.DataContext = new ViewModel.PaymentLinkPage_RentReminderVM(paymentData, this);
        }
        #endregion
    }
}
