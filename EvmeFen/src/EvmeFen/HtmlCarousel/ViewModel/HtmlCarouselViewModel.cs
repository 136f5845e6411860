/*
 * Backs an HTML carousel page by holding the window title, the HTML file to show and a help topic
 * id, and by exposing error state for the view to bind to. The view calls TryGetContentUri first;
 * it clears any earlier error and gives no file when the WebView2 runtime is missing. Navigation
 * results come back through OnNavigationCompleted. HelpCommand opens the stored help topic, and
 * DoneCommand raises RequestClose so that the view, not the view model, closes the window.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using CyroLix.CheckWebView2Install;
using System.Windows;

namespace EvmeFen.HtmlCarousel.ViewModel
{
    public class HtmlCarouselViewModel : ViewModelBase
    {
        private string errorMessage = string.Empty;
        private readonly string htmlFileName;
        private bool hasError;
        private const string DefaultFileName = "GarmevoCarousel.html";
        private int HelpTopicId;
        public HtmlCarouselViewModel(string windowTitle, string htmlFileName, int helpTopicId)
        {
            // A null, empty or whitespace title falls back to the fixed default title.
            Title = string.IsNullOrWhiteSpace(windowTitle) ? "Garmevo Carousel" : windowTitle;
            this.htmlFileName = htmlFileName;
            HelpTopicId = helpTopicId;
            HelpCommand = new DelegateCommand<Window>(ExecuteHelpCommand);
            DoneCommand = new DelegateCommand<Window>(ExecuteDoneCommand);
        }

        public string Title { get; }

        public string ErrorMessage
        {
            get => errorMessage;
            private set
            {
                // Notification is raised only when the text changes, so setting the same message
                // twice raises nothing.
                if (errorMessage != value)
                {
                    errorMessage = value;
                    RaisePropertyChanged(() => ErrorMessage);
                }
            }
        }

        public bool HasError
        {
            get => hasError;
            private set
            {
                if (hasError != value)
                {
                    hasError = value;
                    RaisePropertyChanged(() => HasError);
                }
            }
        }

        public bool TryGetContentUri(out string uri)
        {
            uri = null;
            // Clearing first means a later attempt does not start with an old error still shown.
            ClearError();

            if (!Helper.IsInstalled(true))
            {
                SetError("WebView2 Runtime is required to display this content.");
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("HtmlCarouselViewModel.TryGetContentUri : WebView2 Runtime is not installed.");
                return false;
            }
            
            // The stored file name is passed back unchanged for the view to navigate to.
            uri = htmlFileName;
            return true;
        }

        public event EventHandler RequestClose;

        public DelegateCommand<Window> HelpCommand { get; }
        public DelegateCommand<Window> DoneCommand { get; }

        /// <summary>
        /// A successful navigation leaves any current error as it is; only a failure sets one.
        /// </summary>
        public void OnNavigationCompleted(bool isSuccess)
        {
            if (!isSuccess)
            {
                SetError("Unable to load content.");
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("HtmlCarouselViewModel.OnNavigationCompleted : Unable to load Carousel content.");
            }
        }

        private void SetError(string message)
        {
            // The message is set before HasError, so anything reacting to HasError already reads
            // the new text.
            ErrorMessage = message;
            HasError = true;
        }

        private void ClearError()
        {
            ErrorMessage = string.Empty;
            HasError = false;
        }

        private void ExecuteHelpCommand(object parameter)
        {
            // The null-conditional skips opening help if no app manager is resolved.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.OpenHelp(HelpTopicId);
        }

        private void ExecuteDoneCommand(object parameter)
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
