using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class C2REnaleMessageVM
    {
        #region Constructor
        /// <summary>
        /// All four flags start false and at most one is set true. An unmatched enum value leaves
        /// every notice line hidden.
        /// </summary>
        public C2REnaleMessageVM(C2RType eC2RType)
        {
            ContinueCommand = new DelegateCommand(OnContinueCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            HelpCommand = new DelegateCommand(OnHelpCommand);
            
            //Initialize all property as false
            BankingC2RGloabal = false;
            BankingC2RIndivisual = false;
            InvestingC2RGlobal = false;
            InvestingC2RIndivisual = false;

            //Set any one the of property as true based on user selection for C2r either banking or investing
            switch (eC2RType)
            {
                case C2RType.eBankingGlobal:
                    BankingC2RGloabal = true;
                    break;
                case C2RType.eBankingIndivisual:
                    BankingC2RIndivisual = true;
                    break;
                case C2RType.eInvestingGlobal:
                    InvestingC2RGlobal = true;
                    break;
                case C2RType.eInvestingIndivisual:
                    InvestingC2RIndivisual = true;
                    break;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// gets or sets the user decision to proceed
        /// </summary>
        public bool Proceed { get; set; }

        /// <summary>
        /// gets or sets the banking C2R Status
        /// </summary>
        public bool BankingC2RGloabal { get; set; }

        /// <summary>
        /// gets or sets the banking C2R Status individual
        /// </summary>
        public bool BankingC2RIndivisual { get; set; }

        /// <summary>
        /// gets or sets the Investing C2R Status
        /// </summary>
        public bool InvestingC2RGlobal { get; set; }

        /// <summary>
        /// gets or sets the Investing C2R Status Individual
        /// </summary>
        public bool InvestingC2RIndivisual { get; set; }

        /// <summary>
        /// Gets or Sets the CurrentWindow.
        /// </summary>
        public C2REnaleMessage c2REnaleMessage { get; set; }

        /// <summary>
        /// Gets or Sets the ContinueCommand.
        /// </summary>
        public DelegateCommand ContinueCommand { get; set; }

        /// <summary>
        /// Gets or sets the CancelCommand.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the Help Command
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }

        #endregion
        /// <summary>
        /// Called when help is invoked
        /// </summary>
        public void OnHelpCommand()
        {
            // Unlike the file-options help, there is no null check here. A failed resolve causes a
            // NullReferenceException when the help method is called.
            var IAppManager=IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            IAppManager.OpenHelp(Help.IDH_FINANCES_TASK_DownloadedTransactionsPreferences);
        }

        /// <summary>
        /// called when Cancel Command is invoked.
        /// </summary>
        private void OnCancelCommand()
        {
            // Proceed is set before Close, so the helper reads it after ShowDialog returns.
            Proceed=false;
            c2REnaleMessage.Close();
        }

        /// <summary>
        /// called when Continue Command is invoked.
        /// </summary>
        private void OnContinueCommand()
        {
            // Only this path yields true; closing the window any other way leaves Proceed false.
            Proceed = true;
            c2REnaleMessage.Close();

        }
    }
}
