/*
 * Window whose constructor builds its layout and then binds to a new PaymentLinkPageVM, built from
 * the incoming data and this window.
 */
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Payment Link Page
    /// </summary>
    public partial class PaymentLinkPage : System.Windows.Window
    {
        #region Constructors
        /// <summary>
        /// Constructor for PaymentLinkPage class
        /// </summary>
        public PaymentLinkPage(object data)
        {
            InitializeComponent();
            // The view model gets this window as well as the data object.
            this.DataContext = new ViewModel.PaymentLinkPageVM(data, this);
        }
        #endregion
    }
}
