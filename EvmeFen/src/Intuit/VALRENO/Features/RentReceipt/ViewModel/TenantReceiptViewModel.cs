/*
 * Drives a WPF window that builds, previews, prints, emails and saves a rent receipt for one
 * tenant picked from the list held by RentReceiptHelper.Instance. The constructor reads the
 * tenants and the view-only flag from that singleton and wires the commands and window events.
 * Depending on the tenant count and request type, it also starts a background fetch of the owner's
 * profile, which later fills every tenant's receiver address. Choosing a tenant through
 * SelectedTenantIndex copies that tenant's amounts, dates, payment text and addresses into the
 * bound properties, and their setters write each edit straight back into the tenant object. Save
 * validates, settles the signature request type and hands the tenant back through
 * RentReceiptHelper.Instance.SelectedTenant; closing unsaved first asks whether to save.
 */
using EvmeFen.Common.Print;
using EvmeFen.Common.Utility;
using EvmeFen.DocumentUploadHandler;
using EvmeFen.DocumentUploadHandler.RequestObjects;
using EvmeFen.NotificationManager;
using EvmeFen.NotificationManager.RestClientService.RequestObjects;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Resources;
using EvmeFen.RentReceipt.Views.Base;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;

namespace EvmeFen.RentReceipt.ViewModel
{
    /// <summary>
    /// Class that represents ViewModel for Tenant receipt 
    /// </summary>
    public class TenantReceiptViewModel : ViewModelBase
    {
        #region Declaration

        /// <summary>
        /// Backing fields for ShowButtons and ShowSelectionControls. DisplayControls writes them
        /// directly, so setting them there raises no change notification.
        /// </summary>
        Visibility _showButtons;
        Visibility _showSelectionControls;
        private bool _viewReadOnly;
        private readonly Window _parentWindow;
        /// <summary>
        /// _selectedTenantIndex and _selectedTenant are kept in step by the SelectedTenantIndex
        /// setter. Most setters below write into _selectedTenant only when it is not null, so
        /// values set before a tenant is chosen stay in the view model alone.
        /// </summary>
        private int _selectedTenantIndex;
        private TenantInfo _selectedTenant;
        /// <summary>
        /// Nullable so that an empty amount differs from zero. ValidateControlContents relies on
        /// Nullable ToString giving an empty string when there is no value.
        /// </summary>
        private double? _amountDue;
        private double? _amountPaid;
        private DateTime _dtReceiptCreate;
        private DateTime _dtRentFrom;
        private DateTime _dtRentTill;
        /// <summary>
        /// One text per payment mode. Each of the four setters also writes the tenant's single
        /// ModeOfPayementText, so whichever one was set last decides what the tenant holds.
        /// </summary>
        private string _onlineTransferMOP;
        private string _moneyOrderMOP;
        private string _chequeMOP;
        private string _cashMOP;
        /// <summary>
        /// Cache of the owner's profile, filled by GetOwnerInfoFromServer on a background thread.
        /// These fields start as empty strings, so copying them into a tenant before the fetch ends
        /// gives empty values rather than null.
        /// </summary>
        private string _street = string.Empty;
        private string _zip = string.Empty;
        private string _city = string.Empty;
        private string _state = string.Empty;
        private string _phoneNumber = string.Empty;
        private string _fullName = string.Empty;

        private bool _allowEdit;
        /// <summary>
        /// Taken from RentReceiptHelper.Instance.ViewTenantMode and forced on for a single
        /// RECEIPT_CREATE tenant. While it is set, SelectedTenantIndex always works on the first
        /// tenant.
        /// </summary>
        private bool ViewOnly;
        private string _ownerName;
        private string _ownerPhoneNumber;
        private string _ownerAddrStreet;
        private string _ownerAddrCity;
        private string _ownerAddrState;
        private string _ownerAddrZipCode;
        /// <summary>
        /// Filled only from the profile's email info. It is used as the sender address of the email
        /// and handed to the preview window.
        /// </summary>
        private string _ownerEmail;

        /// <summary>
        /// Back the print-only payment properties, which OnPrint fills from the tenant just before
        /// printing.
        /// </summary>
        private string _mopText;
        private ModeOfPayment _mop;

        private Visibility _changeSignButton;
        private Visibility _SignUseImageControl;
        private Visibility _SignUseTextControl;
        public Visibility _addSignatureButton;
        private BitmapImage _signatureSource;
        /// <summary>
        /// True while a print runs, and true for the whole session when ViewTenantMode is set.
        /// </summary>
        private bool _printMode;

        /// <summary>
        /// Decides whether Save, the preview and the email include the signature at all.
        /// </summary>
        private bool _AddSignatureCheck;
        private string _UseSignText;
        private FontFamily _SignTextFontName;
        private string _RentRecvdDate;

        #endregion Declaration

        #region Properties

        /// <summary>
        /// Gets or sets Visibility for ShowButtons
        /// </summary>
        public Visibility ShowButtons
        {
            get { return _showButtons; }
            set { _showButtons = value; RaisePropertyChanged("ShowButtons"); }
        }

        /// <summary>
        /// Gets or sets ShowSelectionControls
        /// </summary>
        public Visibility ShowSelectionControls
        {
            get { return _showSelectionControls; }
            set { _showSelectionControls = value; RaisePropertyChanged("ShowSelectionControls"); }
        }

        /// <summary>
        /// To set if view is enabled or not
        /// </summary>
        public bool ViewReadOnly
        {
            get
            {
                return _viewReadOnly;
            }
            set
            {
                _viewReadOnly = value;
                RaisePropertyChanged("ViewReadOnly");
            }
        }

        /// <summary>
        /// Gets or sets SelectedTenantIndex
        /// </summary>
        public int SelectedTenantIndex
        {
            get
            {
                // In view-only mode the index reads as 0, which matches the setter always loading
                // the first tenant.
                if (!ViewOnly)
                {
                    return _selectedTenantIndex;
                }
                else
                {
                    return 0;
                }
            }
            set
            {

                // View-only path: the incoming value is ignored and the first tenant is loaded
                // with what it already stores, including its payment mode, saved dates and its own
                // receiver address, rather than fresh defaults.
                if (ViewOnly)
                {
                    _selectedTenantIndex = 0;
                    // Tenants[0] is read before the null check, so this path needs at least one
                    // entry in the list; the check covers only a null entry.
                    _selectedTenant = Tenants[0];
                    if (_selectedTenant != null)
                    {
                        AllowEdit = true;
                        RaisePropertyChanged("SelectedTenant");
                        // ModeOfPaymentType has no notifying setter, so its change is raised by
                        // hand here.
                        this.ModeOfPaymentType = _selectedTenant.ModeOfPayment;
                        RaisePropertyChanged("ModeOfPaymentType");
                        // Only the text for the stored mode is filled: Card goes to MoneyOrderText
                        // and Other to OnlineTransferText. A mode outside these four leaves every
                        // text as it was.
                        if (this.ModeOfPaymentType == ModeOfPayment.Cash)
                        {
                            this.CashText = _selectedTenant.ModeOfPayementText;
                            RaisePropertyChanged("CashText");
                        }
                        else if (this.ModeOfPaymentType == ModeOfPayment.Check)
                        {
                            this.ChequeText = _selectedTenant.ModeOfPayementText;
                            RaisePropertyChanged("ChequeText");
                        }
                        else if (this.ModeOfPaymentType == ModeOfPayment.Card)
                        {
                            this.MoneyOrderText = _selectedTenant.ModeOfPayementText;
                            RaisePropertyChanged("MoneyOrderText");
                        }
                        else if (this.ModeOfPaymentType == ModeOfPayment.Other)
                        {
                            this.OnlineTransferText = _selectedTenant.ModeOfPayementText;
                            RaisePropertyChanged("OnlineTransferText");
                        }

                        // Amounts are stored on the tenant as strings and parsed back into
                        // doubles. An empty string skips the assignment and leaves the previous
                        // amount in place.
                        if (_selectedTenant != null && !string.IsNullOrEmpty(_selectedTenant.AmountDue))
                        {
                            this.AmountDue = Double.Parse(_selectedTenant.AmountDue);
                            RaisePropertyChanged("AmountDue");
                        }

                        if (_selectedTenant != null && !string.IsNullOrEmpty(_selectedTenant.AmountPaid))
                        {
                            this.AmountPaid = Double.Parse(_selectedTenant.AmountPaid);
                            RaisePropertyChanged("AmountPaid");
                        }


                        // Stored dates are strings written by the date setters with
                        // DateTime.ToString, and Convert.ToDateTime reads them back under the same
                        // current culture. A missing creation date becomes now.
                        if (string.IsNullOrEmpty(_selectedTenant.DateReceiptCreation))
                        {
                            this.DateReceiptCreation = DateTime.Now;
                        }
                        else
                        {
                            this.DateReceiptCreation = Convert.ToDateTime(_selectedTenant.DateReceiptCreation);
                        }

                        // With no saved start date, the period starts on the tenant's due day in
                        // the current month, clamped to the month's length. For example, a due day
                        // of 31 in a 30-day month gives day 30. A due day of zero or less falls
                        // back to the first of the month.
                        if (string.IsNullOrEmpty(_selectedTenant.DateRentFrom))
                        {
                            if (_selectedTenant.RentDueOn > 0)
                            {
                                DateTime newDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Math.Min(_selectedTenant.RentDueOn, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)));
                                DateRentFrom = newDate;
                            }
                            else
                            {
                                DateRentFrom = FirstDayOfMonth();
                            }
                        }
                        else
                            DateRentFrom = Convert.ToDateTime(_selectedTenant.DateRentFrom);
                        RaisePropertyChanged("DateRentFrom");

                        // A missing end date defaults to now.
                        if (string.IsNullOrEmpty(_selectedTenant.DateRentTill))
                        {
                            DateRentTill = DateTime.Now;
                        }
                        else
                            DateRentTill = Convert.ToDateTime(_selectedTenant.DateRentTill);
                        RaisePropertyChanged("DateRentTill");

                        // View-only keeps the owner details saved on the tenant's ReceiverAddress
                        // instead of the fetched profile. Each setter writes the value back to
                        // that same address, so this is a round trip.
                        this.OwnerAddrCity = _selectedTenant.ReceiverAddress.City;
                        RaisePropertyChanged("OwnerAddrCity");

                        this.OwnerName = _selectedTenant.ReceiverAddress.Name;
                        RaisePropertyChanged("OwnerName");

                        this.OwnerPhoneNumber = _selectedTenant.ReceiverAddress.PhoneNumber;
                        RaisePropertyChanged("OwnerPhoneNumber");

                        this.OwnerAddrStreet = _selectedTenant.ReceiverAddress.Street;
                        RaisePropertyChanged("OwnerAddrStreet");

                        this.OwnerAddrState = _selectedTenant.ReceiverAddress.State;
                        RaisePropertyChanged("OwnerAddrState");

                        this.OwnerAddrZipCode = _selectedTenant.ReceiverAddress.ZipCode;
                        RaisePropertyChanged("OwnerAddrZipCode");

                        //Fill Signature if available for selected Tenant

                        _selectedTenant.Signature = RentReceiptHelper.Instance.SignatureData;
                        // The tenant's signature is replaced by the shared SignatureData on
                        // RentReceiptHelper. The signature controls are then refreshed from that
                        // data, which also assigns it to the tenant again.
                        UpdateSignatureControls();
                    }
                    else
                    {
                        // A null first entry leaves nothing to show, so only the two period dates
                        // are reset to the first of the month.
                        DateRentFrom = FirstDayOfMonth();
                        RaisePropertyChanged("DateRentFrom");
                        DateRentTill = FirstDayOfMonth();
                        RaisePropertyChanged("DateRentTill");
                    }
                }
                else
                {
                    // Edit path: the index comes from the tenant list control, where -1 means
                    // nothing is selected. That case drops to the read-only branch below.
                    _selectedTenantIndex = value;
                    if (Tenants.Count > 0 && _selectedTenantIndex > -1)
                    {
                        _selectedTenant = _selectedTenantIndex >= 0 ? Tenants[_selectedTenantIndex] : null;
                        RaisePropertyChanged("SelectedTenant");

                        if (_selectedTenant != null && !string.IsNullOrEmpty(_selectedTenant.AmountDue))
                        {
                            this.AmountDue = Double.Parse(_selectedTenant.AmountDue);
                            RaisePropertyChanged("AmountDue");
                        }

                        if (_selectedTenant != null && !string.IsNullOrEmpty(_selectedTenant.AmountPaid))
                        {
                            this.AmountPaid = Double.Parse(_selectedTenant.AmountPaid);
                            RaisePropertyChanged("AmountPaid");
                        }

                        // A freshly selected tenant always starts a new receipt. The creation date
                        // is now, and the period starts on the clamped due day or on the first of
                        // the month. The period end equals the creation date.
                        this.DateReceiptCreation = DateTime.Now;
                        if (_selectedTenant.RentDueOn > 0)
                        {
                            DateTime newDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Math.Min(_selectedTenant.RentDueOn, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)));
                            DateRentFrom = newDate;
                        }
                        else
                        {
                            DateRentFrom = FirstDayOfMonth();
                        }
                        RaisePropertyChanged("DateRentFrom");

                        DateRentTill = DateReceiptCreation;
                        RaisePropertyChanged("DateRentTill");

                        // Owner fields come from the profile cache, not from the tenant. Selecting
                        // a tenant before GetOwnerInfoFromServer finishes shows empty values until
                        // FillOwnerInfoInTenantList runs.
                        this.OwnerAddrCity = _city;
                        RaisePropertyChanged("OwnerAddrCity");

                        this.OwnerName = _fullName;
                        RaisePropertyChanged("OwnerName");

                        this.OwnerPhoneNumber = _phoneNumber;
                        RaisePropertyChanged("OwnerPhoneNumber");

                        this.OwnerAddrStreet = _street;
                        RaisePropertyChanged("OwnerAddrStreet");

                        this.OwnerAddrState = _state;
                        RaisePropertyChanged("OwnerAddrState");

                        this.OwnerAddrZipCode = _zip;
                        RaisePropertyChanged("OwnerAddrZipCode");
                        // The form becomes editable only once a tenant exists.
                        this.ViewReadOnly = false;
                        this.AllowEdit = true;

                        _selectedTenant.Signature = RentReceiptHelper.Instance.SignatureData;
                        UpdateSignatureControls();
                    }
                    else
                    {
                        // With no selection the form is locked, and both period dates reset to the
                        // first of the month.
                        this.ViewReadOnly = true;
                        this.AllowEdit = false;
                        DateRentFrom = FirstDayOfMonth();
                        RaisePropertyChanged("DateRentFrom");
                        DateRentTill = FirstDayOfMonth();
                        RaisePropertyChanged("DateRentTill");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets DateRentFrom
        /// </summary>
        public DateTime DateRentFrom
        {
            get { return _dtRentFrom; }
            set
            {
                _dtRentFrom = value;
                RaisePropertyChanged("DateRentFrom");
                // Mirrors the date into the tenant as a string formatted for the current culture.
                // SelectedTenantIndex, OnSendEmail and OnPrint parse that string back with
                // Convert.ToDateTime.
                if (_selectedTenant != null)
                {
                    _selectedTenant.DateRentFrom = _dtRentFrom.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets DateRentTill
        /// </summary>
        public DateTime DateRentTill
        {
            get { return _dtRentTill; }
            set
            {
                _dtRentTill = value;
                RaisePropertyChanged("DateRentTill");
                if (_selectedTenant != null)
                {
                    _selectedTenant.DateRentTill = _dtRentTill.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets DateReceiptCreation
        /// </summary>
        public DateTime DateReceiptCreation
        {
            get { return _dtReceiptCreate; }
            set
            {
                // Unlike the other two dates, this setter raises no change notification; callers
                // raise it themselves if the view must update.
                _dtReceiptCreate = value;
                if (_selectedTenant != null)
                {
                    _selectedTenant.DateReceiptCreation = _dtReceiptCreate.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets Cash
        /// </summary>
        public string CashText
        {
            get { return _cashMOP; }
            set
            {
                _cashMOP = value;
                if (_selectedTenant != null)
                {
                    _selectedTenant.ModeOfPayementText = _cashMOP;
                }
            }
        }

        /// <summary>
        /// Gets or sets Cheque
        /// </summary>
        public string ChequeText
        {
            get { return _chequeMOP; }
            set
            {
                _chequeMOP = value;
                if (_selectedTenant != null)
                {
                    _selectedTenant.ModeOfPayementText = _chequeMOP;
                }
            }
        }

        /// <summary>
        /// Gets or sets MoneyOrder
        /// </summary>
        public string MoneyOrderText
        {
            get { return _moneyOrderMOP; }
            set
            {
                _moneyOrderMOP = value;
                if (_selectedTenant != null)
                {
                    _selectedTenant.ModeOfPayementText = _moneyOrderMOP;
                }
            }
        }

        /// <summary>
        /// Gets or sets Online Transfer
        /// </summary>
        public string OnlineTransferText
        {
            get { return _onlineTransferMOP; }
            set
            {
                _onlineTransferMOP = value;
                if (_selectedTenant != null)
                {
                    _selectedTenant.ModeOfPayementText = _onlineTransferMOP;
                }
            }
        }

        /// <summary>
        /// Gets or sets AmountDue
        /// </summary>
        public double? AmountDue
        {
            get { return _amountDue; }
            set
            {
                _amountDue = value;
                if (_selectedTenant != null)
                {
                    // When the amount is cleared, Nullable ToString gives an empty string, so the
                    // tenant's string is cleared too. Balance is re-raised because it is computed
                    // from these tenant strings.
                    _selectedTenant.AmountDue = _amountDue.ToString();
                    this.RaisePropertyChanged(() => Balance);
                }
            }
        }

        /// <summary>
        /// Gets or sets AmountPaid
        /// </summary>
        public double? AmountPaid
        {
            get { return _amountPaid; }
            set
            {
                _amountPaid = value;
                if (_selectedTenant != null)
                {
                    _selectedTenant.AmountPaid = _amountPaid.ToString();
                    this.RaisePropertyChanged(() => Balance);
                }
            }
        }


        /// <summary>
        /// Gets Balance
        /// </summary>
        public string Balance
        {
            get
            {
                // Computed from the tenant's stored strings, not from the nullable fields. For
                // example, due 1200 and paid 800 give 400, which GetAmountWithCurrencySymbol
                // formats. When both strings are empty the balance is zero, and with no tenant it
                // is null.
                string balanceDue = null;
                if (_selectedTenant != null)
                {
                    if (!string.IsNullOrEmpty(_selectedTenant.AmountPaid) || !string.IsNullOrEmpty(_selectedTenant.AmountDue))
                    {
                        double dueAmount = UtilityClass.GetAmountWithoutCurrencySymbol(_selectedTenant.AmountDue);
                        double paidAmount = UtilityClass.GetAmountWithoutCurrencySymbol(_selectedTenant.AmountPaid);
                        balanceDue = UtilityClass.GetAmountWithCurrencySymbol(dueAmount - paidAmount);
                    }
                    else
                        balanceDue = UtilityClass.GetAmountWithCurrencySymbol(0);
                }
                return balanceDue;

            }
        }

        /// <summary>
        /// Gets or sets SelectedTenant
        /// </summary>
        public TenantInfo SelectedTenant
        {
            get
            {
                return _selectedTenant;
            }
            set
            {
                _selectedTenant = value;
                RaisePropertyChanged("SelectedTenant");
            }
        }

        /// <summary>
        /// Gets or sets AllowEdit
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                _allowEdit = value;
                RaisePropertyChanged("AllowEdit");
            }
        }

        /// <summary>
        /// Each command is created in the constructor and bound to one private handler.
        /// GearTextLeftClickCommand and GearImageLeftClickComand share OnGearLeftClick.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand SaveAndDoneCommand { get; set; }

        public DelegateCommand<object> ModeOFPaymentCommand { get; set; }

        public DelegateCommand SendEmailCommand { get; set; }

        public DelegateCommand<object> PrintCommand { get; set; }

        public DelegateCommand PreviewCommand { get; set; }

        public DelegateCommand AddSignatureCommand { get; set; }

        public DelegateCommand ChangeSignatureCommand { get; set; }

        public DelegateCommand DeleteSignatureCommand { get; set; }

        public DelegateCommand<object> GearTextLeftClickCommand { get; set; }

        public DelegateCommand<object> GearImageLeftClickComand { get; set; }

        public DelegateCommand HelpCommand { get; set; }

        /// <summary>
        /// A plain auto-property; its change is announced only at the end of
        /// FillOwnerInfoInTenantList.
        /// </summary>
        public bool IsBusy { get; set; }

        /// <summary>
        /// Projected once from Tenants in the constructor and kept in the same order, so an index
        /// into the names also indexes Tenants.
        /// </summary>
        public List<string> TenantNames { get; set; }

        /// <summary>
        /// Taken from RentReceiptHelper.Instance.Tenants in the constructor. SelectedTenantIndex
        /// and FillOwnerInfoInTenantList work on its entries.
        /// </summary>
        public List<TenantInfo> Tenants { get; set; }

        /// <summary>
        /// Gets or sets ModeOfPaymentType
        /// </summary>
        public ModeOfPayment ModeOfPaymentType { get; set; }



        #endregion Properties

        /// <summary>
        /// Starts in a locked, read-only state with print mode off and all signature areas hidden.
        /// The request type of a single tenant then decides whether the owner is fetched, which
        /// areas show and whether the form unlocks.
        /// </summary>
        public TenantReceiptViewModel(Window parentWindow)
        {
            Tenants = RentReceiptHelper.Instance.Tenants;
            TenantNames = Tenants.Select(x => x.TenantName).ToList();

            _parentWindow = parentWindow;
            // PreviewKeyDown tunnels from the window down to the focused control, so
            // HandleInputKeyEvents sees Enter and Escape before any control does.
            this._parentWindow.PreviewKeyDown += new KeyEventHandler(HandleInputKeyEvents);
            this._parentWindow.Closing += new CancelEventHandler(ParentWindow_Closing);

            this.ModeOfPaymentType = ModeOfPayment.Cash;
            CancelCommand = new DelegateCommand(OnCancel);
            SaveAndDoneCommand = new DelegateCommand(OnSaveDone);
            ModeOFPaymentCommand = new DelegateCommand<object>(OnSelectModeOfPayment);
            SendEmailCommand = new DelegateCommand(OnSendEmail);
            PrintCommand = new DelegateCommand<object>(OnPrint);
            PreviewCommand = new DelegateCommand(OnPreview);
            AddSignatureCommand = new DelegateCommand(OnAddSignature);
            ChangeSignatureCommand = new DelegateCommand(OnChangeSignature);
            DeleteSignatureCommand = new DelegateCommand(OnDeleteSignature);
            GearTextLeftClickCommand = new DelegateCommand<object>(OnGearLeftClick);
            GearImageLeftClickComand = new DelegateCommand<object>(OnGearLeftClick);
            HelpCommand = new DelegateCommand(OnHelpCommand);

            // Read before the switch below, which can turn it on.
            ViewOnly = RentReceiptHelper.Instance.ViewTenantMode;

            // UpdateSignatureControls reveals the image or the text area once a signature exists.
            ChangeSignButton = Visibility.Collapsed;
            SignUseImageControl = Visibility.Collapsed;
            SignUseTextControl = Visibility.Collapsed;
            SignTextFontName = new FontFamily(RentReceiptResource.DefaultFontName);
            UseSignText = string.Empty;

            this.AllowEdit = false;
            this.ViewReadOnly = true;
            this.PrintMode = false;
            // A single tenant opens according to its RequestType. A list of several always fetches
            // the owner and shows both the buttons and the selection controls.
            if (Tenants.Count == 1)
            {
                this.AllowEdit = true;
                RequestType receiptType = Tenants[0].RequestType;
                switch (receiptType)
                {
                    case RequestType.RECEIPT_ALL:
                        GetOwnerInfo();
                        DisplayControls(Visibility.Visible, Visibility.Visible);
                        break;

                    // RECEIPT_CREATE turns ViewOnly on, so SelectedTenantIndex loads the single
                    // tenant with its stored values. The form stays editable, and the selection
                    // controls are hidden.
                    case RequestType.RECEIPT_CREATE:
                        {
                            {
                                GetOwnerInfo();
                                this.ViewReadOnly = false;
                                this.ViewOnly = true;
                                this.PrintMode = false;
                                DisplayControls(Visibility.Visible, Visibility.Collapsed);
                                break;
                            }
                        }
                    // RECEIPT_VIEW skips the owner fetch, so the owner fields come only from the
                    // tenant's saved receiver address. Both the button area and the selection area
                    // are hidden.
                    case RequestType.RECEIPT_VIEW:
                        {
                            this._parentWindow.Title = "View Rent Receipt";
                            DisplayControls(Visibility.Collapsed, Visibility.Collapsed);
                            break;
                        }
                    // Any other request type keeps the initial state, apart from AllowEdit, which
                    // was set above.
                    default:

                        break;
                }
            }
            else
            {
                GetOwnerInfo();
                DisplayControls(Visibility.Visible, Visibility.Visible);
            }
            // In view-tenant mode PrintMode is on from the start.
            if (RentReceiptHelper.Instance.ViewTenantMode)
            {
                this.PrintMode = true;
            }
        }

        /// <summary>
        /// Runs for every close, including Escape and the Cancel command. OnSaveDone sets IsSaved
        /// first, so its own close skips this prompt. Yes saves and keeps the window open if Save
        /// fails validation. No lets the window close without saving. Cancel, or dismissing the
        /// box, keeps the window open.
        /// </summary>
        void ParentWindow_Closing(object sender, CancelEventArgs e)
        {
            if (this.SelectedTenant != null && !IsSaved)
            {
                MessageBoxResult result = UtilityClass.ShowErrorMessage(RentReceiptResource.SaveReceiptConfirmation, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (Save())
                    {
                        _parentWindow.DialogResult = true;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else if (result == MessageBoxResult.No)
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Opens the context menu attached to the clicked gear image, anchored to that image.
        /// Senders that are not an Image are ignored. Any exception, such as an image without a
        /// menu, is logged rather than rethrown.
        /// </summary>
        private void OnGearLeftClick(object sender)
        {
            if (sender is Image)
            {
                try
                {
                    Image gearIcon = sender as Image;
                    ContextMenu contextMenu = gearIcon.ContextMenu;
                    contextMenu.PlacementTarget = gearIcon;
                    contextMenu.IsOpen = true;
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>(typeof(IErrorReport).FullName).LogData("RentReceiptHelper::ShowDialog - " + ex.Message, logType.EXCEPTION);
                }
            }
        }

        /// <summary>
        /// Enter inside a TextBox or RadioButton moves focus to the next control and is marked
        /// handled, so the control itself never receives it. Enter elsewhere passes through. Escape
        /// closes the window, which goes through ParentWindow_Closing.
        /// </summary>
        private void HandleInputKeyEvents(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FrameworkElement src = e.Source as FrameworkElement;

                if (src != null && (src is TextBox || src is RadioButton))
                {
                    src.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                _parentWindow.Close();
                e.Handled = true;
            }
        }

        private void OnChangeSignature()
        {
            OpenSignDialog();
        }

        /// <summary>
        /// After confirmation, hides both signature displays, clears the shared SignatureData and
        /// marks the tenant SIGN_DELETE. With AddSignatureCheck now false, Save keeps SIGN_DELETE
        /// because the tenant's signature is null. A tenant must be selected when this runs.
        /// </summary>
        private void OnDeleteSignature()
        {
            MessageBoxResult result = UtilityClass.ShowErrorMessage(RentReceiptResource.DeleteSignatureConfirmation, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                this.AddSignatureButton = Visibility.Visible;
                this.SignUseImageControl = Visibility.Collapsed;
                this.SignUseTextControl = Visibility.Collapsed;
                RentReceiptHelper.Instance.SignatureData = null;
                this._selectedTenant.Signature = null;
                this._selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_DELETE;
                this.AddSignatureCheck = false;
            }
        }

        private void OnAddSignature()
        {
            OpenSignDialog();
        }

        /// <summary>
        /// Opens the Signature Dialog
        /// </summary>
        private void OpenSignDialog()
        {
            // UpdateSignatureControls runs once the signature window call returns and reads
            // whatever RentReceiptHelper.Instance.SignatureData then holds.
            RentReceiptHelper.ShowDialog(new RentReceiptBaseWindow(WindowType.SIGNATURE));
            UpdateSignatureControls();
        }

        /// <summary>
        /// Update the Signature controls with the correct text/image
        /// </summary>
        private void UpdateSignatureControls()
        {
            // An image signature wins when its flag is set and it has a path; a text signature
            // needs a font name. If neither case matches, the visibility flags stay as they were,
            // but the tenant still receives the shared signature, even when it is null.
            Signature retSignature = RentReceiptHelper.Instance.SignatureData;
            if (retSignature != null)
            {
                if (retSignature.UseImage && !string.IsNullOrEmpty(retSignature.SignImagePath))
                {
                    this.AddSignatureButton = Visibility.Collapsed;
                    this.SignUseImageControl = Visibility.Visible;
                    this.SignUseTextControl = Visibility.Collapsed;
                    // The stored path is turned into a Uri, so it must be an absolute path or URI
                    // for the Uri constructor to accept it.
                    this.SignatureSource = new BitmapImage(new Uri(retSignature.SignImagePath));
                    this.AddSignatureCheck = true;
                }
                else if (retSignature.UseText && !string.IsNullOrEmpty(retSignature.FontName))
                {
                    this.AddSignatureButton = Visibility.Collapsed;
                    this.SignUseImageControl = Visibility.Collapsed;
                    this.SignUseTextControl = Visibility.Visible;
                    this.UseSignText = retSignature.SignatureText;
                    this.SignTextFontName = new FontFamily(retSignature.FontName);
                    this.AddSignatureCheck = true;
                }
            }

            if (_selectedTenant != null)
            {
                _selectedTenant.Signature = retSignature;
            }
        }

        /// <summary>
        /// Display the selection controls
        /// </summary>
        private void DisplayControls(Visibility showButton, Visibility showSelectionControls)
        {
            // Sets the backing fields directly and raises no change notification.
            _showButtons = showButton;
            _showSelectionControls = showSelectionControls;
        }

        /// <summary>
        /// Gets or sets ChangeSignButton
        /// </summary>
        public Visibility ChangeSignButton
        {
            get { return _changeSignButton; }
            set { _changeSignButton = value; RaisePropertyChanged("ChangeSignButton"); }
        }

        /// <summary>
        /// Gets or sets SignUseImageControl
        /// </summary>
        public Visibility SignUseImageControl
        {
            get { return _SignUseImageControl; }
            set { _SignUseImageControl = value; RaisePropertyChanged("SignUseImageControl"); }
        }

        /// <summary>
        /// Gets or sets SignUseTextControl
        /// </summary>
        public Visibility SignUseTextControl
        {
            get { return _SignUseTextControl; }
            set { _SignUseTextControl = value; RaisePropertyChanged("SignUseTextControl"); }
        }

        /// <summary>
        /// Gets or sets AddSignatureButton
        /// </summary>
        public Visibility AddSignatureButton
        {
            get { return _addSignatureButton; }
            set { _addSignatureButton = value; RaisePropertyChanged("AddSignatureButton"); }
        }

        /// <summary>
        /// Gets or sets SignatureSource
        /// </summary>
        public BitmapImage SignatureSource
        {
            get { return _signatureSource; }
            set { _signatureSource = value; RaisePropertyChanged("SignatureSource"); }
        }

        /// <summary>
        /// Gets or sets PrintMode
        /// </summary>
        public bool PrintMode
        {
            get { return _printMode; }
            set
            {
                _printMode = value;
                this.RaisePropertyChanged(() => PrintMode);
            }
        }

        /// <summary>
        /// Gets or sets AddSignatureCheck
        /// </summary>
        public bool AddSignatureCheck
        {
            get { return _AddSignatureCheck; }
            set
            {
                _AddSignatureCheck = value;
                this.RaisePropertyChanged(() => AddSignatureCheck);
            }
        }

        /// <summary>
        /// Gets or sets UseSignText
        /// </summary>
        public string UseSignText
        {
            get { return _UseSignText; }
            set
            {
                _UseSignText = value;
                this.RaisePropertyChanged(() => UseSignText);
            }
        }

        /// <summary>
        /// Gets or sets SignTextFontName
        /// </summary>
        public FontFamily SignTextFontName
        {
            get
            {
                return _SignTextFontName;
            }
            set
            {
                _SignTextFontName = value;
                this.RaisePropertyChanged(() => SignTextFontName);
            }
        }

        /// <summary>
        /// Gets or sets RentRecvdDate
        /// </summary>
        public string RentRecvdDate
        {
            get
            {
                return _RentRecvdDate;
            }
            set
            {
                _RentRecvdDate = value;
                this.RaisePropertyChanged("RentRecvdDate");
            }
        }

        /// <summary>
        /// Gets or sets ModeOfPayementText
        /// </summary>
        public string ModeOfPayementText
        {
            get
            {
                return _mopText;
            }
            set
            {
                _mopText = value;
                RaisePropertyChanged("ModeOfPayementText");
            }
        }

        /// <summary>
        /// Gets or sets ModeOfPayment
        /// </summary>
        public ModeOfPayment ModeOfPayment
        {
            get
            {
                return _mop;
            }
            set
            {
                _mop = value;
                RaisePropertyChanged("ModeOfPayment");
            }
        }

        /// <summary>
        /// A count above zero makes ValidateControlContents refuse to save and show the
        /// wrong-amount-format message. Only code in this assembly can set it.
        /// </summary>
        public int ErrorCount { get; internal set; }

        /// <summary>
        /// Set by OnSaveDone before closing, so ParentWindow_Closing does not ask again.
        /// </summary>
        public bool IsSaved { get; set; }

        #region OnSelectMethods

        /// <summary>
        /// This method called when Cancel button is clicked
        /// </summary>
        private void OnCancel()
        {
            // Clears only the helper's SelectedTenant, so no tenant is handed back. The close
            // still passes through ParentWindow_Closing, which offers to save when a tenant is
            // chosen.
            RentReceiptHelper.Instance.SelectedTenant = null;
            _parentWindow.Close();
        }

        /// <summary>
        /// This method called when Email button is clicked
        /// </summary>
        private void OnSendEmail()
        {
            // Builds an HTML email from the resource template, filled with owner, tenant, amount,
            // property and payment fields. It appends an optional signature, sends the mail
            // through EmailNotificationManager and records the outcome as a tracking event. With
            // no tenant, a selection message is shown instead.
            if (_selectedTenant != null)
            {
                EmailRequest emailRequest = new EmailRequest();
                emailRequest.ToEmail = _selectedTenant.TenantEmail;
                emailRequest.ToName = _selectedTenant.TenantName;
                emailRequest.FromEmail = _ownerEmail;
                emailRequest.FromName = _ownerName;
                emailRequest.Subject = _selectedTenant.TenantName + ": Rent Receipt";
                // Overwritten further down by the full HTML body, in which this template is
                // formatted first.
                emailRequest.EmailBody = RentReceiptResource.RentEmailContent;

                StringBuilder bodyBuilder = new StringBuilder();
                bodyBuilder.Append("<html><head></head><body>");
                double amountDue = 0;
                double amountPaid = 0;
                // Fallback text used when the stored amount string does not parse as a double, for
                // example when it is empty.
                string amountdue = "$0.00";
                string amountPaidStr = "$0.00";
                if (double.TryParse(_selectedTenant.AmountDue, out amountDue))
                {
                    amountdue = UtilityClass.GetAmountWithCurrencySymbol(amountDue);
                }

                if (double.TryParse(_selectedTenant.AmountPaid, out amountPaid))
                {
                    amountPaidStr = UtilityClass.GetAmountWithCurrencySymbol(amountPaid);
                }
                // The received date shown is the end of the rent period, parsed back from its
                // stored string.
                DateTime recvDate = Convert.ToDateTime(_selectedTenant.DateRentTill);
                string dateRentReceived = recvDate.ToShortDateString();
                // Every text value is HTML-encoded before it is placed in the template.
                // ModeOfPayment is the only argument passed raw and is formatted as the enum's
                // name. The template may use placeholders 0 to 19, matching this argument order.
                string messageToSend = string.Format(RentReceiptResource.RentEmailContent, HtmlText(_ownerName)
                                                                                            , HtmlText(_ownerPhoneNumber)
                                                                                            , HtmlText(_ownerAddrStreet)
                                                                                            , HtmlText(_ownerAddrCity), HtmlText(_ownerAddrState + " " + _ownerAddrZipCode)
                                                                                            , HtmlText(_selectedTenant.TenantName)
                                                                                            , HtmlText(_selectedTenant.SenderAddress.PhoneNumber)
                                                                                            , HtmlText(_selectedTenant.SenderAddress.Street)
                                                                                            , HtmlText(_selectedTenant.SenderAddress.City)
                                                                                            , HtmlText(_selectedTenant.SenderAddress.State + " " + _selectedTenant.SenderAddress.ZipCode)
                                                                                            , HtmlText(amountdue)
                                                                                            , HtmlText(amountPaidStr)
                                                                                            , HtmlText(this.Balance)
                                                                                            , HtmlText(_selectedTenant.PropertyAddress.Street)
                                                                                            , HtmlText(_selectedTenant.PropertyAddress.City)
                                                                                            , HtmlText(_selectedTenant.PropertyAddress.State + " " + _selectedTenant.PropertyAddress.ZipCode)
                                                                                            , HtmlText(dateRentReceived)
                                                                                            , _selectedTenant.ModeOfPayment
                                                                                            , HtmlText(_selectedTenant.ModeOfPayementText)
                                                                                            , HtmlText(_selectedTenant.MessageToTenant));
                bodyBuilder.Append(messageToSend);

                //Signature
                if (_selectedTenant.Signature != null && (AddSignatureCheck == true))
                {
                    // A signature is added only when the tenant has one and AddSignatureCheck is
                    // set. An image needs a public URL: a cached CloudLocation is reused,
                    // otherwise the local file is uploaded and the returned URL is cached on the
                    // signature, so later sends skip the upload.
                    if (_selectedTenant.Signature.UseImage)
                    {
                        if (!string.IsNullOrEmpty(_selectedTenant.Signature.SignImagePath))
                        {
                            var signatureUrl = string.Empty;

                            if (string.IsNullOrEmpty(_selectedTenant.Signature.CloudLocation))
                            {
                                //Validate here to check for connectivity
                                if (UtilityClass.IsConnectedToInternet())
                                {
                                    // When offline, nothing is uploaded and the email goes out
                                    // without the image. The wait cursor covers the blocking
                                    // upload call.
                                    Mouse.OverrideCursor = Cursors.Wait;
                                    DocumentUploadRestClientService docuploadService = new DocumentUploadRestClientService();
                                    // Uploads under the LOGO document type with a fixed title. An
                                    // empty result leaves CloudLocation unset, so the next send
                                    // tries again.
                                    signatureUrl = docuploadService.UploadDocument(_selectedTenant.Signature.SignImagePath, eDocumentType.LOGO, "Rent Receipt Signature");
                                    if(!string.IsNullOrEmpty(signatureUrl))
                                    {
                                        _selectedTenant.Signature.CloudLocation = signatureUrl;
                                    }
                                    Mouse.OverrideCursor = Cursors.Arrow;
                                }//Do Nothing if not connected to Internet
                            }
                            else
                            {
                                signatureUrl = _selectedTenant.Signature.CloudLocation;
                            }

                            if (!string.IsNullOrEmpty(signatureUrl))
                            {
                                // The image is shown at a fixed 150 by 40 size, and the URL is
                                // encoded for the attribute.
                                string signatureTmplt = "<br><p><img width=150 height=40 src=\"{0}\"></p>";
                                bodyBuilder.Append(string.Format(signatureTmplt, HtmlText(signatureUrl)));
                            }
                        }
                    }
                    else if (_selectedTenant.Signature.UseText)
                    {
                        // A text signature is rendered as a span in the stored font, with
                        // sans-serif as fallback.
                        string signatureTmplt = "<br><p><span style='font-size:10.0pt;font-family:{0},sans-serif'>{1}</span></p>";
                        bodyBuilder.Append(string.Format(signatureTmplt, HtmlText(_selectedTenant.Signature.FontName), HtmlText(_selectedTenant.Signature.SignatureText)));
                    }
                }


                bodyBuilder.Append("</body></html>");
                emailRequest.EmailBody = bodyBuilder.ToString();

                // The request travels as JSON. SendNotification returns whether it succeeded and
                // hands back a reason string.
                string jsonRequest = JsonConvert.SerializeObject(emailRequest);
                INotificationManager notificationManager = new EmailNotificationManager();
                string reason = string.Empty;
                bool retResult = notificationManager.SendNotification(jsonRequest, true, out reason);

                //Track Send Email
                EmailRequestResponse emailRequestResponse = JsonConvert.DeserializeObject<EmailRequestResponse>(reason);
                // The reason string is read as an EmailRequestResponse, and its Canceled text,
                // when present, replaces the default Failed status. Success wins whenever
                // SendNotification returned true, whatever the reason says.
                string emailReason = "Failed";
                if(emailRequestResponse != null && !string.IsNullOrEmpty(emailRequestResponse.Canceled))
                {
                    emailReason = emailRequestResponse.Canceled;
                }
                string finalStatus = (retResult) ? "Success" : emailReason;
                UtilityClass.TrackEvent("RentReceipt:SendEmail;Source:CreateRentReceipt;Sent:" + finalStatus);
            }
            else
            {
                UtilityClass.ShowErrorMessage(RentReceiptResource.SelectTanant, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private static string HtmlText(string value)
        {
            // Encodes characters such as <, > and & so that owner and tenant text cannot alter the
            // HTML markup of the email.
            return System.Net.WebUtility.HtmlEncode(value);
        }

        /// <summary>
        /// To Preview
        /// </summary>
        private void OnPreview()
        {
            // The preview window reads its tenant and owner email from the helper singleton, so
            // both are set before the window opens and cleared after it returns. UseSignature is
            // switched on only for the preview and always ends false.
            if (_selectedTenant != null)
            {
                if (AddSignatureCheck)
                    _selectedTenant.UseSignature = true;
                if(!string.IsNullOrEmpty(_ownerEmail))
                {
                    RentReceiptHelper.Instance.OwnerEmailAdress = _ownerEmail;
                }
                RentReceiptHelper.Instance.SelectedTenant = _selectedTenant;
                RentReceiptHelper.ShowDialog(new RentReceiptBaseWindow(WindowType.PREVIEW_RECEIPT));
                RentReceiptHelper.Instance.SelectedTenant = null; //Reset Selected Tenant
                _selectedTenant.UseSignature = false;
                RentReceiptHelper.Instance.OwnerEmailAdress = string.Empty;
                UtilityClass.TrackEvent("RentReceipt:Preview;Source:CreateReceipt");
            }
        }

        /// <summary>
        /// To Print
        /// </summary>
        private void OnPrint(object parameter)
        {
            if (_selectedTenant == null)
            {
                UtilityClass.ShowErrorMessage(RentReceiptResource.SelectTanant, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // PrintMode is on during the print and reset at the end whatever the dialog result, so
            // views bound to it change only for the print. The print-only payment and date
            // properties are filled from the tenant first.
            this.PrintMode = true;
            this.ModeOfPayementText = _selectedTenant.ModeOfPayementText;
            this.ModeOfPayment = _selectedTenant.ModeOfPayment;
            // The received date is the period end, as in the email.
            DateTime recvDate = Convert.ToDateTime(SelectedTenant.DateRentTill);
            this.RentRecvdDate = recvDate.ToShortDateString();
            PrintDialog prtDlg = new PrintDialog();
            bool? clicked = prtDlg.ShowDialog();

            if (clicked == true)
            {
                // The command parameter must be the element to print; Print then treats it as a
                // Border.
                FrameworkElement ele = parameter as FrameworkElement;
                if (ele != null)
                {
                    // When the chosen queue's full name equals PrintPDF.AMYUNIPRINTERNAME, the PDF
                    // printer is initialised and asked for a file name first. Printing happens
                    // only if both succeed, and the printer is uninitialised whenever
                    // initialisation succeeded.
                    bool amyuniSelected = (string.Compare(prtDlg.PrintQueue.FullName, PrintPDF.AMYUNIPRINTERNAME) == 0);
                    if (amyuniSelected)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        PrintPDF prtPDF = new PrintPDF();
                        if(prtPDF.InitializePrinter())
                        {
                            if (prtPDF.GetPDFFileName())
                            {
                                this.Print(prtDlg, ele);
                            }
                            prtPDF.UnInitializePrinter();
                        }
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    else
                    {
                        this.Print(prtDlg, ele);
                    }
                    // Tracked for every confirmed dialog with an element to print, whether or not
                    // the PDF steps succeeded.
                    UtilityClass.TrackEvent("RentReceipt:Print;Source:CreateRentReceipt");
                }
            }
            this.PrintMode = false;
        }

        /// <summary>
        /// Temporarily lays out the receipt Border to fit the printer's imageable area and prints
        /// it. It then restores the saved transform, border thickness, height and on-screen size.
        /// </summary>
        private void Print(PrintDialog prtDlg, FrameworkElement win)
        {
            // Retrieving Margins for use in ensuring that we retain fidelity between print and layout         
            Border thisBorder = win as Border;
            
            #region New

            Transform originalScale = thisBorder.LayoutTransform;

            Size area = new Size(thisBorder.ActualWidth, thisBorder.ActualHeight);
            double height = thisBorder.Height;
            Thickness thickness = thisBorder.BorderThickness;
            
            // The imageable area comes from the print ticket chosen in the dialog, in
            // device-independent units of 1/96 inch.
            System.Printing.PageImageableArea aa = prtDlg.PrintQueue.GetPrintCapabilities(prtDlg.PrintTicket).PageImageableArea;

            Size visualSize = new Size(aa.ExtentWidth, aa.ExtentHeight);
                       
            // The border is removed and the height is fixed at the current rendered height before
            // measuring against the page extent.
            thisBorder.BorderThickness = new Thickness(0);
            thisBorder.Height = win.ActualHeight;
            thisBorder.Measure(visualSize);

            // A zero origin is replaced by 50. With OriginWidth 0 and ExtentWidth 816, the content
            // starts at x 50 with width 766; with an origin of 48, it starts at 48 with width 768.
            double x = 50.00; //in case xOrigin is useless
            double xLocation = aa.OriginWidth > 0 ? aa.OriginWidth : x;
            double yLocation = aa.OriginHeight > 0 ? aa.OriginHeight : x;
            double adjustedWidth = aa.ExtentWidth - xLocation;
            double adjustedHeight = aa.ExtentHeight - yLocation;

            thisBorder.Arrange(new Rect(xLocation, yLocation, adjustedWidth, adjustedHeight));
           
            // Prints the passed element, which is the Border just arranged.
            prtDlg.PrintVisual(win, "Print Receipt");
            

            // To get back the original margins
            thisBorder.BorderThickness = thickness;
            // Restores the saved values and lays the Border out again at its original rendered
            // size, from the top-left corner.
            thisBorder.Height = height;

            thisBorder.LayoutTransform = originalScale;
            thisBorder.Measure(area);
            thisBorder.Arrange(new Rect(new Point(0, 0), area));

            #endregion
        }

        private void OnHelpCommand()
        {
            // The manager is resolved from the IoC container under the full name of
            // ICQWAppManager. It then opens the topic named by
            // Help.IDH_RPM_TASK_GenerateRentReceipt.
            IQWAppManager appService = IoC.Resolve<IQWAppManager>(typeof(ICQWAppManager).FullName);
            appService.OpenHelp(Help.IDH_RPM_TASK_GenerateRentReceipt);
        }

        /// <summary>
        /// Gets or sets OwnerName
        /// </summary>
        public string OwnerName
        {
            get
            {
                return _ownerName;
            }
            set
            {
                _ownerName = value;
                RaisePropertyChanged("OwnerName");
                // Each owner setter mirrors its value into the selected tenant's ReceiverAddress,
                // which must not be null. The extra RaisePropertyChanged calls that callers make
                // after these setters repeat a notification already sent.
                if (_selectedTenant != null)
                    _selectedTenant.ReceiverAddress.Name = _ownerName;
            }
        }

        /// <summary>
        /// Gets or sets OwnerPhoneNumber
        /// </summary>
        public string OwnerPhoneNumber
        {
            get
            {
                return _ownerPhoneNumber;
            }
            set
            {
                _ownerPhoneNumber = value;
                RaisePropertyChanged("OwnerPhoneNumber");
                if (_selectedTenant != null)
                    _selectedTenant.ReceiverAddress.PhoneNumber = _ownerPhoneNumber;
            }
        }

        /// <summary>
        /// Gets or sets OwnerAddrStreet
        /// </summary>
        public string OwnerAddrStreet
        {
            get
            {
                return _ownerAddrStreet;
            }
            set
            {
                _ownerAddrStreet = value;
                RaisePropertyChanged("OwnerAddrStreet");
                if (_selectedTenant != null)
                    _selectedTenant.ReceiverAddress.Street = _ownerAddrStreet;
            }
        }

        /// <summary>
        /// Gets or sets OwnerAddrCity
        /// </summary>
        public string OwnerAddrCity
        {
            get
            {
                return _ownerAddrCity;
            }
            set
            {
                _ownerAddrCity = value;
                RaisePropertyChanged("OwnerAddrCity");
                if (_selectedTenant != null)
                    _selectedTenant.ReceiverAddress.City = _ownerAddrCity;
            }
        }

        /// <summary>
        /// Gets or sets OwnerAddrState
        /// </summary>
        public string OwnerAddrState
        {
            get
            {
                return _ownerAddrState;
            }
            set
            {
                _ownerAddrState = value;
                RaisePropertyChanged("OwnerAddrState");
                if (_selectedTenant != null)
                    _selectedTenant.ReceiverAddress.State = _ownerAddrState;
            }
        }

        /// <summary>
        /// Gets or sets OwnerAddrZipCode
        /// </summary>
        public string OwnerAddrZipCode
        {
            get
            {
                return _ownerAddrZipCode;
            }
            set
            {
                _ownerAddrZipCode = value;
                RaisePropertyChanged("OwnerAddrZipCode");
                if (_selectedTenant != null)
                    _selectedTenant.ReceiverAddress.ZipCode = _ownerAddrZipCode;
            }
        }

        private void OnSelectModeOfPayment(object parameter)
        {
            // The parameter is a string holding the enum's numeric value; for example, "2" becomes
            // the ModeOfPayment whose value is 2. Switching the mode clears all four payment
            // texts. Each of those setters writes the tenant's single ModeOfPayementText, so that
            // text ends empty. Without a tenant, only ModeOfPaymentType changes.
            this.ModeOfPaymentType = (ModeOfPayment)Convert.ToInt16((string)parameter);
            if (_selectedTenant != null)
            {
                _selectedTenant.ModeOfPayment = this.ModeOfPaymentType;
                this.CashText = string.Empty;
                this.ChequeText = string.Empty;
                this.MoneyOrderText = string.Empty;
                this.OnlineTransferText = string.Empty;
                RaisePropertyChanged("CashText");
                RaisePropertyChanged("ChequeText");
                RaisePropertyChanged("MoneyOrderText");
                RaisePropertyChanged("OnlineTransferText");
            }
        }

        /// <summary>
        /// This method called when Save and Done is clicked
        /// </summary>
        private void OnSaveDone()
        {
            // IsSaved is set before Close so the closing handler does not prompt again.
            // DialogResult true tells the caller that the receipt was saved.
            if (Save())
            {
                this.IsSaved = true;
                _parentWindow.DialogResult = true;
                _parentWindow.Close();
            }
        }

        /// <summary>
        /// Returns false and changes nothing when validation fails. Otherwise it settles the
        /// tenant's SignatureRequestType and stores the tenant in
        /// RentReceiptHelper.Instance.SelectedTenant, which is how the saved receipt is handed
        /// back.
        /// </summary>
        private bool Save()
        {
            bool retValue = false;
            //Determine Signature
            if (ValidateControlContents())
            {
                // With the box checked, the shared SignatureData decides. A text or image
                // signature gives SIGN_ADD when AddToDB is set, else SIGN_UPDATE when Update is
                // set, else SIGN_UNKNOWN. A signature of neither kind gives SIGN_UNKNOWN, and no
                // signature at all gives SIGN_DELETE.
                if (AddSignatureCheck)
                {
                    _selectedTenant.Signature = RentReceiptHelper.Instance.SignatureData;
                    if (_selectedTenant.Signature != null)
                    {
                        if(_selectedTenant.Signature.UseText || _selectedTenant.Signature.UseImage)
                        {
                            _selectedTenant.UseSignature = true;
                            if (_selectedTenant.Signature.AddToDB)
                            {
                                _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_ADD;
                            }
                            else if (_selectedTenant.Signature.Update)
                            {
                                _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_UPDATE;
                            }
                            else
                            {
                                _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_UNKNOWN;

                            }
                            //Check if image and save the file in a local directory in temp folder. This will ensure the file can be accessed locally and remotely
                            if (_selectedTenant.Signature.UseImage && _selectedTenant.SignatureRequestType != SignatureRequestType.SIGN_UNKNOWN)
                            {
                                // For an added or updated image, the file is saved again under a
                                // new GUID name with the same extension in the temp folder. The
                                // signature then points at that copy and records the extension.
                                System.Drawing.Image imgSignature = System.Drawing.Image.FromFile(_selectedTenant.Signature.SignImagePath);
                                if (imgSignature != null)
                                {
                                    string fileExtension = Path.GetExtension(_selectedTenant.Signature.SignImagePath);
                                    string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + fileExtension);
                                    imgSignature.Save(filePath);
                                    _selectedTenant.Signature.SignImagePath = filePath;
                                    _selectedTenant.Signature.FileExtension = fileExtension;
                                }
                            }

                        }
                        else
                        {
                            _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_UNKNOWN;
                        }
                    }
                    else
                    {
                        _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_DELETE;
                    }
                }
                else
                {
                    // Unchecked: SIGN_DELETE survives only when OnDeleteSignature cleared the
                    // signature; every other case becomes SIGN_UNKNOWN.
                    if (_selectedTenant.Signature == null && _selectedTenant.SignatureRequestType == SignatureRequestType.SIGN_DELETE)
                    {
                        _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_DELETE;
                    }
                    else
                    {
                        _selectedTenant.SignatureRequestType = SignatureRequestType.SIGN_UNKNOWN;
                    }
                }

                RentReceiptHelper.Instance.SelectedTenant = _selectedTenant;
                retValue = true;
            }
            return retValue;
        }

        private bool ValidateControlContents()
        {
            // Checks in order and stops at the first failure, showing its message: no tenant, a
            // pending amount-format error, a missing due amount, then a missing paid amount. A
            // missing amount shows up as an empty string, so zero counts as present.
            bool retValue = true;
            if (_selectedTenant == null)
            {
                UtilityClass.ShowErrorMessage(RentReceiptResource.SelectTanant, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                retValue = false;
            }
            else if (ErrorCount > 0)
            {
                UtilityClass.ShowErrorMessage(RentReceiptResource.WrongAmountFormat, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                retValue = false;
            }
            else if (string.IsNullOrEmpty(_amountDue.ToString()))
            {
                UtilityClass.ShowErrorMessage(RentReceiptResource.AmountDueMissing, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                retValue = false;
            }
            else if (string.IsNullOrEmpty(_amountPaid.ToString()))
            {
                UtilityClass.ShowErrorMessage(RentReceiptResource.AmountPaidMissing, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                retValue = false;
            }
            return retValue;
        }

        #endregion OnSelectMethods

        /// <summary>
        /// Method to get first day of current month
        /// </summary>
        private DateTime FirstDayOfMonth()
        {
            // Uses the local clock, like every default date in this class.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }

        /// <summary>
        /// Method to get last day of current month
        /// </summary>
        private DateTime LastDayOfMonth()
        {
            // Takes the first of this month, adds one month and subtracts one day; for a 30-day
            // month this gives day 30.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// Starts the profile fetch on a BackgroundWorker and returns at once. IsBusy is set here
        /// without notification and cleared when the work finishes. Both the fetch and the fill run
        /// inside DoWork, on the worker thread.
        /// </summary>
        private void GetOwnerInfo()
        {
            IsBusy = true;
            BackgroundWorker saveFilesWorker = new BackgroundWorker();
            saveFilesWorker.DoWork += GetOwnerInfoCallBack;
            saveFilesWorker.RunWorkerAsync();
        }

        /// <summary>
        /// The order matters: the cache fields must be filled before they are copied into the
        /// tenants.
        /// </summary>
        private void GetOwnerInfoCallBack(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            GetOwnerInfoFromServer();
            FillOwnerInfoInTenantList();
        }

        /// <summary>
        /// Copies the cached profile into every tenant's receiver address, then into the owner
        /// properties when a tenant is already selected. Those setters update that tenant's address
        /// once more. If the fetch failed, the cache keeps its previous values, which are empty at
        /// first.
        /// </summary>
        private void FillOwnerInfoInTenantList()
        {
            IsBusy = false;
            foreach (TenantInfo tenant in Tenants)
            {
                tenant.ReceiverAddress.City = _city;
                tenant.ReceiverAddress.Name = _fullName;
                tenant.ReceiverAddress.PhoneNumber = _phoneNumber;
                tenant.ReceiverAddress.State = _state;
                tenant.ReceiverAddress.Street = _street;
                tenant.ReceiverAddress.ZipCode = _zip;
            }
            if (_selectedTenant != null)
            {
                this.OwnerAddrCity = _city;
                RaisePropertyChanged("OwnerAddrCity");

                this.OwnerName = _fullName;
                RaisePropertyChanged("OwnerName");

                this.OwnerPhoneNumber = _phoneNumber;
                RaisePropertyChanged("OwnerPhoneNumber");

                this.OwnerAddrStreet = _street;
                RaisePropertyChanged("OwnerAddrStreet");

                this.OwnerAddrState = _state;
                RaisePropertyChanged("OwnerAddrState");

                this.OwnerAddrZipCode = _zip;
                RaisePropertyChanged("OwnerAddrZipCode");
            }

            this.RaisePropertyChanged(()=>IsBusy);
            this.RaisePropertyChanged(() => TenantNames);
        }

        /// <summary>
        /// Fills the cache only when the request succeeds and returns a response. Each part is
        /// copied only if present, so a missing part keeps its previous value.
        /// </summary>
        private void GetOwnerInfoFromServer()
        {
            UserProfileInformation userResponse = new UserProfileInformation();
            UPSRestClientService upsApi = new UPSRestClientService();
            if (upsApi.GetUserProfileInformationRequest(out userResponse))
            {
                if (userResponse != null)
                {
                    if (userResponse.AddressInfo != null)
                    {
                        // Line1 and Line2 are joined by one space, so an empty Line2 leaves a
                        // trailing space.
                        _street = userResponse.AddressInfo.Line1 + " " + userResponse.AddressInfo.Line2;
                        _zip = userResponse.AddressInfo.ZipCode;
                        _city = userResponse.AddressInfo.City;
                        _state = userResponse.AddressInfo.State;
                    }

                    if(userResponse.PhoneInfo != null)
                    {
                        _phoneNumber = userResponse.PhoneInfo.Number;
                    }

                    if(userResponse.EmailInfo != null)
                    {
                        _ownerEmail = userResponse.EmailInfo.Address;
                    }
                    
                    // The name falls back in order: first and last name joined by a space, the
                    // first name alone, the last name alone, the address's full name, and finally
                    // the username.
                    if (!string.IsNullOrEmpty(userResponse.FirstName) && !string.IsNullOrEmpty(userResponse.LastName))
                    {
                        _fullName = userResponse.FirstName + " " + userResponse.LastName;
                    }
                    else if (!string.IsNullOrEmpty(userResponse.FirstName))
                    {
                        _fullName = userResponse.FirstName;
                    }
                    else if (!string.IsNullOrEmpty(userResponse.LastName))
                    {
                        _fullName = userResponse.LastName;
                    }
                    else if (userResponse.AddressInfo != null && !string.IsNullOrEmpty(userResponse.AddressInfo.FullName))
                    {
                        _fullName = userResponse.AddressInfo.FullName;
                    }
                    else
                    {
                        _fullName = userResponse.Username;
                    }
                }
            }
        }
    }
}
