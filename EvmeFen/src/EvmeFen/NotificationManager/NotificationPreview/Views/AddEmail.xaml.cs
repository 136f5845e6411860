using System.Windows;
using UserProfileManager.RestClient;

namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    /// <summary>
    /// Asks for an email address and adds it to the user's profile. The dialog result is true
    /// only when the address was added, so the caller reloads its list then.
    /// </summary>
    public partial class AddEmail : Window
    {
        public AddEmail()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public string EmailAddress { get; set; }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // When the service refuses the address, the window stays open.
            if (UPSRestClientService.Instance.AddSecondaryEmailId(this.EmailAddress))
            {
                DialogResult = true;
            }
        }
    }
}
