/*
 * Shows a modal prompt that asks whether to go ahead, shaped by one of four C2RType values. The
 * window builds its view model, gives it a reference back to itself and makes it the DataContext.
 * The view model turns the type into four flags, with exactly one set for a known type. Continue
 * and Cancel record Proceed on the view model and close the window, and the helper reads Proceed
 * through the window once the dialog call returns. Help, from the command or the hyperlink, opens
 * a fixed help topic.
 */
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.VALRENO.Features.UserMessage
{
    /// <summary>
    /// Interaction logic for C2REnaleMessage.xaml
    /// </summary>
    public partial class C2REnaleMessage : Window
    {
        public C2REnaleMessageVM ViewModel { get; set; }

        public C2REnaleMessage(C2RType type)
        {
            InitializeComponent();
            this.ViewModel = new C2REnaleMessageVM(type);
            // The view model needs this reference to close the window from its Continue and Cancel
            // commands; without it those commands would throw.
            this.ViewModel.c2REnaleMessage = this;
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// False when the window is closed without Continue, for example by Cancel or by the title
        /// bar, since Proceed starts false.
        /// </summary>
        public bool Proceed
        {
            get
            {
                return ViewModel.Proceed;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            ViewModel.OnHelpCommand();
            // Marking the event handled stops it from travelling further, so the only effect of
            // the click is opening the help topic.
            e.Handled = true;
        }
    }

    public class C2REnaleMessageVM
    {
        public bool Proceed {get;set;}


        public bool BankingC2RGloabal { get; set; }
        public bool BankingC2RIndivisual { get; set; }
        public bool InvestingC2RGlobal { get; set; }
        public bool InvestingC2RIndivisual { get; set; }


        public C2REnaleMessage c2REnaleMessage { get; set; }
        public C2REnaleMessageVM(C2RType eC2RType)
        {
            ContinueCommand = new DelegateCommand(OnContinueCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            HelpCommand = new DelegateCommand(OnHelpCommand);
            
            // All four flags are cleared first, so a type outside the four cases leaves every flag
            // false.
            BankingC2RGloabal = false;
            BankingC2RIndivisual = false;
            InvestingC2RGlobal = false;
            InvestingC2RIndivisual = false;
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

        public DelegateCommand ContinueCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand HelpCommand { get; set; }

        public void OnHelpCommand()
        {
            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").OpenHelp(Help.IDH_FINANCES_TASK_DownloadedTransactionsPreferences);
        }

        private void OnCancelCommand()
        {
            Proceed = false;
            c2REnaleMessage.Close();
        }

        private void OnContinueCommand()
        {
            Proceed = true;
            c2REnaleMessage.Close();
        }
    }

    public class C2REnaleMessageHelper
    {
        public static bool ShowMessage(C2RType eC2RType)
        {
            C2REnaleMessage c2REnaleMessage = new C2REnaleMessage(eC2RType);
            UtilityClass.ShowDialog(c2REnaleMessage);
            return c2REnaleMessage.Proceed;
        }
    }
}
