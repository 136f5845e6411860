using System.Windows;

namespace EvmeFen.PasswordResetHandler.Views.Base
{
    /// <summary>
    /// Interaction logic for DatafilePasswordMainWindow.xaml
    /// </summary>
    internal partial class DatafilePasswordMainWindow : Window
    {
        /// <summary>
        /// Each option puts a different first page into the window. The page receives the window so
        /// it can navigate or close it.
        /// </summary>
        public DatafilePasswordMainWindow(PasswordResetOption windowType)
        {
            InitializeComponent();

            switch(windowType)
            {
                case PasswordResetOption.QuestionAnswer:
                    {
                        this.Content = new SecurityQuestionsPage(this);
                        break;
                    }
                case PasswordResetOption.Otp:
                    {
                        // The true flag here and the false flag in the parameterless constructor
                        // select the two modes of the send-and-wait page.
                        this.Content = new OTP.TxnOTPSendWaitPage(this, true);
                        break;
                    }
                case PasswordResetOption.Email:
                    {
                        this.Content = new ValidationResultPage(this, null, true);
                        break;
                    }
                case PasswordResetOption.None:
                    {
                        this.Content = new OTP.PasswordResetMainPage(this);
                        break;
                    }
                // Any other value leaves the window without content.
                default:
                    break;
            }
        }

        /// <summary>
        /// Used only for the transaction password reset path.
        /// </summary>
        public DatafilePasswordMainWindow()
        {
            InitializeComponent();
            this.Content = new OTP.TxnOTPSendWaitPage(this, false);
        }
    }
}
