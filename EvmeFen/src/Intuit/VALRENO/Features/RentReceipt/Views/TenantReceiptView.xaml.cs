namespace EvmeFen.RentReceipt.Views
{
    #region using statements
    using System;
	using System.Windows;
	using System.Windows.Controls;
	using ViewModel;
	#endregion using statements

	/// <summary>
	/// Interaction logic for TenantReceiptView.xaml
	/// </summary>
	public partial class TenantReceiptView : Page
	{
		/// <summary>
		/// Constructor to initialize component 
		/// </summary>
		public TenantReceiptView(Window parentWindow)
		{
			InitializeComponent();
			this.DataContext = new TenantReceiptViewModel(parentWindow);
			// The last argument, handledEventsToo, makes the handler also receive validation
			// errors that inner elements have already marked handled, so none are missed from the
			// count.
			this.AddHandler(Validation.ErrorEvent, new RoutedEventHandler(Handler), true);
		}

		/// <summary>
		/// Event Handler for ValidationErrorEventArgs 
		/// </summary>
		/// <param name="sender">Event arg sender</param>
		/// <param name="e">Arguments being sent by ValidationError and ValidationErrorEvent</param>
		private void Handler(object sender, RoutedEventArgs e)
		{
			// Only validation events count; anything else arriving through this handler is
			// ignored.
			ValidationErrorEventArgs validationErrorEventArgs = e as ValidationErrorEventArgs;
			TenantReceiptViewModel tenantReceiptViewModel = this.DataContext as TenantReceiptViewModel;
			if (tenantReceiptViewModel != null && validationErrorEventArgs != null)
			{
				// Each Added is paired with a later Removed for the same error, so ErrorCount is
				// zero when no field is in error, as long as every binding raises both events.
				if (validationErrorEventArgs.Action == ValidationErrorEventAction.Added)
					tenantReceiptViewModel.ErrorCount++;
				else if (validationErrorEventArgs.Action == ValidationErrorEventAction.Removed)
					tenantReceiptViewModel.ErrorCount--;
			}
		}
	}
}
