/*
 * Drives a four-step tour from a step counter kept in 1..4. The counter picks the heading, bottom
 * texts and description image from BusinessTourResources, marks one of four progress images as
 * selected, and decides which arrows show. The next and previous commands move the counter one
 * step and raise change notifications for every derived property, so bindings re-read them. The
 * cancel command closes the popup through BusinessWelcomeScreenHelper and hides the business
 * get-started window. The get-started command asks the app manager to add a business. The counter
 * is static, so all instances share it.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.VALRENO.Features.BusinessTour.Resources.Strings;

namespace Intuit.VALRENO.Features.BusinessTour.ViewModel
{
    class BusinessWelcomeScreenVM : ViewModelBase
    {
        #region Public Properties
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand NextTourStepCommand { get; set; }
        public DelegateCommand PreviousTourStepCommand { get; set; }
        public DelegateCommand GetStarted { get; set; }
        public Visibility Visible { get; set; }
        #endregion
        #region
        /// <summary>
        /// Shared by every instance, and each constructor resets it to 1. The text, image and arrow
        /// logic all read it. Outside 1..4 the text properties return an empty string and every
        /// progress image is unselected.
        /// </summary>
        private static int tourStepNum;
        #endregion

        #region Constructor
        /// <summary>
        /// Starts on step 1, where only the forward arrow shows, before the commands are wired.
        /// </summary>
        public BusinessWelcomeScreenVM()
        {
            tourStepNum = 1;
            ShowRightDirection = true;
            ShowLeftDirection = false;
            InitializeViewModel();
        }
        /// <summary>
        /// Puts the counter back to 1 without changing the arrow flags or raising any notification,
        /// so bound views keep the old step until a later property change is raised.
        /// </summary>
        public void ResetMobileTourStep()
        {
            tourStepNum = 1;
        }

        #endregion
        private void InitializeViewModel()
        {
            this.CancelCommand = new DelegateCommand(OnCancelCommand);
            this.NextTourStepCommand = new DelegateCommand(OnNextTourStepButtonClick);
            this.PreviousTourStepCommand = new DelegateCommand(OnPreviousTourStepButtonClick);
            this.GetStarted = new DelegateCommand(OnGetStarted);

            RaisePropertyChanged(()=>this.ShowRightDirection);
            RaisePropertyChanged(()=>this.ShowLeftDirection);
            RaisePropertyChanged(() => this.DescriptionImage);

            IQWAppManager MainApp = IoC.Resolve<IQWAppManager>(@"Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // Visible is a plain auto-property, so later changes raise no notification and a
            // binding reads only the value set here.
            Visible = Visibility.Visible;
            
        }
        /// <summary>
        /// Hands off to the app manager resolved by name from IoC; this command neither closes the
        /// popup nor changes the step.
        /// </summary>
        private void OnGetStarted()
        {
            var MainApp = IoC.Resolve<IQWAppManager>(@"Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            MainApp.AddBusiness();
        }

        #region Cancel methods

        /// <summary>
        /// Code for executing OnCancelCommand
        /// </summary>
        private void OnCancelCommand()
        {
            // Closing first drops the helper's reference, so a later show creates a new popup
            // whose view model starts at step 1. The get-started window is then hidden through the
            // app manager.
            BusinessWelcomeScreenHelper.Instance.CloseQuickenBusinessTourWindow();

            IQWAppManager MainApp = IoC.Resolve<IQWAppManager>(@"Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            MainApp.HideBizGetStartedWindow();
        }
       
        #endregion
        #region Storyboards

        /// <summary>
        /// Advance the tour by one step
        /// </summary>
        public bool RunStoryboard()
        {
            // Always returns true, even on step 4, where the advance changes nothing.
            this.OnNextTourStepButtonClick();
            return true;
        }
        /// <summary>
        /// Code for executing OnNextTourStepButtonClick command
        /// </summary>
        private void OnNextTourStepButtonClick()
        {
            // Only steps 1 to 3 can advance, so the counter never passes 4. On step 4, or outside
            // the range, nothing changes and no notification is raised.
            if (tourStepNum >= 1 && tourStepNum < 4)
            {
               
                tourStepNum = tourStepNum + 1;
                // Any forward move lands on step 2 or later, so the back arrow always shows after
                // it.
                this.ShowLeftDirection = true;
                // Example: from step 3 the counter becomes 4, the forward arrow is hidden, and
                // progressImage_4 becomes the selected image.
                if (tourStepNum == 4)
                {
                    this.ShowRightDirection = false;
                }
                // Every step-dependent property is raised here, so bindings show the current step.
                RaisePropertyChanged(() => this.ShowRightDirection);
                RaisePropertyChanged(() => this.ShowLeftDirection);
                RaisePropertyChanged(() => this.TourHeadText_1);
                RaisePropertyChanged(() => this.TourHeadText_2);
                RaisePropertyChanged(() => this.TourBottonText1);
                RaisePropertyChanged(() => this.TourBottonText2);
                RaisePropertyChanged(() => this.DescriptionImage);
                RaisePropertyChanged(() => this.progressImage_1);
                RaisePropertyChanged(() => this.progressImage_2);
                RaisePropertyChanged(() => this.progressImage_3);
                RaisePropertyChanged(() => this.progressImage_4);
            }
        }
        /// <summary>
        /// Code for executing OnPreviousTourStepButtonClick command
        /// </summary>
        private void OnPreviousTourStepButtonClick()
        {
            // Only steps 2 to 4 can go back, so the counter never drops below 1.
            if (tourStepNum > 1 && tourStepNum <= 4)
            {
                tourStepNum = tourStepNum - 1;
                // Any backward move lands on step 3 or earlier, so the forward arrow shows again.
                ShowRightDirection = true;
                // Example: from step 2 the counter becomes 1, the back arrow is hidden, and
                // progressImage_1 is selected.
                if (tourStepNum == 1)
                {
                    this.ShowLeftDirection = false;
                }
                
                // Raises the same set of notifications as the forward move, so every
                // step-dependent binding refreshes whichever way the tour moves.
                RaisePropertyChanged(() => this.ShowRightDirection);
                RaisePropertyChanged(() => this.ShowLeftDirection);
                RaisePropertyChanged(() => this.TourHeadText_1);
                RaisePropertyChanged(() => this.TourHeadText_2);
                RaisePropertyChanged(() => this.TourBottonText1);
                RaisePropertyChanged(() => this.TourBottonText2);
                RaisePropertyChanged(() => this.DescriptionImage);
                RaisePropertyChanged(() => this.progressImage_1);
                RaisePropertyChanged(() => this.progressImage_2);
                RaisePropertyChanged(() => this.progressImage_3);
                RaisePropertyChanged(() => this.progressImage_4);
            }
        }
        #endregion
        #region Object Properties
        /// <summary>
        /// Backing fields for the arrow flags. They keep the last value set and are not derived
        /// from the counter, so the next and previous handlers must keep them in step with it.
        /// </summary>
        private bool showRightDirection;
        private bool showLeftDirection;

        /// <summary>
        /// get or set Next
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
                // Raises a notification on every assignment, even when the value is unchanged.
                RaisePropertyChanged(() => this.ShowRightDirection);
            }
        }

        /// <summary>
        /// get or set Previous
        /// </summary>
        public bool ShowLeftDirection
        {
            get
            {
                return showLeftDirection;
            }
            set
            {
                showLeftDirection = value; RaisePropertyChanged(() => this.ShowLeftDirection);
            }
        }
        /// <summary>
        /// Each step from 1 to 4 maps to its own resource string. Any other counter value falls to
        /// the default branch and returns the empty string.
        /// </summary>
        public string TourHeadText_1
        {
            get
            {
                string text = "";
                switch (tourStepNum)
                {
                    case 1:
                        text = BusinessTourResources.Step1_HeadText1;
                        break;

                    case 2:
                        text = BusinessTourResources.Step2_HeadText1;
                        break;
                    case 3:
                        text = BusinessTourResources.Step3_HeadText1;
                        break;

                    case 4:
                        text = BusinessTourResources.Step4_HeadText1;
                        break;
                    default:
                        break;
                }
                return text;
            }
        }
        /// <summary>
        /// Uses the same step mapping as TourHeadText_1, over the second heading resources.
        /// </summary>
        public string TourHeadText_2
        {
            get
            {
                string text = "";
                switch (tourStepNum)
                {
                    case 1:
                        text = BusinessTourResources.Step1_HeadText2;
                        break;
                    case 2:
                        text = BusinessTourResources.Step2_HeadText2;
                        break;
                    case 3:
                        text = BusinessTourResources.Step3_HeadText2;
                        break;
                    case 4:
                        text = BusinessTourResources.Step4_HeadText2;
                    break;
                    default:
                    break;
                }
                return text;
            }

        }
        /// <summary>
        /// Uses the same step mapping for the first bottom text resource.
        /// </summary>
        public string TourBottonText1
        {
            get
            {
                string text = "";
                switch (tourStepNum)
                {
                    case 1:
                        text = BusinessTourResources.Step1_BottomText1;
                        break;
                    case 2:
                        text = BusinessTourResources.Step2_BottomText1;
                        break;
                    case 3:
                       text = BusinessTourResources.Step3_BottomText1;
                        break;
                    case 4:
                        text = BusinessTourResources.Step4_BottomText1;
                        break;
                    default:
                        break;
                }
                return text;
            }
        }
        public string TourBottonText2
        {
            get
            {
                string text = "";
                switch (tourStepNum)
                {
                    case 1:
                        text = BusinessTourResources.Step1_BottomText2;
                        break;
                    case 2:
                        text = BusinessTourResources.Step2_BottomText2;
                        break;
                    case 3:
                        text = BusinessTourResources.Step3_BottomText2;
                        break;
                    case 4:
                        text = BusinessTourResources.Step4_BottomText2;
                        break;
                    default:
                        break;
                }
                return text;
            }
        }
        /// <summary>
        /// Uses the same step mapping to pick the description image resource string for the current
        /// step.
        /// </summary>
        public string DescriptionImage
        {
            get
            {
                string text = "";
                switch (tourStepNum)
                {
                    case 1:
                        text = BusinessTourResources.Step1_DescriptionImage;
                        break;
                    case 2:
                        text = BusinessTourResources.Step2_DescriptionImage;
                        break;
                    case 3:
                        text = BusinessTourResources.Step3_DescriptionImage;
                        break;
                    case 4:
                        text = BusinessTourResources.Step4_DescriptionImage;
                        break;
                    default:
                        break;
                }
                return text;
            }
        }
        /// <summary>
        /// Each progress image compares the counter with its own position and returns the selected
        /// resource only on a match. So exactly one image is selected for steps 1..4, and none
        /// otherwise. Example: on step 2, progressImage_2 is selected and images 1, 3 and 4 are
        /// unselected.
        /// </summary>
        public string progressImage_1
        {
            get
            {
                string text = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 1)
                {
                    text = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return text;
            }
        }
        public string progressImage_2
        {
            get
            {
                string text = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 2)
                {
                    text = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return text;
            }
        }
        public string progressImage_3
        {
            get
            {
                string text = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 3)
                {
                    text = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return text;
            }
        }
        public string progressImage_4
        {
            get
            {
                string text = BusinessTourResources.ProgressImage_UnselectedPage;
                if (tourStepNum == 4)
                {
                    text = BusinessTourResources.ProgressImage_SelectedPage;
                }
                return text;
            }
        }
        #endregion

    }
}
