/*
 * Code-behind for the migration dialog. It creates the dialog's view model from the caller's main
 * view model and uses it as the DataContext. Its hyperlink handlers open the clicked link's URI in
 * an external process started by Process.Start.
 */
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using UseCases.MigrateToNewBillPay.ViewModels;

namespace UseCases.MigrateToNewBillPay.Views
{
    /// <summary>
    /// Main migrateToNewBillPay Window of MigrateToNewBillPay
    /// </summary>
    public partial class MigrateToNewBillPayWindow : Window
    {
        public MigrateToNewBillPayWindow(ViewModelBase mainViewModel)
        {
            // Builds the XAML tree first; assigning DataContext afterwards makes every binding
            // resolve against the new view model.
            InitializeComponent();

            DataContext = new MigrateToNewBillPayVm(mainViewModel);
        }
        private void Hyperlink_EnrollmentWebLink(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the Hyperlink from also trying to navigate inside
            // the window.
            e.Handled = true;
        }
        private void Hyperlink_CancelPreviousBillPayWebLink(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Passes the URI string straight to Process.Start and leaves e.Handled unchanged.
            Process.Start(e.Uri.ToString());
        }
    }
}
