using EvmeFen.RentReceipt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for TenantReceiptView.xaml
    /// </summary>
    public partial class TenantReceiptView : Page
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TenantReceiptView"/> class.
        /// </summary>
        /// <param name="parentWindow">Parent Window</param>
        public TenantReceiptView(Window parentWindow)
        {
            // The DataContext is assigned before the handler is registered, because the handler
            // casts DataContext to find the counter it updates.
            this.InitializeComponent();
            //Sets the DataContext if the Usercontrol
            this.DataContext = new TenantReceiptViewModel(parentWindow);

            //The below handler is handle the validations in any page or window
            this.AddHandler(Validation.ErrorEvent, new RoutedEventHandler(Handler), true);
        }

        /// <summary>
        /// The below Handler method will handle
        ///  the behavior of the Validation
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Handler(object sender, RoutedEventArgs e)
        {
            //Convert RoutedEventArgs to ValidationErrorEventArgs
            ValidationErrorEventArgs error = e as ValidationErrorEventArgs;
            //Sets the DataContext to Instance
            TenantReceiptViewModel viewModel = this.DataContext as TenantReceiptViewModel;

            // Added increments and Removed decrements, so ErrorCount stays equal to the number of
            // live validation errors on the page. Other routed events, or a DataContext that is
            // not this view model, are ignored. The handler is registered with handledEventsToo
            // true, so errors marked handled lower down are still counted.
            if (viewModel != null && error != null)
            {
                //Errors Added
                if (error.Action == ValidationErrorEventAction.Added)
                    viewModel.ErrorCount++;

                //Errors Removed
                if (error.Action == ValidationErrorEventAction.Removed)
                    viewModel.ErrorCount--;
            }
        }
    }//class
     //namespace
}
