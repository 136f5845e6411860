/*
 * Carries error text and an error flag for a display-text field and for a link field. The setters
 * only store values and raise no change notifications, so a change here does not by itself notify
 * a bound view.
 */
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;

namespace EvmeFen.WebLinks.Helper
{
    class WebLinksValidator : ViewModelBase
    {
        private string _displayTexterrorMessage;
        private bool _errorExists_DisplayText;
        public string DisplayTexterrorMessage { get { return _displayTexterrorMessage; } set { _displayTexterrorMessage = value; } }

        private string _LinkErrorMessage;
        private bool _errorExists_Link;
        public string LinkErrorMessage { get { return _LinkErrorMessage; } set { _LinkErrorMessage = value; } }
        public bool ErrorExists_Link { get { return _errorExists_Link; } set { _errorExists_Link = value; } }
        public bool ErrorExists_DisplayText { get { return _errorExists_DisplayText; } set { _errorExists_DisplayText = value; } }
    }
}
