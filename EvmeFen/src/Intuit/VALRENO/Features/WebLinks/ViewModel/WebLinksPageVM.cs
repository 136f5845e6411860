/*
 * Lets the user pick and configure up to six web links on a working list, then writes the list
 * back on OK. The constructor fills WebLinksDetail from Clone results of
 * PaypalHelper.Instance.WebLinksInfoObj.WebLinks. The add, setup and selection commands edit that
 * list, and each edit reruns OnWebLinksSelected to refresh the selected-count text and the OK
 * label. OnNavigateOkCommand is the only place in this class that stores the list on the shared
 * object.
 */
using Intuit.Dalvevik.Quicken.Interface;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Model;
using EvmeFen.WebLinks.Resource;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class WebLinksPageVM : ViewModelBase
    {
        private WebLinksData selectedWebLink;
        private Window _parentWindow;
        private string _selectedWebLinksText;
        private bool _isWebLinksSelected;
        private string _okText;
        /// <summary>
        /// Parent window position, set from outside; setup dialogs are placed relative to it.
        /// </summary>
        public double left;
        public double top;
        public WebLinksPageVM(Window parentWindow)
        {
            AddNewLink = new DelegateCommand(OnAddNewLink);
            SetupLink = new DelegateCommand(OnSetupLink);
            NavigateOkCommand = new DelegateCommand(OnNavigateOkCommand);
            WebLinksDetail = new ObservableCollection<WebLinksData>();
            _parentWindow = parentWindow;
            WebLinksSelected = new DelegateCommand(OnWebLinksSelected);
            PopulateWebLinks();
        }

        public ObservableCollection<WebLinksData> WebLinksDetail { get; set; }

        public DelegateCommand AddNewLink { set; get; }

        public DelegateCommand SetupLink { set; get; }

        public DelegateCommand NavigateOkCommand { set; get; }

        public DelegateCommand WebLinksSelected { set; get; }

        /// <summary>
        /// Bound to the current row; OnSetupLink expects it to be set when that command runs.
        /// </summary>
        public WebLinksData SelectedWebLink
        {
            get
            {
                return selectedWebLink;
            }
            set
            {
                selectedWebLink = value;
            }
        }
        public string SelecteWebLinksText
        {
            get
            {
                return _selectedWebLinksText;
            }
            set
            {
                _selectedWebLinksText = value;
                RaisePropertyChanged(() => SelecteWebLinksText);
            }
        }

        public bool IsWebLinksSelected {
            get {
                return _isWebLinksSelected;
            }
            set {
                _isWebLinksSelected = value;
                RaisePropertyChanged(() => IsWebLinksSelected);
            }
        }
        /// <summary>
        /// Computed from IsWebLinksSelected: the Include text when at least one link is selected,
        /// otherwise the Ok text. It has no setter, so OnWebLinksSelected raises its change
        /// notification by hand.
        /// </summary>
        public string OkText
        {
            get
            {
                if (IsWebLinksSelected)
                {
                    _okText = PaypalResource.Include;
                }
                else
                {
                    _okText = PaypalResource.Ok;
                }
                return _okText;
            }
        }
        private void PopulateWebLinks()
        {
            // Rows are the results of Clone on each shared item. The summary is computed once
            // here, so the OK label matches the initial selection.
            foreach (WebLinksData linksData in
            PaypalHelper.Instance.WebLinksInfoObj.WebLinks.Select(x => x.Clone()).ToArray())
            {
                WebLinksDetail.Add(linksData);
            }
            RaisePropertyChanged(() => WebLinksDetail);
            OnWebLinksSelected();
        }

        void OnAddNewLink()
        {
            // Caps the list at six entries in total, existing ones included. With six rows, a
            // seventh add shows a message and adds nothing.
            if (WebLinksDetail.Count >= 6)
            {
                MessageBox.Show(StringConstants.LinksMaxCountReached, StringConstants.Quicken, MessageBoxButton.OK);
                return;
            }

            WebLinksData data = new WebLinksData();
            data.WebLinksType = webLinksType.Custom;
            WebLinksDetail.Add(data);
            RaisePropertyChanged(() => WebLinksDetail);
        }

        void OnSetupLink()
        {

            var linkType = SelectedWebLink.WebLinksTypeSurr;
            Window setupwindow = null;

            // The row is hidden while its setup dialog is open and shown again afterwards,
            // whatever the dialog did.
            SelectedWebLink.IsVisible = false;
            // Chooses the setup window by link type. A type with no case leaves setupwindow null,
            // so no dialog opens and the row is only refreshed.
            switch (SelectedWebLink.WebLinksType)
            {
                case webLinksType.Payment:
                    setupwindow = new PaymentLinkPage(SelectedWebLink);
                    break;
                case webLinksType.Review:
                    setupwindow = new YelpSetupPage(SelectedWebLink);
                    break;
                case webLinksType.DirectionLink:
                    setupwindow = new DirectionLinkSetupPage(SelectedWebLink);
                    break;
                case webLinksType.WebsiteURL:
                    setupwindow = new WebSiteLinkSetupPage(SelectedWebLink);
                    break;
                case webLinksType.Email:
                    setupwindow = new EmailLinkSetupPage(SelectedWebLink);
                    break;
                case webLinksType.Custom:
                    setupwindow = new CusomLinksSetupPage(SelectedWebLink);
                    break;
            }
            if (setupwindow != null)
            {
                // Offsets the dialog from the stored parent position; for example, left 100 and
                // top 50 place it at 290, 89.
                setupwindow.Left = left + 190;
                setupwindow.Top = top + 39;
                UtilityClass.ShowDialog(setupwindow);
            }
            
            SelectedWebLink.IsVisible = true;
            // A completed setup marks the row selected; an incomplete one leaves its selection
            // unchanged.
            if (SelectedWebLink.IsSetupCompleted)
            {
                selectedWebLink.IsSelected = true;
            }
            RaisePropertyChanged(() => WebLinksDetail);
            OnWebLinksSelected();
        }

        private void OnNavigateOkCommand()
        {
            // Copies the collection into a new array, so the shared object holds a plain array
            // rather than the observable collection bound to this page.
            List<WebLinksData> linksData = new List<WebLinksData>();
            linksData.AddRange(WebLinksDetail);
            PaypalHelper.Instance.WebLinksInfoObj.WebLinks = linksData.ToArray();
            _parentWindow.Close();
        }

        /// <summary>
        /// Counts rows with IsSelected. Zero clears the text and the flag; three, for example,
        /// formats SelectedLinksText with 3. The flag field is written directly and announced
        /// afterwards, together with OkText, which depends on it. Errors are logged, not thrown.
        /// </summary>
        private void OnWebLinksSelected()
        {
            try
            {
                int selectedLinks = 0;

                foreach (var items in WebLinksDetail)
                {
                    if (items.IsSelected)
                    {
                        selectedLinks++;
                    }
                }
                if (selectedLinks == 0)
                {
                    SelecteWebLinksText = string.Empty;
                    _isWebLinksSelected = false;
                }
                else
                {
                    _isWebLinksSelected = true;
                    SelecteWebLinksText = string.Format(PaypalResource.SelectedLinksText, selectedLinks);
                }
                RaisePropertyChanged(() => SelecteWebLinksText);
                RaisePropertyChanged(() => IsWebLinksSelected);
                RaisePropertyChanged(() => OkText);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebLinksPageVM::OnWebLinksSelected - " + ex.Message, logType.On);
            }
        }
    }
}
