/*
 * Builds the password-reset window and picks its first page: the option constructor shows the main
 * reset page or the security questions page, and the parameterless constructor opens the
 * transaction OTP wait page.
 */
using Intuit.VALRENO.Features.PasswordResetHandler.Views.OTP;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Views.Base
{
    internal partial class DatafilePasswordMainWindow
    {
        /// <summary>
        /// Constructor Mothod
        /// </summary>
        public DatafilePasswordMainWindow(PasswordResetOption windowType)
        {
            InitializeComponent();
            // Options other than None and QuestionAnswer match no case, so Content stays as
            // InitializeComponent left it.
            switch (windowType)
            {
                case PasswordResetOption.None:
                    this.Content = new PasswordResetMainPage(this);
                    break;
                case PasswordResetOption.QuestionAnswer:
                    this.Content = new SecurityQuestionsPage(this);
                    break;
            }             
        }

        /// <summary>
        /// Constructor method for Txn Validation Skip Case
        /// </summary>
        public DatafilePasswordMainWindow()
        {
            InitializeComponent();
            this.Content = new TxnOTPSendWaitPage(this);
        }
    }
}
