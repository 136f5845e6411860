namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    using System.Windows;
    using EvmeFen.NotificationManager.NotificationPreview.ViewModel;

    /// <summary>
    /// Interaction logic for CustomMessagebox.xaml
    /// </summary>
    public partial class CustomMessagebox : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomMessagebox" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="customMessage">The custom message.</param>
        public CustomMessagebox(MessageType type, string customMessage)
        {
            this.InitializeComponent();
            // The view model comes from the XAML DataContext, so InitializeComponent must run
            // before this.
            if (this.DataContext != null && this.DataContext is CustomMessageboxVM)
            {
                CustomMessageboxVM customMessageboxVM = (CustomMessageboxVM)this.DataContext;
                customMessageboxVM.Message = customMessage;
                // Setting the type also updates ShowSuccessMessage.
                customMessageboxVM.MessageTypeProp = type;
            }
        }
    }
}
