/*
 * View model that imports one chosen file into each account of a list, one account at a time. The
 * constructor starts at the first account with one false import flag per account.
 * OnContinueCommand switches the view from the drop area to the progress bar, shows a
 * DownloadTransactionsProgress dialog built with this view model, and then marks the current
 * account as done. GetNextAccount then moves to the first account not yet done, and when none
 * remain the parent window closes. DoImport imports the file into the current account through the
 * app manager resolved from IoC and restores the drop area.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AddAccount.Resources;
using EvmeFen.AddAccount.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Collections.Generic;
using System.Windows;

namespace EvmeFen.AddAccount.ViewModel
{
    public class DownloadTransactionsVm : ViewModelBase
    {
        private readonly Window parentWindow;
        private string accountName = null;
        private List<string> accountsNames = null;
        /// <summary>
        /// One flag per entry of accountsNames, at the same index; a flag turns true once Continue
        /// has finished for that account.
        /// </summary>
        private List<bool> importState;
        private string bankURL = null;
        private string bankName = null;
        private string fileName = null;
        private string fileNamePath = null;
        private int numTransactionsImported = 0;
        private bool garmevoFileVisibility = false;
        private bool progressBarVisibility = false;
        private bool dragDropVisibility = true;
        /// <summary>
        /// Index into both accountsNames and importState, exposed to the view as
        /// SelectedAccountIndex.
        /// </summary>
        private int currentAccountIndex = 0;

        public DownloadTransactionsVm(Window parentWindow, List<string> accountNames, string bankUrl, string banksName)
        {
            currentAccountIndex = 0;
            this.accountsNames = accountNames;
            // Building the list from a bool array gives Count entries, all false. At least one
            // name is needed, because the next line reads index 0 and an empty list throws there.
            this.importState = new List<bool>(new bool[accountNames.Count]);
            this.accountName = this.accountsNames[currentAccountIndex];
            this.numTransactionsImported = 0;
            this.bankURL = bankUrl;
            this.bankName = banksName;
            // fileName starts empty while fileNamePath stays null until the view or a command sets
            // it.
            this.fileName = "";
            this.garmevoFileVisibility = false;
            this.progressBarVisibility = false;
            this.dragDropVisibility = true;
            this.parentWindow = parentWindow;
            this.HelpCommand = new DelegateCommand(OnHelpCommand);
            this.HelpLearnMore = new DelegateCommand(OnHelpLearnMore);
            this.ContinueCommand = new DelegateCommand(OnContinueCommand);
            this.RemoveCommand = new DelegateCommand(OnRemoveCommand);
            this.CloseCommand = new DelegateCommand(OnCloseCommand);
        }

        public DelegateCommand HelpCommand { get; set; }

        public DelegateCommand HelpLearnMore { get; set; }

        public DelegateCommand OpenBankUrl { get; set; }

        public DelegateCommand ContinueCommand { get; set; }

        public DelegateCommand RemoveCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public InvestingAccount InvestingAccount { get; set; }

        public string AccountName
        {
            get { return this.accountName; }
            set
            {
                this.accountName = value;
                this.RaisePropertyChanged(() => this.AccountName);
            }
        }

        public int NumTransactionsImported
        {
            get { return this.numTransactionsImported; }
            set
            {
                this.numTransactionsImported = value;
                this.RaisePropertyChanged(() => this.NumTransactionsImported);
            }
        }

        public List<string> AccountNames
        {
            get { return this.accountsNames; }
            set
            {
                this.accountsNames = value;
                this.RaisePropertyChanged(() => this.AccountNames);
            }
        }

        /// <summary>
        /// The setter only moves the index that OnContinueCommand uses to choose which flag to set;
        /// it does not change AccountName.
        /// </summary>
        public int SelectedAccountIndex
        {
            get { return this.currentAccountIndex; }
            set
            {
                this.currentAccountIndex = value;
                this.RaisePropertyChanged(() => this.SelectedAccountIndex);
            }
        }

        public string BankUrl
        {
            get { return this.bankURL; }
            set
            {
                this.bankURL = value;
                this.RaisePropertyChanged(() => this.BankUrl);
            }
        }

        public string BankName
        {
            get { return this.bankName; }
            set
            {
                this.bankName = value;
                this.RaisePropertyChanged(() => this.BankName);
            }
        }

        public string FileName
        {
            get { return this.fileName; }
            set
            {
                this.fileName = value;
                this.RaisePropertyChanged(() => this.FileName);
            }
        }

        public string FileNamePath
        {
            get { return this.fileNamePath; }
            set
            {
                this.fileNamePath = value;
                this.RaisePropertyChanged(() => this.FileNamePath);
            }
        }

        public bool GarmevoFileVisibility
        {
            get { return this.garmevoFileVisibility; }
            set
            {
                this.garmevoFileVisibility = value;
                this.RaisePropertyChanged(() => this.GarmevoFileVisibility);
            }
        }

        public bool ProgressBarVisibility
        {
            get { return this.progressBarVisibility; }
            set
            {
                this.progressBarVisibility = value;
                this.RaisePropertyChanged(() => this.ProgressBarVisibility);
            }
        }

        public bool DragDropVisibility
        {
            get { return this.dragDropVisibility; }
            set
            {
                this.dragDropVisibility = value;
                this.RaisePropertyChanged(() => this.DragDropVisibility);
            }
        }

        /// <summary>
        /// Imports the file at fileNamePath into the account named by accountName and publishes the
        /// returned count, then returns the view from progress bar to drop area.
        /// </summary>
        public void DoImport()
        {
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            NumTransactionsImported = (int)qwAppManager?.ImportWebConnectFile(this.fileNamePath, this.accountName);
            ProgressBarVisibility = false;
            DragDropVisibility = true;
        }

        /// <summary>
        /// Scans the flags from the start for the first false one, so it can return to an earlier
        /// account that was skipped. For example, [true, false, true] stops at 1, selects account 1
        /// and returns true. [true, true] ends at 2, which equals Count, so it returns false and
        /// leaves the selection unchanged.
        /// </summary>
        private bool GetNextAccount()
        {
            int index = 0;
            foreach (bool state in importState)
            {
                if (state == false)
                {
                    break;
                }
                index++;
            }

            if (index < importState.Count)
            {
                this.SelectedAccountIndex = index;
                // Set explicitly because changing SelectedAccountIndex does not refresh
                // AccountName.
                AccountName = AccountNames[SelectedAccountIndex];
                return true;
            }

            return false;
        }

        private void OnContinueCommand()
        {
            // An account already marked done is ignored, so pressing Continue again on it does
            // nothing.
            if (importState[currentAccountIndex])
            {
                return;
            }
            ProgressBarVisibility = true;
            DragDropVisibility = false;
            DownloadTransactionsProgress downloadTransactionsProgress = new DownloadTransactionsProgress(this.accountName, this.fileNamePath, this);
            // The parent is dimmed while the progress dialog is shown and set back to full opacity
            // afterward.
            this.parentWindow.Opacity = 0.5;
            Utility.Utility.ShowDialog(downloadTransactionsProgress);
            this.parentWindow.Opacity = 1;
            // The flag is set once the dialog call returns, with no check of how many transactions
            // were imported.
            importState[currentAccountIndex] = true;

            if (GetNextAccount())
            {
                // Clears the chosen file and hides its panel so the next account starts with an
                // empty selection.
                FileName = "";
                FileNamePath = "";
                GarmevoFileVisibility = false;
            }
            else
            {
                // Every account is marked done, so the whole window closes.
                parentWindow.Close();
            }
        }

        /// <summary>
        /// Discards the chosen file and shows the drop area again; import flags and the selected
        /// account are left as they are.
        /// </summary>
        private void OnRemoveCommand()
        {
            this.GarmevoFileVisibility = false;
            this.DragDropVisibility = true;
            this.FileNamePath = "";
            this.FileName = "";
        }

        private void OnHelpCommand()
        {
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager?.OpenHelp(43050);
        }

        /// <summary>
        /// Opens the same help topic as OnHelpCommand.
        /// </summary>
        private void OnHelpLearnMore()
        {
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager?.OpenHelp(43050);
        }

        private void OnCloseCommand()
        {
            parentWindow.Close();
        }
    }
}
