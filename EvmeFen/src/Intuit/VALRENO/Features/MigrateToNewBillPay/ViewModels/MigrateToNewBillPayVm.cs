/*
 * View model behind the bill-pay migration window. On construction it reads the SKU name through
 * the resolved auth service and uses it to pick the special-offer flag and the membership message.
 * It then reads a launch counter from the shared config INI file to decide whether the remind-me
 * checkbox is shown. The view binds to its commands and notifying properties. The
 * read-instructions command opens a fixed page in the app manager's browser dialog, and the cancel
 * command writes a migration flag back to the same INI file when the remind-me box is ticked.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows.Markup;
using System.Windows.Controls;
using Garmevo.Interface.IniReader;
using Intuit.Dalvevik.Quicken.Interface.Tracker;
using Intuit.Dalvevik.Quicken.Interface.Commands;
using Intuit.VALRENO.Features.MigrateToNewBillPay.Resource;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace Intuit.VALRENO.Features.MigrateToNewBillPay.ViewModels
{
    public class MigrateToNewBillPayVm : ViewModelBase
    {
        /// <summary>
        /// Resolved once in the constructor and kept for the read-instructions command, which opens
        /// its page through this manager's browser dialog.
        /// </summary>
        private IQWAppManager qwAppManagerInstance;  
        private bool isSpecialOfferMsg;
        private bool isRemindMeCheckVisible;
        private bool isRemindMeChecked;
        /// <summary>
        /// Backing field for MemberShipMsg. The constructor writes it directly rather than through
        /// the setter; the window assigns this object as its DataContext only after construction,
        /// so nothing is bound yet.
        /// </summary>
        private string sMemberShipMsg;        
      
        public MigrateToNewBillPayVm()
        {
            IsRemindMeCheckVisible = false;
            IsRemindMeChecked = false;
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            ReadInstructionsButton = new DelegateCommand(OnReadInstructionsCommandExecute);
            qwAppManagerInstance = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            var auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            SkuFlavor = auth.GetSkuName().ToUpper();

            // The SKU name is upper-cased and then compared case-insensitively, so "deluxe" also
            // matches. Only the two listed names turn on the special-offer flag with the starter
            // message; every other name gets the other message.
            if (string.Compare(SkuFlavor, "QNUE", true) == 0 || string.Compare(SkuFlavor, "DELUXE", true) == 0)
            {
                IsSpecialOfferMsg = true;
                sMemberShipMsg = NewBillPayResource.ForStarter;
            }
            else
            {
                IsSpecialOfferMsg = false;
                sMemberShipMsg = NewBillPayResource.AbovePremier;
            }

            int iLaunchCount;
            // A non-numeric or empty value makes TryParse fail and leaves iLaunchCount at 0, so
            // the checkbox stays hidden. A stored "15" or higher shows it; "14" does not.
            int.TryParse(ReadFromFile("LaunchCount", "Registration"), out iLaunchCount);
            if (iLaunchCount >= 15)
            {
                IsRemindMeCheckVisible = true;
            }
        }

        /// <summary>
        /// Read Instructions Button
        /// </summary>
        public DelegateCommand ReadInstructionsButton { get; set; }

        public string SkuFlavor
        {
            get;
            set;
        }
      
        /// <summary>
        /// Builds a fresh parser over the config file in the common application-data folder on each
        /// call and reads the key from the given section, passing an empty string as the third
        /// argument.
        /// </summary>
        private string ReadFromFile(string clientIdKey, string tsmSection)
        {     
            return new IniParser(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Config\\Quicken.ini").Read(clientIdKey, tsmSection, "");
        }

        /// <summary>
        /// Writes to the same file path that ReadFromFile reads. Note that the argument order here
        /// is key, value, section.
        /// </summary>
        private void WriteToFile(string clientIdKey, string value, string tsmSection)
        {
            new IniParser(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Config\\Quicken.ini").Write(clientIdKey, value, tsmSection);
        }        
         
        /// <summary>
        /// Shows the new bill pay instructions in the browser dialog
        /// </summary>
        private void OnReadInstructionsCommandExecute()
        {
            string url = "http://payments.example/ArticleWinSwitch.html";
            qwAppManagerInstance.ShowBrowserDlg(url);
        }

        /// <summary>
        /// Cancel Command
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        private void OnCancelCommand(Window parentWindow)
        {
            // Only a ticked remind-me box changes anything, setting MigrationNeeded to "2" in the
            // QBP section of the config file; an unticked box leaves the file as it was.
            if (IsRemindMeChecked)
            {
                WriteToFile("MigrationNeeded", "2", "QBP");
            }
        }

        /// <summary>
        /// Gets or sets Cancel Command.
        /// </summary>     
        public DelegateCommand<Window> CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the remind me checked command.
        /// </summary>   
        public DelegateCommand<Window> IsRemindMeCheckedClicked { get; set; }
        public bool IsSpecialOfferMsg
        {
            get
            {
                return isSpecialOfferMsg;
            }
            set
            {
                isSpecialOfferMsg = value;
                // Each notifying setter raises PropertyChanged through a lambda that names the
                // property, so a bound view refreshes when the value is assigned.
                RaisePropertyChanged(() => IsSpecialOfferMsg);
            }
        }
        public bool IsRemindMeChecked
        {
            get
            {
                return isRemindMeChecked;
            }
            set
            {
                isRemindMeChecked = value;
                RaisePropertyChanged(() => IsRemindMeChecked);
            }
        }

        public bool IsRemindMeCheckVisible
        {
            get
            {
                return isRemindMeCheckVisible;
            }
            set
            {
                isRemindMeCheckVisible = value;
                RaisePropertyChanged(() => IsRemindMeCheckVisible);
            }
        }
        public string MemberShipMsg
        {
            get
            {
                return sMemberShipMsg;
            }
            set
            {
                sMemberShipMsg = value;
                RaisePropertyChanged(() => MemberShipMsg);
            }
        }
        public string BillPayTitle
        {
            get;
            set;
        }
    }
}
