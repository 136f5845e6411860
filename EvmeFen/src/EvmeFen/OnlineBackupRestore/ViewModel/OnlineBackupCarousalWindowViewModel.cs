/*
 * Drives a four-page carousel window in which PageStepNum is the single source of truth. Setting
 * PageStepNum refreshes the IsPage flags at once. The computed properties (description image,
 * next-button text and visibility, progress-dot images) are only re-read when ChangeView and
 * DoLayout raise their notifications. Each navigation handler therefore changes the page, sets the
 * two arrow flags to match, then calls ChangeView and DoLayout in that order. Closing always acts
 * on the window passed to the constructor.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.OnlineBackupRestore.View;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.OnlineBackupRestore.ViewModel
{
    /// <summary>
    /// The view model is bound to one carousel window instance, which it keeps so the cancel and
    /// close paths can shut it.
    /// </summary>
    class OnlineBackupCarousalWindowViewModel : ViewModelBase
    {
        public DelegateCommand<Window> CancelCommand { get; set; }
        public DelegateCommand NextStepCommand { get; set; }
        public DelegateCommand<Window> NextBtnCommand { get; set; }
        public DelegateCommand PreviousStepCommand { get; set; }
        public DelegateCommand ProgressBtn1Command { get; set; }
        public DelegateCommand ProgressBtn2Command { get; set; }
        public DelegateCommand ProgressBtn3Command { get; set; }
        public DelegateCommand ProgressBtn4Command { get; set; }
        public DelegateCommand LearnMore { get; set; }

        /// <summary>
        /// Fixed at 4 in the constructor; the last-page checks for the arrows, next button, close
        /// behaviour and next-button text all compare against it.
        /// </summary>
        private int totalPageSteps;
        private int _pageStepNum;
        private bool showRightDirection;
        private bool showLeftDirection;        
        private string nextBtnText;
        /// <summary>
        /// Held so OnCancelCommand can close the window without relying on the command parameter.
        /// </summary>
        OnlineBackupCarousalWindow obrCarousalWindow;
        public OnlineBackupCarousalWindowViewModel(OnlineBackupCarousalWindow Wnd)
        {
            this.obrCarousalWindow = Wnd;
            // Goes through the setter, so IsPage1 is already true before the commands exist.
            this.PageStepNum = 1;
            this.totalPageSteps = 4;
            this.ShowRightDirection = true;
            this.ShowLeftDirection = false;
            // Must run after the arrow flags are set, because it raises their change notifications
            // for the initial binding.
            InitializeViewModel();
        }

        public int PageStepNum
        {
            get
            {
                return _pageStepNum;
            }
            set
            {
                // The setter does not clamp, so a value outside 1–4 is stored as given.
                _pageStepNum = value;
                // IsPage1–IsPage4 are plain auto-properties, so this call is what notifies the
                // view of their new values.
                UpdatePageVisibility();
            }
        }

        private void UpdatePageVisibility()
        {
            // A page number outside 1–4 matches no case, so the flags keep their old values but
            // are still re-announced below.
            switch (_pageStepNum)
            {
                case 1:
                    IsPage1 = true;
                    IsPage2 = false;
                    IsPage3 = false;
                    IsPage4 = false;
                    break;
                case 2:
                    IsPage1 = false;
                    IsPage2 = true;
                    IsPage3 = false;
                    IsPage4 = false;
                    break;
                case 3:
                    IsPage1 = false;
                    IsPage2 = false;
                    IsPage3 = true;
                    IsPage4 = false;
                    break;
                case 4:
                    IsPage1 = false;
                    IsPage2 = false;
                    IsPage3 = false;
                    IsPage4 = true;
                    break;
            }
            RaisePropertyChanged(() => IsPage1);
            RaisePropertyChanged(() => IsPage2);
            RaisePropertyChanged(() => IsPage3);
            RaisePropertyChanged(() => IsPage4);
        }

        private void ChangeView()
        {
            // Only the description image depends on this check; with totalPageSteps at 4, pages
            // 1–4 raise it.
            if (PageStepNum <= totalPageSteps)
            {
                RaisePropertyChanged(() => DescriptionImage);
            }
        }

        /// <summary>
        /// Reset the viewModel prop value to restart Mtour            
        /// </summary>
        public void ResetMobileTourStep()
        {
            // The setter refreshes only the IsPage flags; it does not call DoLayout, so arrows and
            // progress dots are not re-announced here.
            PageStepNum = 1;
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        private void InitializeViewModel()
        {
            this.CancelCommand = new DelegateCommand<Window>((parentWindow) => OnCancelCommand(parentWindow));
            this.NextStepCommand=new DelegateCommand(()=> OnNextStepButtonClick());
            this.NextBtnCommand = new DelegateCommand<Window>((parentWindow) => OnNextBtnCommand(parentWindow));
            this.PreviousStepCommand = new DelegateCommand(() => OnPreviousStepButtonClick());
            this.ProgressBtn1Command = new DelegateCommand(() => OnProgressBtn1Click());
            this.ProgressBtn2Command = new DelegateCommand(() => OnProgressBtn2Click());
            this.ProgressBtn3Command = new DelegateCommand(() => OnProgressBtn3Click());
            this.ProgressBtn4Command = new DelegateCommand(() => OnProgressBtn4Click());
            this.LearnMore = new DelegateCommand(() => OnLearnMore());
            RaisePropertyChanged(() => ShowRightDirection);
            RaisePropertyChanged(() => ShowLeftDirection);
            ChangeView();
        }

        private void OnLearnMore()
        {
            // Resolves the app manager from the container by its string key and then opens the
            // help topic for this feature.
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            appManager.OpenHelp(Help.IDH_FILES_PRINTING_TASK_OnlineBackupRestoreFile);
        }

        private void OnCancelCommand(Window parentWindow)
        {
            // Closes the stored window; the parentWindow argument is not used.
            obrCarousalWindow.Close();
        }

        public bool RunStoryboard()
        {
            // Advances exactly one page using the same guard as the next arrow, and reports true
            // regardless of whether a step happened.
            OnNextStepButtonClick();
            return true;
        }

        /// <summary>
        /// Re-announces every property whose getter derives from PageStepNum or the arrow flags, so
        /// bound controls re-read them after a page change.
        /// </summary>
        private void DoLayout()
        {
            RaisePropertyChanged(() => ShowRightDirection);
            RaisePropertyChanged(() => ShowLeftDirection);
            RaisePropertyChanged(() => NextBtnText);
            RaisePropertyChanged(() => ShowNextBtn);
            RaisePropertyChanged(() => progressImage_1);
            RaisePropertyChanged(() => progressImage_2);
            RaisePropertyChanged(() => progressImage_3);
            RaisePropertyChanged(() => progressImage_4);

        }

        private void OnNextStepButtonClick()
        {
            // Steps forward only from pages 1–3. For example, from page 3 the page becomes 4, the
            // left arrow shows and the right arrow hides. On page 4 nothing happens.
            if (PageStepNum >= 1 && PageStepNum < totalPageSteps)
            {
                PageStepNum++;
                ShowLeftDirection = true;

                if (PageStepNum == totalPageSteps)
                    ShowRightDirection = false;

                // ChangeView runs before DoLayout, but both only raise notifications, so the view
                // reads the final state either way.
                ChangeView();
                DoLayout();
            }
        }

        /// <summary>
        /// The same button both advances and finishes. On page 4 it closes the window; on pages 1–3
        /// it steps forward one page.
        /// </summary>
        private void OnNextBtnCommand(Window parentWindow)
        {
            //Check if it is last page then close the window
            if (PageStepNum == totalPageSteps)
                OnCancelCommand(parentWindow);
            else
                OnNextStepButtonClick();

        }

        //Next button availability based on the page number
        public bool ShowNextBtn
        {
            get
            {
                // False only on the last page (4), where the close path replaces stepping forward.
                if(PageStepNum == totalPageSteps)
                    return false;
                else
                    return true;
            }
        }

        public bool IsPage1 { get; set; }
        public bool IsPage2 { get; set; }
        public bool IsPage3 { get; set; }
        public bool IsPage4 { get; set; }

        private void OnPreviousStepButtonClick()
        {
            // Steps back only from pages 2–4. For example, from page 2 the page becomes 1, the
            // right arrow shows and the left arrow hides.
            if (PageStepNum > 1 && PageStepNum <= totalPageSteps)
            {
                PageStepNum--;
                // Any backward step leaves at least one page ahead, so the right arrow always
                // becomes visible.
                ShowRightDirection = true;

                if (PageStepNum == 1)
                {
                    ShowLeftDirection = false;
                }

                ChangeView();
                DoLayout();
            }
        }

        public bool ShowRightDirection
        {
            get { return showRightDirection; }
            set
            {
                showRightDirection = value;
                RaisePropertyChanged(() => ShowRightDirection);
            }
        }

        public bool ShowLeftDirection
        {
            get { return showLeftDirection; }
            set
            {
                showLeftDirection = value;
                RaisePropertyChanged(() => ShowLeftDirection);
            }
        }

        //changing next buttton content based on page number
        public string NextBtnText
        {
            get
            {
                // Recomputed on every read, so the text changes only when DoLayout re-announces
                // it: "CLOSE" on page 4 and "NEXT" otherwise.
                if (PageStepNum == totalPageSteps)
                    nextBtnText = "CLOSE";
                else
                    nextBtnText = "NEXT";

                return nextBtnText;
            }
        }

        //changing progress bar image based on page number
        public string progressImage_1
        {
            get
            {
                // Each progress getter starts from the unselected dot and switches to the selected
                // one only when its own page number matches, so exactly one of the four dots is
                // selected for pages 1–4.
                string progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_Unselected_circle.png";

                if (PageStepNum == 1)
                    progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_selected_circle.png";

                return progressImage;
            }
        }

        public string progressImage_2
        {
            get
            {
                string progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_Unselected_circle.png";

                if (PageStepNum == 2)
                    progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_selected_circle.png";

                return progressImage;
            }
        }

        public string progressImage_3
        {
            get
            {
                string progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_Unselected_circle.png";

                if (PageStepNum == 3)
                    progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_selected_circle.png";

                return progressImage;
            }
        }

        public string progressImage_4
        {
            get
            {
                string progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_Unselected_circle.png";

                if (PageStepNum == 4)
                    progressImage = "/GarmevoBillPresentment;component/Resource/Image/Carosel_selected_circle.png";

                return progressImage;
            }
        }

        //Event handlers
        private void OnProgressBtn1Click()
        {
            // The jump handlers set both arrows directly to match the target page, giving the same
            // state that stepping there with next or previous would give.
            this.PageStepNum = 1;
            this.ShowLeftDirection = false;
            this.ShowRightDirection = true;
            ChangeView();
            DoLayout();
        }
        private void OnProgressBtn2Click()
        {
            this.PageStepNum = 2;
            this.ShowLeftDirection = true;
            this.ShowRightDirection = true;
            ChangeView();
            DoLayout();
        }
        private void OnProgressBtn3Click()
        {
            this.PageStepNum = 3;
            this.ShowLeftDirection = true;
            this.ShowRightDirection = true;
            ChangeView();
            DoLayout();
        }
        private void OnProgressBtn4Click()
        {
            // Page 4 is the last page, so only the left arrow stays visible.
            this.PageStepNum = 4;
            this.ShowLeftDirection = true;
            this.ShowRightDirection = false;
            ChangeView();
            DoLayout();
        }

        //changing description image based on page number
        public string DescriptionImage
        {
            get
            {
                var descImage = "";
                // Maps each page number to its description image. Pages outside 1–4 return the
                // empty default.
                switch (PageStepNum)
                {
                    case 1:
                        descImage = "../../Common/Resources/Images/OBPage1.png";
                        break;
                    case 2:
                        descImage = "../../Common/Resources/Images/OBPage4.png";
                        break;
                    case 3:
                        descImage = "../../Common/Resources/Images/OBPage3.png";
                        break;
                    case 4:
                        descImage = "../../Common/Resources/Images/OBPage2.png";
                        break;
                }
                return descImage;
            }
        }
    }
}
