using System.Windows;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using System.Windows.Navigation;


namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for C2REnaleMessage.xaml
    /// </summary>
    public partial class C2REnaleMessage : Window
    {
        /// <summary>
        /// The type decides which one of the four notice lines is visible.
        /// </summary>
        public C2REnaleMessage(C2RType type)
        {
            InitializeComponent();
            ViewModel = new C2REnaleMessageVM(type);
            // The window is handed to the view model so its commands can close it.
            ViewModel.c2REnaleMessage = this;
            DataContext = ViewModel;
        }

        public C2REnaleMessageVM ViewModel { get; set; }

        /// <summary>
        /// gets the user decision to either proceed or not
        /// </summary>
        public bool Proceed => ViewModel.Proceed;

        /// <summary>
        /// The hyperlink opens the same help topic as the Help button. Handled stops the default
        /// navigation to NavigateUri.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ViewModel.OnHelpCommand();
            e.Handled = true;
        }
    }
}
