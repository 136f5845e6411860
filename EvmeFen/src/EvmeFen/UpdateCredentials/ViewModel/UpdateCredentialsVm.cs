namespace EvmeFen.UpdateCredentials.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Security;
    using System.Windows;
    using System.Windows.Input;
    using Garmevo.Capabilities.App;
    using Intuit.Dalvevik.Quicken.Capabilities.App;
    using EvmeFen.AddAccount.Models;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using Garmevo.Interface;

    /// <summary>
    /// The update credentials view model.
    /// </summary>
    internal class UpdateCredentialsVm : ViewModelBase
    {
        /// <summary>
        /// The update credentials window.
        /// </summary>
        private readonly Window updateCredentialsWindow;

        /// <summary>
        /// The institution login id.
        /// </summary>
        private readonly ulong institutionLoginId;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCredentialsVm" /> class.
        /// </summary>
        /// <param name="updateCredentialsWindow">The update credentials window.</param>
        /// <param name="institutionLoginId">The institution login id.</param>
        /// <param name="userName">The user name.</param>
        public UpdateCredentialsVm(Window updateCredentialsWindow, ulong institutionLoginId, string userName)
        {
            // Controls start enabled and in entry mode, so Connect first sends the credentials and
            // only a second Connect closes the window.
            this.EnableControls = true;
            this.InEntryMode = true;
            this.institutionLoginId = institutionLoginId;
            this.updateCredentialsWindow = updateCredentialsWindow;
            this.institutionLoginId = institutionLoginId;
            this.UserName = userName;
            this.HelpCommand = new DelegateCommand(this.OnHelpCommand);
            this.OpenFiUrl = new DelegateCommand(this.OnOpenFiUrl);
            this.CloseCommand = new DelegateCommand(this.OnCloseCommand);
            this.ConnectCommand = new DelegateCommand(this.OnConnectCommand, this.CanRunConnectCommand);
            // The form fields come from the institution found for this login; a null result leaves
            // Fields empty, and the Connect command stays disabled.
            InstitutionModel institutionModel = new InstitutionModel();
            this.Institution = institutionModel.GetInstitutionFromLogin(institutionLoginId);
            this.Fields = new System.Collections.Generic.List<FieldView>();
            // The Fds form takes precedence; the Fdp form is used only when Fds has no fields.
            // Each FieldView keeps the name of the form it came from.
            if (this.Institution?.Fds?.Form?.Fields != null)
            {
                foreach (Institutions.Field field in this.Institution.Fds.Form.Fields)
                {
                    this.Fields.Add(new FieldView(field, this, this.Institution.Fds.Name));
                }
            }
            else if (this.Institution?.Fdp?.Form?.Fields != null)
            {
                foreach (Institutions.Field field in this.Institution.Fdp.Form.Fields)
                {
                    this.Fields.Add(new FieldView(field, this, this.Institution.Fdp.Name));
                }
            }
            else
            {
                // With neither form available, the constructor returns with Fields empty and the
                // user name is never copied into a field.
                return;
            }
            // The first field is taken to be the user name and is prefilled; the second field is
            // read as the password when connecting.
            if (this.Fields.Count > 0)
            {
                this.Fields[0].FieldValue = this.UserName;
            }
        }

        /// <summary>
        /// Method to determine whether the connect command can be run.
        /// </summary>
        /// <returns>A bool indicating whether the command can be run.</returns>
        private bool CanRunConnectCommand()
        {
            // Connect needs at least two fields and a non-blank second field, which is the one
            // sent as the password.
            return this.Fields.Count >= 2 && !string.IsNullOrWhiteSpace(this.Fields[1].FieldValue);
        }

        /// <summary>
        /// Gets or sets the institution.
        /// </summary>
        public Institutions.Institution Institution { get; set; }

        /// <summary>
        /// Gets the sub text label, which is displayed under the institution name.
        /// </summary>
        public string SubTextLabel => "for your online " + (this.Institution?.Fds?.Name ?? this.Institution?.Fdp?.Name);

        /// <summary>
        /// Gets or sets the fields.
        /// </summary>
        public System.Collections.Generic.List<FieldView> Fields { get; set; }

        /// <summary>
        /// Gets or sets the help command.
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }

        /// <summary>
        /// Gets or sets the open fi url.
        /// </summary>
        public DelegateCommand OpenFiUrl { get; set; }

        /// <summary>
        /// Gets or sets the close command.
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the connect command.
        /// </summary>
        public DelegateCommand ConnectCommand { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password as string.
        /// </summary>
        public string PasswordAsString { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public SecureString Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether enable controls.
        /// </summary>
        public bool EnableControls { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether in entry mode.
        /// </summary>
        public bool InEntryMode { get; set; }

        /// <summary>
        /// Called when the connect command is run.
        /// </summary>
        private void OnConnectCommand()
        {
            // Once the update has been sent, InEntryMode is false and the same command closes the
            // window.
            if (!this.InEntryMode)
            {
                this.updateCredentialsWindow.Close();
                return;
            }

            // The property change is raised before the sleep so bindings can see the disabled
            // state. The update call below runs on the calling thread and blocks until it returns.
            this.EnableControls = false;
            this.RaisePropertyChanged<bool>(() => this.EnableControls);
            System.Threading.Thread.Sleep(500);
            Mouse.OverrideCursor = Cursors.Wait;
            // The container key must match the name under which the app manager was registered; a
            // different key resolves a different instance or nothing.
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Fields[0] is sent as the user name and Fields[1] as the password;
            // CanRunConnectCommand makes sure both exist.
            qwAppManager.UpdateCredentials(this.institutionLoginId, this.Fields[0].FieldValue, this.Fields[1].FieldValue);
            Mouse.OverrideCursor = null;
            // The state is restored even when the update did not succeed, since UpdateCredentials
            // returns no result here. If it throws, the wait cursor stays in place and the
            // controls stay disabled.
            this.InEntryMode = false;
            this.EnableControls = true;
            this.RaisePropertyChanged<bool>(() => this.EnableControls);
            this.RaisePropertyChanged<bool>(() => this.InEntryMode);
        }

        /// <summary>
        /// Called when the credentials are updated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnCredentialsUpdated(object sender, RunWorkerCompletedEventArgs e)
        {
            // Completion handler for a background worker: it restores the cursor and controls,
            // then closes the window straight away.
            Mouse.OverrideCursor = null;
            this.InEntryMode = false;
            this.EnableControls = true;
            this.RaisePropertyChanged<bool>(() => this.EnableControls);
            this.updateCredentialsWindow.Close();
        }

        /// <summary>
        /// Called when the update credentials method is run.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnUpdateCredentials(object sender, DoWorkEventArgs e)
        {
            // Background work handler; it reads Fields from the worker thread, so the fields must
            // not change while it runs.
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager.UpdateCredentials(this.institutionLoginId, this.Fields[0].FieldValue, this.Fields[1].FieldValue);
        }

        /// <summary>
        /// Called when the close command is run.
        /// </summary>
        private void OnCloseCommand()
        {
            this.updateCredentialsWindow.Close();
        }

        /// <summary>
        /// Called when the open fi url command is run.
        /// </summary>
        private void OnOpenFiUrl()
        {
            // Starts the institution's FiUrl through the shell, which normally opens the default
            // browser.
            Process.Start(this.Institution.FiUrl);
        }

        /// <summary>
        /// Called when the help command is run.
        /// </summary>
        private void OnHelpCommand()
        {
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // The help topic id is passed as is, with no owner window handle.
            qwAppManager.DoGarmevoHelp(IntPtr.Zero, 60420);
        }
    }
}
