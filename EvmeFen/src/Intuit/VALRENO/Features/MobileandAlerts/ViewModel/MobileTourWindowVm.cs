/*
 * Drives a four-step tour window from one static step counter that runs from 1 to 4. The text,
 * description image and progress-dot getters compute their values from that counter on every read,
 * while three stored flags control the left arrow, the right arrow and the app panel. The Next,
 * Previous and four jump commands change the counter and the flags together, then call DoLayout so
 * bindings read the new step's content again. Because the counter is static, building a new
 * instance moves any open tour back to step 1, but that tour's bindings are not told until its own
 * DoLayout runs.
 */
using EvmeFen.MobileandAlerts.Models;
using EvmeFen.MobileandAlerts.Resources.Strings;
using EvmeFen.MobileandAlerts.Views;
using EvmeFen.MobileandAlerts.Views.DashBoard;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Windows;

namespace EvmeFen.MobileandAlerts.ViewModel
{
    /// <summary>
    /// This class come into action for the Mobile Tour Window only.
    /// </summary>
    internal class MobileTourWindowVm: ViewModelBase
    {
        #region class variables

        /// <summary>
        /// Static, so the current step is shared by all tour instances; each constructor and
        /// ResetMobileTourStep put it back to 1.
        /// </summary>
        private static int tourStepNum = 1;
        /// <summary>
        /// These arrow flags are stored, not computed, so every method that changes tourStepNum
        /// must set them too. The right arrow is hidden only on step 4, and the left arrow only on
        /// step 1.
        /// </summary>
        private bool showRightDirection = true;
        private bool showLeftDirection = false;
        /// <summary>
        /// True only while the tour is on step 4. Forward moves and jumps set it on arriving at
        /// step 4, and every other move clears it.
        /// </summary>
        private bool showMobileApp = false;

        /// <summary>
        /// The window this view model was built for, set once by the constructor.
        /// </summary>
        private MobileTourWindow mobTourWindow;

        #endregion

        #region Constructor
        
        /// <summary>
        /// Starts at step 1 with only the forward arrow visible and the app panel hidden.
        /// </summary>
        public MobileTourWindowVm(MobileTourWindow mobileTourWnd)
        {
            this.mobTourWindow = mobileTourWnd;
            //Reset to step no.1 always
            tourStepNum = 1;
            this.ShowRightDirection = true;
            this.ShowLeftDirection = false;
            this.ShowMobileApp = false;
            // Commands are created after the flags are set. InitializeViewModel then raises the
            // step-1 notifications, so bindings made before the commands existed read the right
            // values.
            this.InitializeViewModel();
        }

        /// <summary>
        /// Resets only the counter. It changes no arrow flag and raises no notification, so the
        /// window keeps showing the old step until a step command or DoLayout runs.
        /// </summary>
        public void ResetMobileTourStep()
        {
            tourStepNum = 1;
        }

        #endregion

        #region TourButton Commands

        /// <summary>
        /// The command parameter must be a non-null Window. OnCancelCommand calls Close on it
        /// directly.
        /// </summary>
        public DelegateCommand<Window> CancelCommand { get; set; }
        /// <summary>
        /// Next and Previous stay bound at all times. Their handlers ignore a press that would pass
        /// step 4 or go below step 1.
        /// </summary>
        public DelegateCommand NextTourStepCommand { get; set; }
        public DelegateCommand PreviousTourStepCommand { get; set; }

        //Left panel radio button commands
        public DelegateCommand ProgressTourBtn1Command { get; set; }
        /// <summary>
        /// Each jump command moves straight to its own step, whatever the current step is.
        /// </summary>
        public DelegateCommand ProgressTourBtn2Command { get; set; }
        public DelegateCommand ProgressTourBtn3Command { get; set; }
        public DelegateCommand ProgressTourBtn4Command { get; set; }
        /// <summary>
        /// No command is created for this property in InitializeViewModel, so it stays null.
        /// </summary>
        public DelegateCommand ProgressTourBtn5Command { get; set; }

        /// <summary>
        /// Opens the tour's app video with no check on the current step.
        /// </summary>
        public DelegateCommand LaunchAppVideoCommand { get; set; }

        #endregion

        /// <summary>
        /// Initialize viewmodel
        /// </summary>
        private void InitializeViewModel()
        {
            // Cancel is the only generic command, because it needs the window as its parameter.
            // The others take no argument.
            this.CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            this.NextTourStepCommand = new DelegateCommand(OnNextTourStepButtonClick);
            this.PreviousTourStepCommand = new DelegateCommand(OnPreviousTourStepButtonClick);
            this.ProgressTourBtn1Command = new DelegateCommand(OnProgressTourBtn1Click);
            this.ProgressTourBtn2Command = new DelegateCommand(OnProgressTourBtn2Click);
            this.ProgressTourBtn3Command = new DelegateCommand(OnProgressTourBtn3Click);
            this.ProgressTourBtn4Command = new DelegateCommand(OnProgressTourBtn4Click);

            this.LaunchAppVideoCommand = new DelegateCommand(OnLaunchAppVideoBtnClick);

            // Tells bindings to read the step-1 arrow state and image.
            this.RaisePropertyChanged(() => this.ShowRightDirection);
            this.RaisePropertyChanged(() => this.ShowLeftDirection);
            this.RaisePropertyChanged(() => this.DescriptionImage);
        }

        #region Tour Commands execute

        /// <summary>
        /// Closing of Mobile tour popup window
        /// </summary>
        /// <param name="parentWindow">Window as parameter</param>
        private void OnCancelCommand(Window parentWindow)
        {
            // Closes whichever window the binding passed in, not the stored mobTourWindow.
            parentWindow.Close();
        }

        /// <summary>
        /// Moves one step forward and always reports true.
        /// </summary>
        public bool RunStoryboard()
        {
            // True is returned even when nothing moves. At step 4 the call leaves the step at 4
            // and still reports true.
            this.OnNextTourStepButtonClick();
            return true;
        }

        /// <summary>
        /// Every step-dependent property is raised together, because the getters derive their
        /// values from tourStepNum rather than storing them.
        /// </summary>
        private void DoLayout()
        {
            // ShowMobileApp is not raised here because its own setter already raised it. The arrow
            // flags are raised again so bindings also see flags that the setters left unchanged.
            this.RaisePropertyChanged(() => this.ShowRightDirection);
            this.RaisePropertyChanged(() => this.ShowLeftDirection);
            this.RaisePropertyChanged(() => this.TourHeadText);
            this.RaisePropertyChanged(() => this.TourBottonText1);
            this.RaisePropertyChanged(() => this.TourBottonText2);
            this.RaisePropertyChanged(() => this.DescriptionImage);
            // There is one progress image per step, and exactly one of them is selected while the
            // step is between 1 and 4.
            this.RaisePropertyChanged(() => this.progressImage_1);
            this.RaisePropertyChanged(() => this.progressImage_2);
            this.RaisePropertyChanged(() => this.progressImage_3);
            this.RaisePropertyChanged(() => this.progressImage_4);
        }

        /// <summary>
        /// Valid steps are 1 to 4. Forward stops at 4: from step 3 it goes to 4, hides the right
        /// arrow and shows the app panel; at 4 nothing happens.
        /// </summary>
        private void OnNextTourStepButtonClick()
        {
            // The range check also rejects a counter outside 1 to 4, such as 0, so such a value is
            // never moved or shown as a new step.
            if ((tourStepNum >= 1) && (tourStepNum < 4))
            {
                // For example, at step 2 a press moves to 3 and shows the left arrow, while the
                // right arrow stays. At step 3 a press moves to 4 and also hides the right arrow.
                tourStepNum++;
                // After any forward move the step is at least 2, so the left arrow is always valid
                // to show.
                this.ShowLeftDirection = true;

                if (tourStepNum == 4)
                {
                    this.ShowRightDirection = false;
                    this.ShowMobileApp = true;
                }
                // DoLayout runs only when the step actually changed.
                this.DoLayout();
            }
        }

        /// <summary>
        /// Back stops at 1: from step 2 it goes to 1 and hides the left arrow. Any backward move
        /// hides the app panel, which only step 4 shows.
        /// </summary>
        private void OnPreviousTourStepButtonClick()
        {
            // For example, at step 4 a press moves to 3, shows the right arrow again and hides the
            // app panel. At step 2 a press moves to 1 and also hides the left arrow.
            if ((tourStepNum > 1) && (tourStepNum <= 4))
            {
                tourStepNum--;
                // Any backward move leaves the step at 3 or lower, so forward is always possible
                // again.
                this.ShowRightDirection = true;
                this.ShowMobileApp = false;

                if (tourStepNum == 1)
                {
                    this.ShowLeftDirection = false;
                }

                this.DoLayout();
            }
        }

        /// <summary>
        /// The setter raises its notification even when the new value equals the old one.
        /// </summary>
        public bool ShowMobileApp
        {
            get
            {
                return showMobileApp;
            }
            set
            {
                showMobileApp = value;
                this.RaisePropertyChanged(() => this.ShowMobileApp);
            }
        }

        public bool ShowRightDirection
        {
            get
            {
                return showRightDirection;
            }
            set
            {
                showRightDirection = value;
                this.RaisePropertyChanged(() => this.ShowRightDirection);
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
                this.RaisePropertyChanged(() => this.ShowLeftDirection);
            }
        }

        /// <summary>
        /// A step outside 1 to 4 returns an empty string, as the other step getters do.
        /// </summary>
        public string TourHeadText
        {
            get
            {
                // The empty default covers a step outside 1 to 4, since the default case leaves it
                // unchanged.
                string tourHeadText = "";

                // The step picks which resource string is shown. Case 2, for example, returns
                // Step2_HeadText1.
                switch (tourStepNum)
                {
                    case 1:
                        tourHeadText = MobileTourResources.Step1_HeadText1;
                        break;

                    case 2:
                        tourHeadText = MobileTourResources.Step2_HeadText1;
                        break;

                    case 3:
                        tourHeadText = MobileTourResources.Step3_HeadText1;
                        break;

                    case 4:
                        tourHeadText = MobileTourResources.Step4_HeadText1;
                        break;

                    default:
                        break;
                }

                return tourHeadText;
            }
        }

        public string TourBottonText1
        {
            get
            {
                // This local variable has the same name as the property. Inside the getter the
                // name refers to the local, so the getter does not call itself.
                string TourBottonText1 = "";

                switch (tourStepNum)
                {
                    case 1:
                        TourBottonText1 = MobileTourResources.Step1_BottomText1;
                        break;

                    case 2:
                        TourBottonText1 = MobileTourResources.Step2_BottomText1;
                        break;

                    case 3:
                        TourBottonText1 = MobileTourResources.Step3_BottomText1;
                        break;

                    case 4:
                        TourBottonText1 = MobileTourResources.Step4_BottomText1;
                        break;

                    default:
                        break;
                }

                return TourBottonText1;
            }
        }

        public string TourBottonText2
        {
            get
            {
                string TourBottonText2 = "";

                switch (tourStepNum)
                {
                    case 1:
                        TourBottonText2 = MobileTourResources.Step1_BottomText2;
                        break;

                    case 2:
                        TourBottonText2 = MobileTourResources.Step2_BottomText2;
                        break;

                    case 3:
                        TourBottonText2 = MobileTourResources.Step3_BottomText2;
                        break;

                    case 4:
                        TourBottonText2 = MobileTourResources.Step4_BottomText2;
                        break;

                    default:
                        break;
                }

                return TourBottonText2;
            }
        }

        /// <summary>
        /// Returns the resource string for the current step, which the view uses as the image
        /// source. An empty string means no step matched.
        /// </summary>
        public string DescriptionImage
        {
            get
            {
                string imageSource = "";

                switch (tourStepNum)
                {
                    case 1:
                        imageSource = MobileTourResources.Step1_DescriptionImage;
                        break;

                    case 2:
                        imageSource = MobileTourResources.Step2_DescriptionImage;
                        break;

                    case 3:
                        imageSource = MobileTourResources.Step3_DescriptionImage;
                        break;

                    case 4:
                        imageSource = MobileTourResources.Step4_DescriptionImage;
                        break;

                    default:
                        break;
                }

                return imageSource;
            }
        }

        //set unselected radio-button by default
        public string progressImage_1
        {
            get
            {
                // Starts from the unselected image and switches to the selected one only on step
                // 1. The other three getters follow the same pattern for steps 2, 3 and 4.
                string imageSource = MobileTourResources.ProgressImage_UnselectedPage;

                if (tourStepNum == 1)
                {
                    imageSource = MobileTourResources.ProgressImage_SelectedPage;
                }

                return imageSource;
            }
        }
        public string progressImage_2
        {
            get
            {
                string imageSource = MobileTourResources.ProgressImage_UnselectedPage;

                if (tourStepNum == 2)
                {
                    imageSource = MobileTourResources.ProgressImage_SelectedPage;
                }

                return imageSource;
            }
        }
        public string progressImage_3
        {
            get
            {
                string imageSource = MobileTourResources.ProgressImage_UnselectedPage;

                if (tourStepNum == 3)
                {
                    imageSource = MobileTourResources.ProgressImage_SelectedPage;
                }

                return imageSource;
            }
        }
        public string progressImage_4
        {
            get
            {
                string imageSource = MobileTourResources.ProgressImage_UnselectedPage;

                if (tourStepNum == 4)
                {
                    imageSource = MobileTourResources.ProgressImage_SelectedPage;
                }

                return imageSource;
            }
        }

        /// <summary>
        /// The jump commands set the step and arrow state directly, matching what Next and Previous
        /// would produce: no left arrow on step 1, no right arrow and the app panel only on step 4.
        /// </summary>
        private void OnProgressTourBtn1Click()
        {
            tourStepNum = 1;
            this.ShowLeftDirection = false;
            this.ShowRightDirection = true;
            this.ShowMobileApp = false;

            this.DoLayout();
        }

        private void OnProgressTourBtn2Click()
        {
            tourStepNum = 2;
            this.ShowLeftDirection = true;
            this.ShowRightDirection = true;
            this.ShowMobileApp = false;

            this.DoLayout();
        }

        private void OnProgressTourBtn3Click()
        {
            tourStepNum = 3;
            this.ShowLeftDirection = true;
            this.ShowRightDirection = true;
            this.ShowMobileApp = false;
            
            this.DoLayout();
        }

        private void OnProgressTourBtn4Click()
        {
            // This leaves the same state that a Next press from step 3 produces: left arrow shown,
            // right arrow hidden and the app panel visible.
            tourStepNum = 4;
            this.ShowLeftDirection = true;
            this.ShowRightDirection = false;
            this.ShowMobileApp = true;

            this.DoLayout();
        }

        /// <summary>
        /// Opens the app video in the default browser, as the setup dashboard link does.
        /// </summary>
        private void OnLaunchAppVideoBtnClick()
        {
            // The setup dashboard's video link uses the same fixed address.
            string myUrl = "https://www.youtube.com/embed/9-H0DeE7v58";
            Uri fullUrl = new Uri(myUrl);

            // The address string goes straight to Process.Start, which opens it with the handler
            // registered on the system.
            System.Diagnostics.Process.Start(myUrl);
        }

        #endregion
    }
}
