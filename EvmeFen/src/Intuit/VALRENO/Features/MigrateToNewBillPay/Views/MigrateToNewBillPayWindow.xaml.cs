/*
 * Code-behind for the migration window. After InitializeComponent loads the markup, it sets a
 * fresh view model as DataContext so the bindings resolve against that instance. A hyperlink's
 * RequestNavigate event hands the target URI to Process.Start, which opens it with the shell's
 * default handler.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.Tracker;
using Intuit.Dalvevik.Quicken.Interface.Commands;
using Intuit.VALRENO.Features.MigrateToNewBillPay.ViewModels;
using System.Diagnostics;

namespace Intuit.VALRENO.Features.MigrateToNewBillPay.Views
{
    /// <summary>
    /// Interaction logic for MigrateToNewBillPay.xaml
    /// </summary>
    public partial class MigrateToNewBillPayWindow : Window
    {

        public MigrateToNewBillPayWindow()
        {
            InitializeComponent();
            DataContext = new MigrateToNewBillPayVm();
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}   
