/*
 * Backs the migrate-to-new-bill-pay dialog with bound flags and commands. The constructor wires
 * every command, resolves the app manager and auth services from the IoC container, and picks
 * which messages are visible from the SKU name. Each bound flag raises a change notification when
 * set, so the view refreshes. Commands either call into the app manager (help, bill-pay
 * activation) or close the window passed in as the command parameter. The expand and collapse
 * commands flip Enroll_GridSplitter between its two states.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Windows;

namespace UseCases.MigrateToNewBillPay.ViewModels
{
    public class MigrateToNewBillPayVm : ViewModelBase
    {
        Garmevo.Interface.App.ViewModelBase MainViewModel;
        public DelegateCommand<Window> CancelCommand { get; set; }

        private bool isEligibleForFreePlan;
        private bool isGoodNewsMsg;
        private bool isQuickenBillPayMsg;
        private bool isStarterDeluxeMsg;
        /// <summary>
        /// Auto-property with no change notification, so a value assigned after the view has bound
        /// is not pushed to it.
        /// </summary>
        public string Version { get; set; }

        private bool isSpecialOfferMsg;
        /// <summary>
        /// Private and assigned only in the constructor; their actions write Enroll_GridSplitter.
        /// </summary>
        DelegateCommand ExpandedCommand;
        DelegateCommand CollapsedCommand;
        /// <summary>
        /// Resolved once in the constructor by string key, then used by the help command.
        /// </summary>
        IQWAppManager qwAppManagerInstance;
        private bool enroll_GridSplitter = false;
        private bool isBillPayDeActivated = false;
        private bool isBillPayActivated = false;

        /// <summary>
        /// MigrateToNewBillPay View Model Constructor
        /// </summary>
        public MigrateToNewBillPayVm(ViewModelBase mainViewModel)
        {
            MainViewModel = mainViewModel;

            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            ExpandedCommand = new DelegateCommand(ExpandedCanExecute);
            CollapsedCommand = new DelegateCommand(CollapsedCanExecute);
            qwAppManagerInstance = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            HelpLinkCommand = new DelegateCommand(OnHelpLinkCommandExecute);
            SetBillPayActivated = new DelegateCommand(OnSetBillPayActivatedCommand);

            //Get Sku type if SKU type is QNUE or DELUXE then customer is not eligible for free payments, so do not display GoogNewsMsg
            IAuth auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth") as IAuth;
            // Upper-cases the auth service's SKU name and keeps it in SkuFlavor; for example
            // "deluxe" becomes "DELUXE" and takes the first branch below.
            SkuFlavor = auth.GetSkuName().ToUpper();

            // The branches exclude each other. QNUE or DELUXE shows only the special offer. Any
            // other name, such as "PREMIER", shows the free-plan and good-news messages and hides
            // the offer.
            if (string.Compare(SkuFlavor, "QNUE", true) == 0 || string.Compare(SkuFlavor, "DELUXE", true) == 0)
            {
                IsSpecialOfferMsg = true;
                IsEligibleForFreePlan = false;
                IsGoodNewsMsg = false;
            }
            else
            {
                IsEligibleForFreePlan = true;
                IsGoodNewsMsg = true;
                IsSpecialOfferMsg = false;
            }
            // Each instance starts with IsBillPayActivated true, while IsBillPayDeActivated keeps
            // its false default.
            IsBillPayActivated = true;

        }
        /// <summary>
        /// Set once in the constructor; it raises no change notification.
        /// </summary>
        public string SkuFlavor { get; set; }
        /// <summary>
        /// This function must be called synchronously on the main (UI) thread. 
        /// </summary>
        private void ExpandedCanExecute()
        {
            // Expanding clears the flag and collapsing sets it, so the two commands drive opposite
            // states of one bound value.
            Enroll_GridSplitter = false;
        }
        /// <summary>
        /// This function must be called synchronously on the main (UI) thread. 
        /// </summary>
        private void CollapsedCanExecute()
        {
            Enroll_GridSplitter = true;
        }
        private void OnHelpLinkCommandExecute()
        {
            // Passes IntPtr.Zero as the window handle, along with a fixed numeric topic, to the
            // resolved app manager.
            qwAppManagerInstance.DoQuickenHelp(System.IntPtr.Zero, 56050);
        }
        private void OnSetBillPayActivatedCommand()
        {
            // Goes through the interop class's static Instance() rather than the IoC-resolved
            // qwAppManagerInstance field.
            QuickenInteropNS.CQWAppManager.Instance().SetQuickenBillPay();
        }

        private void OnCancelCommand(Window parentWindow)
        {
            // The window comes from the command parameter, so the view must bind itself as
            // CommandParameter; a null parameter throws NullReferenceException here.
            parentWindow.Close();
        }

        public DelegateCommand SetBillPayDeActivated { get; set; }
        public DelegateCommand SetBillPayActivated { get; set; }

        public DelegateCommand HelpLinkCommand { get; set; }

        /// <summary>
        /// Like the other bound flags below, the setter stores the value and raises PropertyChanged
        /// even when the value has not changed.
        /// </summary>
        public bool Enroll_GridSplitter
        {
            get
            {
                return enroll_GridSplitter;
            }

            set
            {
                enroll_GridSplitter = value;
                RaisePropertyChanged(() => Enroll_GridSplitter);
            }
        }
        public bool IsBillPayActivated
        {
            get
            {
                return isBillPayActivated;
            }
            set
            {
                isBillPayActivated = value;
                RaisePropertyChanged(() => IsBillPayActivated);
            }
        }
        public bool IsBillPayDeActivated
        {
            get
            {
                return isBillPayDeActivated;
            }
            set
            {
                isBillPayDeActivated = value;
                RaisePropertyChanged(() => IsBillPayDeActivated);
            }
        }
        /// <summary>
        /// To check special offer is displayed or not
        /// </summary>
        public bool IsSpecialOfferMsg
        {
            get
            {
                return isSpecialOfferMsg;
            }
            set
            {
                isSpecialOfferMsg = value;
                RaisePropertyChanged(() => IsSpecialOfferMsg);
            }
        }

        /// <summary>
        /// To check Quicken Bill Pay is displayed or not
        /// </summary>
        public bool IsQuickenBillPayMsg
        {
            get
            {
                return isQuickenBillPayMsg;
            }
            set
            {
                isQuickenBillPayMsg = value;
                RaisePropertyChanged(() => IsQuickenBillPayMsg);
            }
        }

        /// <summary>
        /// To check good news message displayed or not
        /// </summary>
        public bool IsGoodNewsMsg
        {
            get
            {
                return isGoodNewsMsg;
            }
            set
            {
                isGoodNewsMsg = value;
                RaisePropertyChanged(() => IsGoodNewsMsg);
            }
        }

        /// <summary>
        /// To check Starter Deluxe Msg is displayed or not
        /// </summary>
        public bool IsStarterDeluxeMsg
        {
            get
            {
                return isStarterDeluxeMsg;
            }
            set
            {
                isStarterDeluxeMsg = value;
                RaisePropertyChanged(() => IsStarterDeluxeMsg);
            }
        }

        /// <summary>
        /// To check IsEligibleForFreePlan is displayed or not
        /// </summary>
        public bool IsEligibleForFreePlan
        {
            get
            {
                return isEligibleForFreePlan;
            }
            set
            {
                isEligibleForFreePlan = value;
                RaisePropertyChanged(() => IsEligibleForFreePlan);
            }
        }
        /// <summary>
        /// Plain auto-properties, like Version, so assignments made after binding do not reach the
        /// view.
        /// </summary>
        public string BillPayTitle { get; set; }

        public DelegateCommand LearnMoreAboutPlaceHoldersCommand { get; set; }
    }

}
