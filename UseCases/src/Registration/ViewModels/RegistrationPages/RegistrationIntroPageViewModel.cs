/*
 * Drives the first registration choice between creating a new data file, upgrading an existing
 * file and converting one. The new-file and convert handlers work through the shared CQWAppManager
 * singleton with the NEW_FILE open type. The upgrade handler only records the registration type on
 * the shared RegistrationViewModel and moves to the upgrade-options page. The constructor marks
 * the first-time-use flow as in progress. The commands exist only after the wizard calls
 * InitializeWizardViewModel.
 */
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInteropNS;
using System;
using System.Linq;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class RegistrationIntroPageViewModel : RegistrationWizardBase
    {
        public string IntroTitle { get; set; }

        #region Private Members
        /// <summary>
        /// Starts true, but InitializeCommandsAndRequests overwrites it with the result of
        /// IsMSMoneyInstalled.
        /// </summary>
        private bool moneyConversion = true;
        #endregion

        #region Public Methods / Properties

        public RegistrationIntroPageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
            IntroTitle = Resources.Strings.RegistrationResources.Registration_Intro_Page_Title;
            CQWAppManager.Instance().SetFTUInProgress(true);
        }

        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }

        protected sealed override void InitializePropertyValidators()
        {
        }

        public override void CloseCleanup()
        {
        }

        #region Commands

        private void InitializeCommandsAndRequests()
        {
            CreateNewFileCommand = new DelegateCommand(CreateNewFileExecuted);
            UpgradeQuickenFileCommand = new DelegateCommand(UpdateFileExecuted);
            ConvertQuickenFileCommand = new DelegateCommand(ConvertFileExecuted);
            // The MoneyConversion setter raises no property change, so a view bound to it sees
            // this value only if it reads it after initialization.
            MoneyConversion = CQWAppManager.Instance().IsMSMoneyInstalled();
        }

        /// <summary>
        /// Request to navigate forward from this view model
        /// </summary>
        public DelegateCommand CreateNewFileCommand { get; private set; }
        public DelegateCommand UpgradeQuickenFileCommand { get; private set; }
        public DelegateCommand ConvertQuickenFileCommand  { get; private set; }

        public bool MoneyConversion
        {
            get { return moneyConversion; }
            set { moneyConversion = value;  }
        }
        #endregion

        #region Command handlers

        /// <summary>
        ///  Handle File New request from a user.
        /// </summary>
        public void CreateNewFileExecuted()
        {
            ViewModelMain.FeatureInProgress = true;
            CQWAppManager.Instance().SetFTUInProgress(true);
            // The boolean returned by HandleFileOpen is ignored here, unlike in
            // ConvertFileExecuted.
            CQWAppManager.Instance().HandleFileOpen((CQWAppManager.RegTypeSelected)CQWAppManager.RegTypeSelected.NEW_FILE);         
        }
        /// <summary>
        /// Handle Upgrade Quicken File request from a user
        /// </summary>
        public void UpdateFileExecuted()
        {          
            // Must set all Registration properties 
            // before proceeding to the next page.
            ViewModelMain.RegType = RegFlowSelection.RegistrationType.Convert;
            // The RegType set just above travels to the next page through the shared ViewModelMain
            // that is passed along.
            ViewModelMain.NavigateForward(new RegistrationUpgradeOptionPageViewModel(ViewModelMain), this);
        }
        /// <summary>
        /// Handler Convert Quicken File request from a user
        /// </summary>
        public void ConvertFileExecuted()
        {
            ViewModelMain.FeatureInProgress = true;
            CQWAppManager.Instance().SetFTUInProgress(true);

            // The dialog is closed and a sync is started only when the NEW_FILE open returns true;
            // on false the method goes straight to clearing the flags below.
            if (CQWAppManager.Instance().HandleFileOpen((CQWAppManager.RegTypeSelected)CQWAppManager.RegTypeSelected.NEW_FILE))
            {             
                ViewModelMain.FeatureInProgress = false;
                ViewModelMain.CloseDialog();
                // RegType is set after CloseDialog and before the SYNC_FILE open, so the sync call
                // runs with ConvertAndUpdate already recorded.
                ViewModelMain.RegType = RegFlowSelection.RegistrationType.ConvertAndUpdate;

                // Sync the file after it has been opened.
                CQWAppManager.Instance().HandleFileOpen((CQWAppManager.RegTypeSelected)CQWAppManager.RegTypeSelected.SYNC_FILE);
            }

            // Both the success path and the failure path reach this point, so FeatureInProgress
            // and the first-time-use flag are cleared either way.
            ViewModelMain.FeatureInProgress = false;
            CQWAppManager.Instance().SetFTUInProgress(false);
        }
        #endregion

        #endregion
    }
}
