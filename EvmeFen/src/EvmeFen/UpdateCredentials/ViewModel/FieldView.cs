/*
 * Wraps one credential Field for binding and keeps a plain string and a SecureString copy of the
 * typed value in step, so either bound control can edit it. Each edit re-queries the owning
 * UpdateCredentialsVm's ConnectCommand, so that command's enabled state follows the input. The
 * ShowHide command flips between the two presentations.
 */
namespace EvmeFen.UpdateCredentials.ViewModel
{
    using System.Security;
    using Garmevo.Interface.App;
    using EvmeFen.Institutions;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using Garmevo.Interface.Helpers;

    internal class FieldView : ViewModelBase
    {
        private string fieldValue;
        private SecureString fieldValueSecured;
        private readonly UpdateCredentialsVm updateCredentialsVm;

        /// <param name="fieldData">The fieldData<see cref="Field"/>.</param>
        /// <param name="updateCredentialsVm">The updateCredentialsVm<see cref="UpdateCredentialsVm"/>.</param>
        /// <param name="fiName">The fiName<see cref="string"/>.</param>
        public FieldView(Field fieldData, UpdateCredentialsVm updateCredentialsVm, string fiName)
        {
            this.DisplayLabel = fieldData.DisplayLabel;
            this.DisplaySubLabel = $"for your online {fiName}";
            this.ShouldEncrypt = fieldData.ShouldEncrypt;
            // Fields flagged for encryption start in the encrypted presentation, and the others
            // start plain.
            this.ShowEncrypted = this.ShouldEncrypt;
            this.ShowHide = new DelegateCommand(OnShowHide);
            this.updateCredentialsVm = updateCredentialsVm;
        }

        public string DisplayLabel { get; set; }

        public string DisplaySubLabel { get; set; }

        public bool ShouldEncrypt { get; set; }

        public string FieldValue
        {
            get
            {
                return this.fieldValue;
            }
            set
            {
                this.fieldValue = value;
                // Setting either form rebuilds the other, so FieldValue and FieldValueSecured hold
                // the same text. The view model's ConnectCommand must already exist when either
                // setter runs, because it is dereferenced here.
                this.fieldValueSecured = PasswordHelper.MarshallStringToSecureString(this.fieldValue);
                this.updateCredentialsVm.ConnectCommand.RaiseCanExecuteChanged();
            }
        }

        public SecureString FieldValueSecured
        {
            get
            {
                return this.fieldValueSecured;
            }
            set
            {
                this.fieldValueSecured = value;
                this.fieldValue = PasswordHelper.MarshallPasswordString(this.fieldValueSecured);
                this.updateCredentialsVm.ConnectCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ShowEncrypted { get; set; }

        public DelegateCommand ShowHide { get; set; }

        private void OnShowHide()
        {
            this.ShowEncrypted = !this.ShowEncrypted;
            // All three notifications are needed: the flag switches which presentation is shown,
            // and re-raising both value properties makes whichever control becomes visible pick up
            // the current text.
            this.RaisePropertyChanged(() => this.ShowEncrypted);
            this.RaisePropertyChanged(() => this.FieldValue);
            this.RaisePropertyChanged(() => this.FieldValueSecured);
        }
    }
}
