/*
 * Code-behind for the feedback dialog: it hands itself to NpsFeedbackDialogVm so the view model
 * can close it, and on load it moves keyboard focus to the next focusable element.
 */
using System.Windows;
using EvmeFen.QuickenNps.ViewModel;
using Intuit.Dalvevik.Services.Mixpanel;

namespace EvmeFen.QuickenNps.Views
{
    /// <summary>
    /// Interaction logic for NpsFeedbackDialog.xaml
    /// </summary>
    public partial class NpsFeedbackDialog
    {


        public NpsFeedbackDialog()
        {
            InitializeComponent();

            this.DataContext = new NpsFeedbackDialogVm(this);            
        }

        private void NpsFeedbackDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }
    }
}
