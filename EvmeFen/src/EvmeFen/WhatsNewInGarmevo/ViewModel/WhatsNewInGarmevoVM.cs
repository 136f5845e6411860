using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using System;
using System.Collections.Generic;
using EvmeFen.WhatsNewInQuicken;

namespace EvmeFen.WhatsNewInGarmevo.ViewModel
{
    /// <summary>
    /// WhatsNewInQuieknVM
    /// </summary>
    internal class WhatsNewInGarmevoVM : Garmevo.Interface.App.ViewModelBase
    {
        #region constructor

        /// <summary>
        /// WhatsNewInQuieknVM
        /// </summary>
        public WhatsNewInGarmevoVM()
        {
            // Each command wraps a private handler; the view binds to these properties, so
            // renaming them breaks the bindings without a compile error.
            OpenReleaseNotesCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(OnOpenReleaseNotesCommand);

            // Commands for navigation buttons
            NextButtonClickCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(OnNextButtonClickCommand);
            PreviousButtonClickCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(OnPreviousButtonClickCommand);
            CloseButtonClickCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(OnCloseButtonClickCommand);

            // Replaced a few lines below by UtilityWhatsNew.PageLocations, so this empty list is
            // only seen if that source returns null.
            NewContentPaths = new List<string>();

            // Defaults for a single page: only Close is shown. The block below switches to
            // navigation when there are two or more pages.
            showCloseButton = true;
            showNavigationButton = false;
            CurrentIndex = 0;

            MaxContentToShow = UtilityWhatsNew.NumberOfPages;
            NewContentPaths = UtilityWhatsNew.PageLocations;

            // With zero or one page the navigation buttons stay hidden. With two or more the
            // carousel starts on index 0, so Previous starts disabled and Next enabled.
            if (MaxContentToShow > 1)
            {
                showCloseButton = false;
                showNavigationButton = true;
                PreviousButtonEnabled = false;
                NextButtonEnabled = true;
            }
        }
        #endregion


        #region ICommand Implementation

        /// <summary>
        /// Opens the release notes within garmevo.
        /// </summary>
        public Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand OpenReleaseNotesCommand
        {
            get;
            set;
        }
        #endregion

        #region ICommand on Navigation

        public Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand NextButtonClickCommand { get; set; }

        public Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand PreviousButtonClickCommand { get; set; }

        public Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand CloseButtonClickCommand { get; set; }

        #endregion

        #region ICommand Handler

        /// <summary>
        /// Opens the release notes on clicking the release notes.
        /// </summary>
        private void OnOpenReleaseNotesCommand()
        {
            // The app manager is looked up by a string key, so a mismatched key returns nothing
            // and the click is silently ignored.
            var source = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            if (source != null)
            {
                source.OpenReleaseNotes();
            }
        }
        /// <summary>
        /// Raising click event to the view for Carousel function.
        /// </summary>
        private void OnNextButtonClickCommand()
        {
            // The index is not clamped here. It stays within range only because Next is disabled
            // on the last page (MaxContentToShow - 1), e.g. index 2 of 3 pages.
            CurrentIndex = CurrentIndex + 1;

            if (CurrentIndex == MaxContentToShow - 1)
            {
                NextButtonEnabled = false;
            }
            PreviousButtonEnabled = true;
            // The view listens for this event and moves the carousel to CurrentIndex, so the index
            // has to be updated before the event is raised.
            LoadPagesAndCarousel?.Invoke(this, new EventArgs());     
        }

        /// <summary>
        /// Raising click event to the view for Carousel function.
        /// </summary>
        private void OnPreviousButtonClickCommand()
        {
            // Previous is disabled at index 0, so the index never goes below zero through this
            // command.
            CurrentIndex = CurrentIndex - 1;

            if (CurrentIndex == 0)
            {
                PreviousButtonEnabled = false;
            }

            NextButtonEnabled = true;
            LoadPagesAndCarousel?.Invoke(this, new EventArgs());
        }

        private void OnCloseButtonClickCommand()
        {
            var source = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            if (source != null)
            {
                source.CloseWhatsNewWindow();
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Raised when Carousel shows back or next buttons individually.
        /// </summary>
        // Carousel event propety for view model to notify view about state change
        public event EventHandler LoadPagesAndCarousel;

        // List holding all offline whatsnew image paths
        public List<string> NewContentPaths { get; set; }

        // Maximum number of images to show whatsnew pages
        public int MaxContentToShow { get; set; }

        // Index of the current page of Carousel
        public int CurrentIndex { get; set; }

        //Close Button is shown when max whatsnew pages to show is only 1.
        public bool ShowCloseButton
        {
            get
            {
                return showCloseButton;
            }
            set
            {
                showCloseButton = value;
                RaisePropertyChanged(() => ShowCloseButton);
            }
        }

        // Next button and previous button is shown only when the maximum whatsnew pages to show is greater than one.

        public bool ShowNavigationButton
        {
            get
            {
                return showNavigationButton;
            }
            set
            {
                showNavigationButton = value;
                RaisePropertyChanged(() => ShowNavigationButton);
            }
        }

        // Next button and previous button is enabled based on index of the page currently viewed
        public bool NextButtonEnabled
        {
            get
            {
                return nextButtonEnabled;
            }
            set
            {
                nextButtonEnabled = value;
                RaisePropertyChanged(() => NextButtonEnabled);
            }
        }

        // Next button and previous button is enabled based on index of the page currently viewed
        public bool PreviousButtonEnabled
        {
            get
            {
                return previousButtonEnabled;
            }
            set
            {
                previousButtonEnabled = value;
                RaisePropertyChanged(() => PreviousButtonEnabled);
            }
        }

        /// View state is synced when animated gif is displayed using Carousel buttons
        public void SetStateChanged(int PageIndex)
        {
            if (PageIndex != CurrentIndex)
            {
                PreviousButtonEnabled = true;
                NextButtonEnabled = true;

                // When there is exactly one page, index 0 is both first and last. The later check
                // for index 0 wins, leaving Next enabled, but the buttons are hidden in that case.
                if (PageIndex == MaxContentToShow - 1)
                {
                    NextButtonEnabled = false;
                    PreviousButtonEnabled = true;
                }
                if (PageIndex == 0)
                {
                    PreviousButtonEnabled = false;
                    NextButtonEnabled = true;
                }
                CurrentIndex = PageIndex;
            }
        }
        #endregion
        #region Private data
        /// <summary>
        /// Backing fields for the bound properties. The constructor sets some of them directly, so
        /// no change notification is raised for those initial values.
        /// </summary>
        bool showCloseButton;
        bool showNavigationButton;
        bool nextButtonEnabled;
        bool previousButtonEnabled;
        #endregion
    }
}
