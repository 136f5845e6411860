/*
 * Drives a four-step business tour in which a step counter from 1 to 4 selects the header text,
 * bottom text, picture and progress dots, all read from BusinessTourResources by the getters. The
 * next and previous commands move the counter, switch the arrow flags and then raise change
 * notifications for every step-dependent property, because those getters compute from the counter
 * and never raise notifications themselves. Get Started hands off to the app manager's
 * AddBusiness. Cancel closes the popup through BusinessWelcomeScreenHelper before hiding the
 * get-started window.
 */
using System.Windows;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.BusinessTour.Resources.Strings;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.BusinessTour.ViewModel
{
    class BusinessWelcomeScreenVM : ViewModelBase
    {

        /// <summary>
        /// Static, so every instance shares one step; each constructor resets it to 1, which also
        /// moves any other live instance back to the first step.
        /// </summary>
        private static int tourStepNum = 1;
        /// <summary>
        /// Arrow flags: the right arrow stays shown until step 4 and the left arrow from step 2 on.
        /// </summary>
        private bool showRightDirection;
        private bool showLeftDirection;
        #region Command Properties

        /// <summary>
        /// Gets or Sets Cancel Command property
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or Sets Next tour screen Command property
        /// </summary>
        public DelegateCommand NextTourStepCommand { get; set; }

        /// <summary>
        /// Gets or Sets Previous tour screen Command property
        /// </summary>
        public DelegateCommand PreviousTourStepCommand { get; set; }

        public DelegateCommand GetStarted { get; set; }

        /// <summary>
        /// Set to Visible during initialization; as a plain auto-property it raises no change
        /// notification.
        /// </summary>
        public Visibility Visible { get; set; }

        #endregion

        public BusinessWelcomeScreenVM()
        {
            // Back to the first screen whenever a new view model is created.
            tourStepNum = 1;
            // At step 1 only the forward arrow applies; the setters raise their own notifications.
            ShowRightDirection = true;
            ShowLeftDirection = false;
            InitializeViewModel();
        }

        /// <summary>
        /// Resets only the counter: the arrow flags and bound texts keep their old values until a
        /// next or previous step raises notifications again.
        /// </summary>
        public void ResetMobileTourStep()
        {
            tourStepNum = 1;
        }
        /// <summary>
        /// Initialize View Model
        /// </summary>
        private void InitializeViewModel()
        {
              
            CancelCommand = new DelegateCommand(OnCancelCommand);
            NextTourStepCommand = new DelegateCommand(OnNextTourStepButtonClick);
            PreviousTourStepCommand = new DelegateCommand(OnPreviousTourStepButtonClick);
            GetStarted = new DelegateCommand(OnGetStarted);
            // Pushes the initial arrow states and the step 1 picture to any view already bound.
            RaisePropertyChanged(() => ShowRightDirection);
            RaisePropertyChanged(() => ShowLeftDirection);
          
            RaisePropertyChanged(() => DescriptionImage);
            var appserver = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            Visible = Visibility.Visible;
        }

       
        #region OnGetStarted

        /// <summary>
        /// Resolves the app manager by its registration key and asks it to add a business; the tour
        /// popup itself is left open.
        /// </summary>
        private void OnGetStarted()
        {
            var appserver = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appserver.AddBusiness();
            
        }
        #endregion

        #region OnCancelCommand

        /// <summary>
        /// Cancel the Business Tour screen
        /// </summary>
        private void OnCancelCommand()
        {
            // Closing first clears the helper's window reference, so a later show builds a new
            // popup rather than reusing this one.
            BusinessWelcomeScreenHelper.Instance.CloseGarmevoBusinessTourWindow();
            var appserver = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appserver.HideBizGetStartedWindow();
            return;            
        }
        #endregion

        /// <summary>
        /// Advances one step and reports true every time, including at step 4, where the advance
        /// leaves everything unchanged.
        /// </summary>
        public bool RunStoryboard()
        {
            OnNextTourStepButtonClick();
            return true;
        }

        #region OnNextTourStepButtonClick

        /// <summary>
        /// Go to the Next Tour screen
        /// </summary>
        private void OnNextTourStepButtonClick()
        {
            // Only steps 1 to 3 can advance. Example: at step 3 the counter becomes 4, the left
            // arrow shows and the right arrow hides; at step 4 the call does nothing.
            if (tourStepNum >= 1 && tourStepNum < 4)
            {
                tourStepNum++;
                ShowLeftDirection = true;
                // Reaching the last step hides the forward arrow, while the back arrow is always
                // shown after a forward move.
                if (tourStepNum == 4) ShowRightDirection = false;

                // Each getter below computes from the counter, so all of them are announced after
                // every move for the view to reread them.
                RaisePropertyChanged(() => ShowRightDirection);
                RaisePropertyChanged(() => ShowLeftDirection);
                RaisePropertyChanged(() => TourHeadText_1);    
                RaisePropertyChanged(() => TourHeadText_2);
                RaisePropertyChanged(() => DescriptionImage);
                RaisePropertyChanged(() => progressImage_1);
                RaisePropertyChanged(() => progressImage_2);
                RaisePropertyChanged(() => progressImage_3);
                RaisePropertyChanged(() => progressImage_4);
                RaisePropertyChanged(() => TourBottonText1);
                RaisePropertyChanged(() => TourBottonText2);
            }
        }
        #endregion

        #region OnPreviousTourStepButtonClick

        /// <summary>
        /// Go to the Previous Tour screen
        /// </summary>
        private void OnPreviousTourStepButtonClick()
        {
            // Only steps 2 to 4 can go back. Example: from step 2 the counter becomes 1, the right
            // arrow shows and the left arrow hides.
            if (tourStepNum > 1 && tourStepNum <= 4)
            {
                tourStepNum--;
                // After any backward move a later step exists, so the forward arrow returns.
                ShowRightDirection = true;
                if (tourStepNum == 1)
                    ShowLeftDirection = false;

                RaisePropertyChanged(() => ShowRightDirection);
                RaisePropertyChanged(() => ShowLeftDirection);
                RaisePropertyChanged(() => TourHeadText_1);
                RaisePropertyChanged(() => TourHeadText_2);
                RaisePropertyChanged(() => DescriptionImage);
                RaisePropertyChanged(() => progressImage_1);
                RaisePropertyChanged(() => progressImage_2);
                RaisePropertyChanged(() => progressImage_3);
                RaisePropertyChanged(() => progressImage_4);
                RaisePropertyChanged(() => TourBottonText1);
                RaisePropertyChanged(() => TourBottonText2);
            }
        }

        #endregion

        #region Display Text/Images
        /// <summary>
        /// The setter raises a notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ShowRightDirection
        {
            get
            {
                return showRightDirection;
            }
            set
            {
                showRightDirection = value;
                RaisePropertyChanged(() => ShowRightDirection);
            }
        }

        public bool ShowLeftDirection
        {
            get
            {
                return showLeftDirection;
            }
            set
            {
                showLeftDirection = value;
                RaisePropertyChanged(() => ShowLeftDirection);
            }
        }

        /// <summary>
        /// Picks the step's resource; a counter outside 1 to 4 yields an empty string, as do the
        /// other step getters.
        /// </summary>
        public string TourHeadText_1
        {
            get
            {
                var tourHeadText1 = "";
                switch (tourStepNum)
                {
                    case 1: tourHeadText1 = BusinessTourResources.Step1_HeadText1; break;
                    case 2: tourHeadText1 = BusinessTourResources.Step2_HeadText1; break;
                    case 3: tourHeadText1 = BusinessTourResources.Step3_HeadText1; break;
                    case 4: tourHeadText1 = BusinessTourResources.Step4_HeadText1; break;
                }
                return tourHeadText1;
            }
        }
        public string TourHeadText_2
        {
            get
            {
                var tourHeadText2 = "";
                switch (tourStepNum)
                {
                    case 1: tourHeadText2 = BusinessTourResources.Step1_HeadText2; break;
                    case 2: tourHeadText2 = BusinessTourResources.Step2_HeadText2; break;
                    case 3: tourHeadText2 = BusinessTourResources.Step3_HeadText2; break;
                    case 4: tourHeadText2 = BusinessTourResources.Step4_HeadText2; break;
                }
                return tourHeadText2;
            }
        }

        public string TourBottonText1
        {
            get
            {
                var tourBottonText1 = "";
                switch (tourStepNum)
                {
                    case 1: tourBottonText1 = BusinessTourResources.Step1_BottomText1; break;
                    case 2: tourBottonText1 = BusinessTourResources.Step2_BottomText1; break;
                    case 3: tourBottonText1 = BusinessTourResources.Step3_BottomText1; break;
                    case 4: tourBottonText1 = BusinessTourResources.Step4_BottomText1; break;
                }
                return tourBottonText1;
            }
        }

        public string TourBottonText2
        {
            get
            {
                var tourBottonText2 = "";
                switch (tourStepNum)
                {
                    case 1: tourBottonText2 = BusinessTourResources.Step1_BottomText2; break;
                    case 2: tourBottonText2 = BusinessTourResources.Step2_BottomText2; break;
                    case 3: tourBottonText2 = BusinessTourResources.Step3_BottomText2; break;
                    case 4: tourBottonText2 = BusinessTourResources.Step4_BottomText2; break;
                }
                return tourBottonText2;
            }
        }

        /// <summary>
        /// This picture is announced by the constructor as well as on each move, so the first
        /// screen's picture appears without a step change.
        /// </summary>
        public string DescriptionImage
        {
            get
            {
                var descriptionImage = "";
                switch (tourStepNum)
                {
                    case 1: descriptionImage = BusinessTourResources.Step1_DescriptionImage; break;
                    case 2: descriptionImage = BusinessTourResources.Step2_DescriptionImage; break;
                    case 3: descriptionImage = BusinessTourResources.Step3_DescriptionImage; break;
                    case 4: descriptionImage = BusinessTourResources.Step4_DescriptionImage; break;
                }
                return descriptionImage;
            }
        }

        /// <summary>
        /// Progress dots: for steps 1 to 4 exactly one of the four getters returns the selected
        /// image. Example: at step 2 only progressImage_2 is selected and the others are
        /// unselected.
        /// </summary>
        public string progressImage_1
        {
            get
            {
                string progressImage = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 1)
                {
                    progressImage = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return progressImage;
            }
        }
        public string progressImage_2
        {
            get
            {
                string progressImage = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 2)
                {
                    progressImage = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return progressImage;
            }
        }
        public string progressImage_3
        {
            get
            {
                string progressImage = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 3)
                {
                    progressImage = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return progressImage;
            }
        }
        public string progressImage_4
        {
            get
            {
                string progressImage = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 4)
                {
                    progressImage = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return progressImage;
            }
        }
        #endregion
    }
}
