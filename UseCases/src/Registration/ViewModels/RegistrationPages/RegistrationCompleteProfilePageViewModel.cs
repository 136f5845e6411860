/*
 * Drives the registration wizard page where the user completes name, address, state or province,
 * zip and phone before the product is registered. Most fields read and write straight through to
 * the RegistrationData object shared with the parent view model. The phone number is kept locally
 * and copied in standardized form only when saving. Each property change refreshes the forward
 * command, whose can-execute check revalidates the data. Executing it marks the main view model
 * busy and runs registration on a BackgroundWorker; on completion it clears busy, logs any failure
 * and moves to the page built by the supplied factory.
 */
using System;
using System.ComponentModel;
using Garmevo.Interface;
using Garmevo.Interface.App;
using System.Collections.Generic;
using Garmevo.Interface.Validation;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Collections.ObjectModel;
using UseCases.Registration.Helper;
using UseCases.Registration.Model;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// Relies on RegistrationWizardBase for ViewModelMain, RaisePropertyChanged, Error and
    /// PropertyValidators; the validators registered below read the properties of this same
    /// instance.
    /// </summary>
    public class RegistrationCompleteProfilePageViewModel : RegistrationWizardBase
    {
        /// <summary>
        /// Same object as the parent's RegistrationInformation, so edits made here are seen by the
        /// parent and by later pages.
        /// </summary>
        private readonly RegistrationData _data;
        /// <summary>
        /// Invoked only when saving completes, so the next page is created at that moment rather
        /// than when this page is constructed.
        /// </summary>
        private readonly Func<RegistrationWizardBase> _getNextPage;
        /// <summary>
        /// Filled once by SetStates; its first entry is always an empty string.
        /// </summary>
        private ObservableCollection<string> _states;
        /// <summary>
        /// Result of the latest validity check; change it only through IsFormValid so bindings are
        /// notified.
        /// </summary>
        private bool m_isformValid;
        /// <summary>
        /// The phone is held here so edits reach the shared data only after DoSaveProfile has
        /// standardized them.
        /// </summary>
        private string _phone;
        
        /// <summary>
        /// A single worker per page; the IsBusy check in CanNavigateForwardExecute keeps
        /// RunWorkerAsync from being called again while it is running, which would throw
        /// InvalidOperationException.
        /// </summary>
        readonly BackgroundWorker SaveProfileWorker = new BackgroundWorker();

        /// <summary>
        /// Initializes a new instance of <see cref="RegistrationCompleteProfilePageViewModel"/>.
        /// </summary>
        public RegistrationCompleteProfilePageViewModel(RegistrationViewModel vm, Func<RegistrationWizardBase> getNextPage) : base(vm)
        {
            // Nothing in this class lifts the closing restriction; CloseCleanup is empty.
            ViewModelMain.ShowGarmevoLogo = true;
            ViewModelMain.RestrictClosingGarmevo(true);
            _data = vm.RegistrationInformation;
            _getNextPage = getNextPage;
            // Subscribed before the assignments below, so setting State or PhoneNumber during
            // construction already runs OnDataPropertyChanged.
            PropertyChanged += OnDataPropertyChanged;

            // A stored address of "N/A" is cleared so the field starts empty and must be filled in
            // again.
            if (IsAddressPlaceholder(_data.Address))
            {
                _data.Address = null;
            }
            // Must come after _data is assigned, because SetStates reads _data.State.
            SetStates();
            // Seeds the local phone copy from the shared data; later edits stay local until
            // saving.
            PhoneNumber = _data.Phone;

            // DoSaveProfile runs on a worker thread and OnSaveProfileComplete after it finishes,
            // with any thrown exception passed in the completion arguments.
            SaveProfileWorker.DoWork += DoSaveProfile;
            SaveProfileWorker.RunWorkerCompleted += OnSaveProfileComplete;

            vm.DialogTitle = Resources.Strings.RegistrationResources.CompleteYourProfileLabel;
        }

        /// <summary>
        /// Exposes the shared data itself, so bindings can reach fields that have no wrapper
        /// property here.
        /// </summary>
        public RegistrationData RegistrationInformation { get { return _data; } }

        /// <summary>
        /// Determines whether the data we have is elligible to proceed.
        /// </summary>
        public bool IsFormValid
        {
            get { return m_isformValid; }
            set
            {
                // Raising only on an actual change avoids repeated notifications when
                // CheckRegistrationDataForError runs on every can-execute query.
                if (m_isformValid != value)
                {
                    m_isformValid = value;
                    RaisePropertyChanged(() => IsFormValid);
                }
            }
        }
        #region Properties

        public ObservableCollection<string> States
        {
            get { return _states; }
        }

        /// <summary>
        /// Like the other address fields, this writes through to the shared data and raises a
        /// notification only when the value differs.
        /// </summary>
        public string FirstName
        {
            get { return RegistrationInformation.FirstName; }
            set
            {
                if (RegistrationInformation.FirstName != value)
                {
                    RegistrationInformation.FirstName = value;
                    RaisePropertyChanged(() => FirstName);
                }
            }
        }

        public string LastName
        {
            get { return RegistrationInformation.LastName; }
            set
            {
                if (RegistrationInformation.LastName != value)
                {
                    RegistrationInformation.LastName = value;
                    RaisePropertyChanged(() => LastName);
                }
            }
        }

        public string Address
        {
            get { return RegistrationInformation.Address; }
            set
            {
                if (RegistrationInformation.Address != value)
                {
                    RegistrationInformation.Address = value;
                    RaisePropertyChanged(() => Address);
                }
            }
        }

        public string City
        {
            get { return RegistrationInformation.City; }
            set
            {
                if (RegistrationInformation.City != value)
                {
                    RegistrationInformation.City = value;
                    RaisePropertyChanged(() => City);
                }
            }
        }

        /// <summary>
        /// The value is expected to be one of the entries in States; SetStates resets it to the
        /// empty entry otherwise.
        /// </summary>
        public string State
        {
            get { return RegistrationInformation.State; }
            set
            {
                if (RegistrationInformation.State != value)
                {
                    RegistrationInformation.State = value;
                    RaisePropertyChanged(() => State);
                }
            }
        }

        public string Zip
        {
            get { return RegistrationInformation.Zip; }
            set
            {
                if (RegistrationInformation.Zip != value)
                {
                    RegistrationInformation.Zip = value;
                    RaisePropertyChanged(() => Zip);
                }
            }
        }

        /// <summary>
        /// Unlike the other fields, this does not touch _data.Phone; see DoSaveProfile.
        /// </summary>
        public string PhoneNumber
        {
            get { return _phone; }
            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    RaisePropertyChanged(() => PhoneNumber);
                }
            }
        }

        /// <summary>
        /// Trims and compares ignoring case: "  n/a " gives true, null gives false, and "N/A
        /// Street" gives false because it is not an exact match after trimming.
        /// </summary>
        public static bool IsAddressPlaceholder(string address)
        {
            return address != null && string.Equals(address.Trim(), "N/A", StringComparison.OrdinalIgnoreCase);
        }

        private void SetStates()
        {
            // A new collection on each call; the leading empty string provides a "nothing
            // selected" choice and is what an unmatched state is reset to.
            _states = new ObservableCollection<string>();
            _states.Add("");
               
            // US entries load when the US check passes, Canadian entries otherwise when the Canada
            // check passes; for any other country the list holds only the empty entry.
            if (ViewModelMain.MenuInterface.Country_US())
            {
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_ALABAMA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_ALASKA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_ARKANSAS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_AMERICAN_SAMOA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_ARIZONA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_CALIFORNIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_COLORADO);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_CONNECTICUT);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_COLUMBIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_DELAWARE);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_FLORIDA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_FEDERATED_STATES_OF_MICRONESIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_GEORGIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_GUAM);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_HAWAII);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_IOWA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_IDAHO);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_ILLINOIS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_INDIANA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_KANSAS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_KENTUCKY);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_LOUISIANA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MASSACHUSETTS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MARYLAND);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MAINE);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MARSHALL_ISLANDS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MICHIGAN);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MINNESOTA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MISSOURI);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NORTHERN_MARIANA_ISLANDS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MISSISSIPPI);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_MONTANA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NORTH_CAROLINA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NORTH_DAKOTA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NEBRASKA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NEW_HAMPSHIRE);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NEW_JERSEY);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NEW_MEXICO);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NEVADA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_NEW_YORK);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_OHIO);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_OKLAHOMA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_OREGON);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_PENNSYLVANIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_PUERTO_RICO);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_PALAU);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_RHODE_ISLAND);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_SOUTH_CAROLINA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_SOUTH_DAKOTA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_TENNESSEE);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_TEXAS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_UTAH);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_VIRGINIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_VIRGIN_ISLANDS);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_VERMONT);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_WASHINGTON);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_WISCONSIN);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_WEST_VIRGINIA);
                _states.Add(Resources.Strings.RegistrationResources.US_STATE_WYOMING);
            }
            else if (ViewModelMain.MenuInterface.Country_CA())
            {
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_ALBERTA);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_BRITISH_COLUMBIA);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_MANITOBA);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_NEW_BRUNSWICK);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_NEWFOUNDLAND_AND_LABRADOR);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_NOVA_SCOTIA);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_NORTHWEST_TERRITORIES);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_NUNAVUT);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_ONTARIO);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_PRINCE_EDWARD_ISLAND);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_QUEBEC);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_SASKATCHEWAN);
                _states.Add(Resources.Strings.RegistrationResources.CAN_STATE_YUKON);
            }

            // Any stored state not among the loaded entries, including null, becomes the empty
            // entry through the State setter, which writes it into _data and raises a change.
            if (_data.State == null || !_states.Contains(_data.State))
            {
                State = _states[0];
            }
        }
        #endregion

        protected override void InitializeWizardViewModel()
        {
            // Creating the command here makes its can-execute delegate available to the view once
            // the base class initializes the wizard page.
            InitializeCommandsAndRequests();
        }

        public override void CloseCleanup()
        {
        }
     
        /// <summary>
        /// Creates the actions and requests that this ViewModel needs to navigate properly.
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            // WPF-style command queries call CanNavigateForwardExecute, so validation is rerun
            // each time the button state is asked for.
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
        }

        private void DoSaveProfile(object sender, DoWorkEventArgs e)
        {
            // Copied because the validator takes the number by ref and may rewrite it in
            // standardized form.
            var std_num = PhoneNumber;
            // An empty or null result means valid, and only then is the standardized number
            // stored; on failure _data.Phone keeps its earlier value.
            if (string.IsNullOrEmpty(ValidationHelper.PhoneNumberValidator(ref std_num)))
                _data.Phone = std_num;

            // Runs on the worker thread; an exception thrown here reaches OnSaveProfileComplete as
            // the Error of the completion arguments.
            ViewModelMain.RegisterProduct();
        }

        private void OnSaveProfileComplete(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Cleared first so the busy state ends on both the success and the failure path.
            ViewModelMain.IsBusy = false;

            // Failure is either an exception from the worker or the UPSCallFailed flag; the logged
            // message prefers the exception text when both are present.
            if (runWorkerCompletedEventArgs.Error != null || ViewModelMain.UPSCallFailed)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("RegistrationCompleteProfilePageViewModel: failed to save user profile. " + 
                    (runWorkerCompletedEventArgs.Error != null ? runWorkerCompletedEventArgs.Error.Message : ViewModelMain.UPSErrorMessage));
            }

            // Navigation happens whether or not saving failed, so a failed registration is only
            // logged, not shown as blocking.
            ViewModelMain.NavigateForward(_getNextPage(), this);   
        }

        #region Properties
        public DelegateCommand NavigateForwardCommand { get; private set; }
        #endregion

        #region Command Actions

        public bool CanNavigateForwardExecute()
        {
            // Stops a second save from starting while the first is still running.
            if (SaveProfileWorker.IsBusy)
                return false;
            // Updates IsFormValid as a side effect before its value is returned.
            CheckRegistrationDataForError();
            return IsFormValid;
        }

        /// <summary>
        /// Navigates to the next page in the wizard.
        /// </summary> 
        private void OnNavigateForwardExecuted()
        {
            // Set before the worker starts; OnSaveProfileComplete clears it.
            ViewModelMain.IsBusy = true;
            
            SaveProfileWorker.RunWorkerAsync();//DoSaveProfile

            // The worker is now busy, so this re-query makes CanNavigateForwardExecute return
            // false and disables the forward action until the save ends.
            NavigateForwardCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Cancelling is never offered on this page.
        /// </summary>
        protected override bool CanCancelExecute()
        {
            return false;
        }

        private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an "Error" change forces revalidation here; every change, including field
            // edits, still refreshes the command, which revalidates through its can-execute check.
            if(e.PropertyName == "Error")
                CheckRegistrationDataForError();

            NavigateForwardCommand.RaiseCanExecuteChanged();
        }

        private void CheckRegistrationDataForError()
        {
            // Both levels must pass: the shared data's own check and this view model's Error text.
            if (_data.IsValid())
            {
                // If the validator finds an error in a property setter, the property
                // won't have an error but the view model as a whole will. Check here.
                IsFormValid = string.IsNullOrWhiteSpace(Error);
            }
            else
            {
                // Invalid shared data fails the form without consulting the view model's Error.
                IsFormValid = false;
            }
        }
        #endregion

        #region FPropertyValidations

        /// <summary>
        /// Initializes the list of <see cref="PropertyValidator{T}"/> objects that this view model will support and validate.
        /// </summary>
        protected sealed override void InitializePropertyValidators()
        {
            
            // Each entry ties one property name to a list of checks that return an error message,
            // or an empty result when the value is acceptable.
            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "FirstName", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidateFName
            }, "FirstName"));

            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "LastName", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidateLName
            }, "LastName"));

            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "Address", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidateAddress 
            }, "Address"));


            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "City", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidateCity 
            }, "City"));

            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "State", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidateState
            }, "State"));

            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "Zip", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidateZip
            }, "Zip"));

            // Validates the local phone copy, not _data.Phone, since the shared value is updated
            // only on save.
            PropertyValidators.Add(new PropertyValidator<RegistrationCompleteProfilePageViewModel>(this, "PhoneNumber", new List<Func<RegistrationCompleteProfilePageViewModel, string>>
            {
                ValidatePhoneNumber
            }, "PhoneNumber"));

        }

        #region Validate Methods

        private string ValidateFName(RegistrationCompleteProfilePageViewModel data)
        {
            // Reads through the view model property, so it checks the value held in the shared
            // data.
            return ValidationHelper.FNameValidator(data.FirstName);
        }

        private string ValidateLName(RegistrationCompleteProfilePageViewModel data)
        {
            return ValidationHelper.LNameValidator(data.LastName);
        }

        private string ValidateAddress(RegistrationCompleteProfilePageViewModel data)
        {
            return ValidationHelper.AddressValidator(data.Address);
        }

        private string ValidateCity(RegistrationCompleteProfilePageViewModel data)
        {
            return ValidationHelper.CityValidator(data.City);
        }

        private string ValidateState(RegistrationCompleteProfilePageViewModel data)
        {
            return ValidationHelper.StateValidator(data.State);
        }

        private string ValidateZip(RegistrationCompleteProfilePageViewModel data)
        {
            return ValidationHelper.ZipValidator(data.Zip);
        }

        private string ValidatePhoneNumber(RegistrationCompleteProfilePageViewModel data)
        {
            // Copied so any standardization done through the ref argument does not alter
            // PhoneNumber while it is being validated.
            var std_num = data.PhoneNumber;
            return ValidationHelper.PhoneNumberValidator(ref std_num);
        }
        #endregion
        #endregion
    }
}
