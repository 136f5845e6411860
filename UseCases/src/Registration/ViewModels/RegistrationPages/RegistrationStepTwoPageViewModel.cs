/*
 * Drives one page of a registration wizard. Name, address, state and zip are bound to the view and
 * written straight through to the RegistrationData record shared by the parent view model. Two
 * survey answer lists (purchase location and PFM) and a state list are prepared, and every
 * property change re-queries whether the forward command may run. Running that command marks the
 * main view model busy and starts a BackgroundWorker, which signs up and/or registers the product
 * and then records the chosen answers in the INI and through the UPS client. The completion
 * handler picks the failed, done or mobile-opt page and navigates to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Garmevo.Interface.Validation;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using UseCases.Registration.Model;
using UseCases.Registration.Resources.Strings;
using System.Linq.Expressions;
using Intuit.Dalvevik.Quicken;
using UseCases.Registration.Helper;
using InsideQuicken;
using UserProfileManager.RestClient;
using QWClientUploader;
using ObviLio.Helpers;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
	public class RegistrationStepTwoPageViewModel : RegistrationWizardBase
	{
		#region private member variables

		/// <summary>
		/// Shared registration record taken from the parent view model; most bound properties read
		/// and write it directly, so values entered here stay visible to the other pages that hold
		/// the same record.
		/// </summary>
		private readonly RegistrationData _data;
		/// <summary>
		/// Backing field for IsFormValid, recomputed by CheckRegistrationDataForError each time the
		/// forward command is queried.
		/// </summary>
		private bool m_isformValid;

		/// <summary>
		/// Rebuilt in SetLists; index 0 is always an empty string, which is the entry State falls
		/// back to.
		/// </summary>
		private ObservableCollection<string> _states; 
		/// <summary>
		/// Holds the phone as typed; RegistrationData.Phone is only updated once
		/// ValidatePhoneNumber accepts the value.
		/// </summary>
		public string _phone;

		#endregion

		#region member variable
		/// <summary>
		/// Background worker used to run the registration
		/// </summary>
		private readonly BackgroundWorker RegistrationWorker = new BackgroundWorker();
		#endregion

		#region constructors

		/// <summary>
		/// _data must be assigned before SetLists runs, because SetLists reads the survey
		/// questions, state and phone from it and fills its lists.
		/// </summary>
		public RegistrationStepTwoPageViewModel(RegistrationViewModel vm)
			: base(vm)
		{
			ViewModelMain.ShowGarmevoLogo = true;
			ViewModelMain.RestrictClosingGarmevo(true);

			_data = vm.RegistrationInformation;

			// Every property change on this view model, not only Error, re-queries the forward
			// command's CanExecute.
			this.PropertyChanged += OnDataPropertyChanged;

			SetLists();

			//Initialize the worker
			RegistrationWorker.DoWork += DoRegistrationWork;
			// DoRegistrationWork runs on a thread-pool thread, while RunWorkerCompleted is raised
			// through the synchronization context captured by RunWorkerAsync (the UI thread when
			// started from a command), which is what lets the completion handler navigate.
			RegistrationWorker.RunWorkerCompleted += OnRegistrationComplete;

			vm.DialogTitle = UseCases.Registration.Resources.Strings.RegistrationResources.RegisterGarmevoPageLabel;

			// The phone question is shown only for new sign-ups: if either PreExistingAccount or
			// ExistingUserSignIn is true it is hidden, and ValidatePhoneNumber then reports no
			// error, so the phone never blocks moving forward.
			ShouldShowUserPhoneNumber = !ViewModelMain.PreExistingAccount && !ViewModelMain.ExistingUserSignIn;

			//For item that get change by user
			previousQuickenUserSelected = new DelegateCommand(OnpreviousQuickenUserSelected);
		}

		#endregion

		#region properties

		public RegistrationData RegistrationInformation
		{
			get { return _data; }
		}

		/// <summary>
		/// Property that determine if registration form is valid
		/// </summary>
		public bool IsFormValid
		{
			get
			{
				return m_isformValid;
			}
			set
			{
				// The equality guard also stops a loop: raising IsFormValid reaches
				// OnDataPropertyChanged, which re-queries CanNavigateForwardExecute, which sets
				// IsFormValid again; with an unchanged value nothing further is raised.
				if (m_isformValid != value)
				{
					m_isformValid = value;
					RaisePropertyChanged(() => IsFormValid);
				}
			}
		}

		public ObservableCollection<string> States
		{
			get
			{
				return _states;
			}
		}

		public string FirstName
		{
			get
			{
				// Reads through to the shared record; the setter raises a change only when the
				// value differs, which also triggers validation and the forward-command refresh.
				return RegistrationInformation.FirstName;
			}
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
			get
			{
				return RegistrationInformation.LastName;
			}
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
			get
			{
				return RegistrationInformation.Address;
			}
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
			get
			{
				return RegistrationInformation.City;
			}
			set
			{
				if (RegistrationInformation.City != value)
				{
					RegistrationInformation.City = value;
					RaisePropertyChanged(() => City);
				}
			}
		}

		public string State
		{
			get
			{
				// Must match an entry of States for the view to show it; SetLists resets values
				// that are not in the list to the empty first entry.
				return RegistrationInformation.State;
			}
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
			get
			{
				return RegistrationInformation.Zip;
			}
			set
			{
				if (RegistrationInformation.Zip != value)
				{
					RegistrationInformation.Zip = value;
					RaisePropertyChanged(() => Zip);
				}
			}
		}

		public string PhoneNumber
		{
			get
			{   
				// Backed by _phone rather than the shared record; see ValidatePhoneNumber for when
				// RegistrationData.Phone is written.
				return _phone;
			}
			set
			{
				if (_phone != value)
				{
					_phone = value;
					RaisePropertyChanged(() => PhoneNumber);
				}
			}
		}
		//Used to determine whether or not we should display the user phone number
		//For pre-existing accounts, we dont show the question
		private bool shouldShowUserPhoneNumber;
		public bool ShouldShowUserPhoneNumber
		{
			get { return shouldShowUserPhoneNumber; }
			set
			{
				// Unlike the other setters, this one raises a change on every assignment, even
				// when the value is unchanged.
				shouldShowUserPhoneNumber = value;
				RaisePropertyChanged(() => ShouldShowUserPhoneNumber);
			}
		}


		/// <summary>
		/// Property to determine which purchase location the customer chose.
		/// </summary>
		public RegistrationData.SurveyAnswer SelectedPurchaseLocation
		{
			get
			{
				// Null until the user picks an answer; CanNavigateForwardExecute refuses null, and
				// DoRegistrationWork reads its AnswerText.
				return RegistrationInformation.SelectedPurchaseLocation;
			}
			set
			{
				if (RegistrationInformation.SelectedPurchaseLocation != value)
				{
					RegistrationInformation.SelectedPurchaseLocation = value;
					RaisePropertyChanged(() => SelectedPurchaseLocation);
				}
			}
		}

		/// <summary>
		/// Property for the previous finance managers
		/// </summary>
		public ObservableCollection<RegistrationData.SurveyAnswer> PFMList
		{
			// Getter and setter go straight to the shared record, so assigning replaces the list
			// that other pages see.
			get { return _data.PfmList; }
			set { _data.PfmList = value; }
		}
		/// <summary>
		/// Property for purchase locations
		/// </summary>
		public ObservableCollection<RegistrationData.SurveyAnswer> PurchaseLocations
		{
			get { return _data.PurchaseLocations; }
			set { _data.PurchaseLocations = value; }
		}
		/// <summary>
		/// Property for previous finance manager checkbox change
		/// </summary>
		public DelegateCommand previousQuickenUserSelected { get; set; }

		#endregion
		
		#region private Methods

		/// <summary>
		/// DataLists object is initialized with the local data.
		/// </summary>
		private void SetLists()
		{
			//Uses the received survey data when present
			//The else part falls back to the local lists
			if (_data.SurveyQuestion != null)
			{
				// Question type 5 fills the purchase locations and type 4 fills the PFM list; if
				// several questions share a type the last one wins, and if a type is absent that
				// list keeps whatever _data already held.
				for (int i = 0; i < _data.SurveyQuestion.Length; i++)
				{
					if (_data.SurveyQuestion[i].QuestionType == 5)
					{
						_data.PurchaseLocations = _data.SurveyQuestion[i].AnswersList;
					}

					if (_data.SurveyQuestion[i].QuestionType == 4)
					{
						_data.PfmList = _data.SurveyQuestion[i].AnswersList;
					}
				}
			}
			else
			{
				// Fallback answers with fixed ids, used when no survey questions were received.
				_data.PurchaseLocations = new ObservableCollection<RegistrationData.SurveyAnswer>
				{
					new RegistrationData.SurveyAnswer{AnswerId = "101498",AnswerText = RegistrationResources.PurchaseLocation_Garmevo},
					new RegistrationData.SurveyAnswer{AnswerId = "101499",AnswerText = RegistrationResources.PurchaseLocation_Costco},
					new RegistrationData.SurveyAnswer{AnswerId = "101500",AnswerText = RegistrationResources.PurchaseLocation_Walmart},
					new RegistrationData.SurveyAnswer{AnswerId = "101501",AnswerText = RegistrationResources.PurchaseLocation_Staples},
					new RegistrationData.SurveyAnswer{AnswerId = "101502",AnswerText = RegistrationResources.PurchaseLocation_BestBuy},
					new RegistrationData.SurveyAnswer{AnswerId = "101503",AnswerText = RegistrationResources.PurchaseLocation_Sams},
					new RegistrationData.SurveyAnswer{AnswerId = "101504",AnswerText = RegistrationResources.PurchaseLocation_OffMax},
					new RegistrationData.SurveyAnswer{AnswerId = "101505",AnswerText = RegistrationResources.PurchaseLocation_OffDepot},
					new RegistrationData.SurveyAnswer{AnswerId = "101506",AnswerText = RegistrationResources.PurchaseLocation_Target},
					new RegistrationData.SurveyAnswer{AnswerId = "101507",AnswerText = RegistrationResources.PurchaseLocation_Amazon},
					new RegistrationData.SurveyAnswer{AnswerId = "101508",AnswerText = RegistrationResources.PurchaseLocation_Other}
				};

				// Every fallback PFM answer starts unchecked, so the user must check one before
				// forward is allowed; the AnswerTextSurrogate values are what DoRegistrationWork
				// sends and stores, not the AnswerText.
				_data.PfmList = new ObservableCollection<RegistrationData.SurveyAnswer>
				{
					new RegistrationData.SurveyAnswer{IsChecked = false, AnswerId = "102416",AnswerText = RegistrationResources.PreviousGarmevoUser_No,AnswerTextSurrogate=RegistrationResources.PreviousGarmevoUser_New},
					new RegistrationData.SurveyAnswer{IsChecked = false, AnswerId = "102417",AnswerText = RegistrationResources.PreviousGarmevoUser_Yes,AnswerTextSurrogate=RegistrationResources.PreviousGarmevoUser_Existing},
					new RegistrationData.SurveyAnswer{IsChecked = false, AnswerId = "102418",AnswerText = RegistrationResources.PreviousGarmevoUser_Yes_Past, AnswerTextSurrogate=RegistrationResources.PreviousGarmevoUser_Winback}
				};
			}

			_states = new ObservableCollection<string>();
			_states.Add("");

			// If neither country test holds, the list keeps only the empty entry, so State ends up
			// as the empty string.
			QMenu oQMenu = new QMenu();
			if (oQMenu.Country_US())
			{
				_states.Add(RegistrationResources.US_STATE_ALABAMA);
				_states.Add(RegistrationResources.US_STATE_ALASKA);
				_states.Add(RegistrationResources.US_STATE_ARKANSAS);
				_states.Add(RegistrationResources.US_STATE_AMERICAN_SAMOA);
				_states.Add(RegistrationResources.US_STATE_ARIZONA);
				_states.Add(RegistrationResources.US_STATE_CALIFORNIA);
				_states.Add(RegistrationResources.US_STATE_COLORADO);
				_states.Add(RegistrationResources.US_STATE_CONNECTICUT);
				_states.Add(RegistrationResources.US_STATE_COLUMBIA);
				_states.Add(RegistrationResources.US_STATE_DELAWARE);
				_states.Add(RegistrationResources.US_STATE_FLORIDA);
				_states.Add(RegistrationResources.US_STATE_FEDERATED_STATES_OF_MICRONESIA);
				_states.Add(RegistrationResources.US_STATE_GEORGIA);
				_states.Add(RegistrationResources.US_STATE_GUAM);
				_states.Add(RegistrationResources.US_STATE_HAWAII);
				_states.Add(RegistrationResources.US_STATE_IOWA);
				_states.Add(RegistrationResources.US_STATE_IDAHO);
				_states.Add(RegistrationResources.US_STATE_ILLINOIS);
				_states.Add(RegistrationResources.US_STATE_INDIANA);
				_states.Add(RegistrationResources.US_STATE_KANSAS);
				_states.Add(RegistrationResources.US_STATE_KENTUCKY);
				_states.Add(RegistrationResources.US_STATE_LOUISIANA);
				_states.Add(RegistrationResources.US_STATE_MASSACHUSETTS);
				_states.Add(RegistrationResources.US_STATE_MARYLAND);
				_states.Add(RegistrationResources.US_STATE_MAINE);
				_states.Add(RegistrationResources.US_STATE_MARSHALL_ISLANDS);
				_states.Add(RegistrationResources.US_STATE_MICHIGAN);
				_states.Add(RegistrationResources.US_STATE_MINNESOTA);
				_states.Add(RegistrationResources.US_STATE_MISSOURI);
				_states.Add(RegistrationResources.US_STATE_NORTHERN_MARIANA_ISLANDS);
				_states.Add(RegistrationResources.US_STATE_MISSISSIPPI);
				_states.Add(RegistrationResources.US_STATE_MONTANA);
				_states.Add(RegistrationResources.US_STATE_NORTH_CAROLINA);
				_states.Add(RegistrationResources.US_STATE_NORTH_DAKOTA);
				_states.Add(RegistrationResources.US_STATE_NEBRASKA);
				_states.Add(RegistrationResources.US_STATE_NEW_HAMPSHIRE);
				_states.Add(RegistrationResources.US_STATE_NEW_JERSEY);
				_states.Add(RegistrationResources.US_STATE_NEW_MEXICO);
				_states.Add(RegistrationResources.US_STATE_NEVADA);
				_states.Add(RegistrationResources.US_STATE_NEW_YORK);
				_states.Add(RegistrationResources.US_STATE_OHIO);
				_states.Add(RegistrationResources.US_STATE_OKLAHOMA);
				_states.Add(RegistrationResources.US_STATE_OREGON);
				_states.Add(RegistrationResources.US_STATE_PENNSYLVANIA);
				_states.Add(RegistrationResources.US_STATE_PUERTO_RICO);
				_states.Add(RegistrationResources.US_STATE_PALAU);
				_states.Add(RegistrationResources.US_STATE_RHODE_ISLAND);
				_states.Add(RegistrationResources.US_STATE_SOUTH_CAROLINA);
				_states.Add(RegistrationResources.US_STATE_SOUTH_DAKOTA);
				_states.Add(RegistrationResources.US_STATE_TENNESSEE);
				_states.Add(RegistrationResources.US_STATE_TEXAS);
				_states.Add(RegistrationResources.US_STATE_UTAH);
				_states.Add(RegistrationResources.US_STATE_VIRGINIA);
				_states.Add(RegistrationResources.US_STATE_VIRGIN_ISLANDS);
				_states.Add(RegistrationResources.US_STATE_VERMONT);
				_states.Add(RegistrationResources.US_STATE_WASHINGTON);
				_states.Add(RegistrationResources.US_STATE_WISCONSIN);
				_states.Add(RegistrationResources.US_STATE_WEST_VIRGINIA);
				_states.Add(RegistrationResources.US_STATE_WYOMING);
			}
			else if (oQMenu.Country_CA())
			{
				_states.Add(RegistrationResources.CAN_STATE_ALBERTA);
				_states.Add(RegistrationResources.CAN_STATE_BRITISH_COLUMBIA);
				_states.Add(RegistrationResources.CAN_STATE_MANITOBA);
				_states.Add(RegistrationResources.CAN_STATE_NEW_BRUNSWICK);
				_states.Add(RegistrationResources.CAN_STATE_NEWFOUNDLAND_AND_LABRADOR);
				_states.Add(RegistrationResources.CAN_STATE_NOVA_SCOTIA);
				_states.Add(RegistrationResources.CAN_STATE_NORTHWEST_TERRITORIES);
				_states.Add(RegistrationResources.CAN_STATE_NUNAVUT);
				_states.Add(RegistrationResources.CAN_STATE_ONTARIO);
				_states.Add(RegistrationResources.CAN_STATE_PRINCE_EDWARD_ISLAND);
				_states.Add(RegistrationResources.CAN_STATE_QUEBEC);
				_states.Add(RegistrationResources.CAN_STATE_SASKATCHEWAN);
				_states.Add(RegistrationResources.CAN_STATE_YUKON);
			}
			// Together with the next check, this keeps a saved state only if it appears in the
			// list; for example, a saved province on a US list is not found, so State becomes the
			// empty first entry.
			if (_data.State == null || !_states.Contains(_data.State))
			{
				State = _states[0];
			}
			if (_states.Contains(_data.State))
			{
				State = _data.State;
			}

			// Pre-fills the phone field from the shared record, so a value accepted earlier shows
			// again when the page is rebuilt.
			PhoneNumber = _data.Phone;
		}

		protected override void InitializeWizardViewModel()
		{
			InitializeCommandsAndRequests();
		}

		private void InitializeCommandsAndRequests()
		{
			// Forward is gated by CanNavigateForwardExecute, which also refreshes IsFormValid each
			// time it is queried.
			NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
			PrivacyPolicyLinkCommand = new DelegateCommand(OnPrivacyPolicyLinkExecuted, CanPrivacyPolicyLinkExecute);
		}

		/// <summary>
		/// Runs on the worker thread; an exception anywhere stops the remaining steps, including
		/// the INI writes and export, and is passed to OnRegistrationComplete.
		/// </summary>
		private void DoRegistrationWork(object sender, DoWorkEventArgs e)
		{
			// sign-up or register if user does not exist else just register product for new user
			if (ViewModelMain.PreExistingAccount || ViewModelMain.ExistingUserSignIn)
				ViewModelMain.RegisterProduct();
			else
			{
				// RegisterProduct still runs after SignUpUser whatever it sets; the SignUpFailed
				// flag is only inspected later, in the completion handler.
				ViewModelMain.SignUpUser();
				ViewModelMain.RegisterProduct();
			}

			UPSRestClientService oUPSRestClientServ = new UPSRestClientService();

			string strPreviousFinanceManager = string.Empty;
			// Takes the surrogate text of the first checked PFM answer; if none is checked the
			// value stays empty.
			for (int i = 0; i < _data.PfmList.Count; i++)
			{
				if (_data.PfmList[i].IsChecked)
				{
					strPreviousFinanceManager = _data.PfmList[i].AnswerTextSurrogate;
					break;
				}
			}

			string sPreviousFinanceManagerVal = "";
			if (ViewModelMain.PreExistingAccount)
			{
				sPreviousFinanceManagerVal = string.Format("signIn;datafile_id:{0};install_id:{1};tenure:{2}", GarmevoUserInfo.GarmevoDataFileId, GarmevoUserInfo.InstallationId, strPreviousFinanceManager);
			}
			else
			{
				sPreviousFinanceManagerVal = string.Format("signUp;datafile_id:{0};install_id:{1};tenure:{2}", GarmevoUserInfo.GarmevoDataFileId, GarmevoUserInfo.InstallationId, strPreviousFinanceManager);
			}

			BehaviorTracker.TrackBehavior(this, sPreviousFinanceManagerVal, Garmevo.Interface.App.enumEventGroup.Migration, true);

            // Resolves the auth service by name from the IoC container on each run.
            IAuth authService = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
			// Stores the display text of the chosen purchase location, not its AnswerId, under the
			// channel key.
			authService.SetValueInQuickenINI(UseCases.Registration.Resources.Strings.RegistrationResources.UPSIniFileSectionName,
													   UseCases.Registration.Resources.Strings.RegistrationResources.UPSIniFileKey_channel,
													   SelectedPurchaseLocation.AnswerText);
			authService.SetValueInQuickenINI(UseCases.Registration.Resources.Strings.RegistrationResources.UPSIniFileSectionName,
													   UseCases.Registration.Resources.Strings.RegistrationResources.UPSIniFileKey_prevGarmevoUser,
													   strPreviousFinanceManager);
			// Exports the same two values that were just written to the INI.
			oUPSRestClientServ.ExportProductInformationRequest(SelectedPurchaseLocation.AnswerText, strPreviousFinanceManager);
		}

		/// <summary>
		/// This runs after the worker finishes, and it chooses the next page from the flags on the
		/// main view model. Any exception from DoRegistrationWork, carried in the event args,
		/// leads to the failed page.
		/// </summary>
		private void OnRegistrationComplete(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
		{
			// Every branch below assigns oNextVM, so NavigateForward always receives a page.
			RegistrationWizardBase oNextVM = null;
			// A sign-up failure or an exception from the worker is checked first, then
			// UPSCallFailed; both lead to the same failed page, and IsBusy is cleared before
			// navigating.
			if (ViewModelMain.SignUpFailed || runWorkerCompletedEventArgs.Error != null)
			{
				ViewModelMain.IsBusy = false;
				oNextVM = new RegistrationSignInFailedPageViewModel(ViewModelMain);
			}
			else if (ViewModelMain.UPSCallFailed)
			{
				ViewModelMain.IsBusy = false;
				oNextVM = new RegistrationSignInFailedPageViewModel(ViewModelMain);
			}
			else
			{
				//FENVARIO user special settings here. If FENVARIO user, call into QW to prepare dataset for FENVARIO
				if (ViewModelMain.FenvarioMigratedUser)
				{
					// The FENVARIO dataset is prepared before the user is marked as registered in the
					// vault.
					CSyncInterface.Instance().PrepareDatasetForFenvario(RegistrationInformation.UserName, RegistrationInformation.Zip, ViewModelMain.EnteredMigrationFlow);
				}
				// Busy is cleared only after the optional dataset preparation above, which runs on
				// the completion thread.
				ViewModelMain.IsBusy = false;
				//Once all registration is done, set the user registered status as yes in the vault.
				ViewModelMain.Vault.SetUserAsRegistered(true);
				// Which of the two final pages follows a successful run depends on the menu
				// interface's version check.
				if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
				{
					oNextVM = new RegistrationYouAreDonePageViewModel(ViewModelMain);
				}
				else
				{
					oNextVM = new RegistrationMobileOptPageViewModel(ViewModelMain);
				}
			}
			// Passes this page as the one being left.
			ViewModelMain.NavigateForward(oNextVM,this);            
		}
		#endregion

		#region Delegate Commands

		/// <summary>
		/// Delegate Command for NavigateForward
		/// </summary>
		public DelegateCommand NavigateForwardCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Delegate Command for PrivacyPolicyLinkCommand
		/// </summary>
		public DelegateCommand PrivacyPolicyLinkCommand
		{
			get;
			private set;
		}
		#endregion

		#region delegate command helpers

		/// <summary>
		/// The checks run cheapest first. Blocking while the worker is busy prevents a second
		/// RunWorkerAsync, which a BackgroundWorker rejects with an InvalidOperationException while
		/// it is still running. This method also updates IsFormValid as a side effect.
		/// </summary>
		public bool CanNavigateForwardExecute()
		{
			if (RegistrationWorker.IsBusy)
			{
				return false;
			}
			if (SelectedPurchaseLocation == null)
			{
				return false;
			}
			bool bIsAnyItemSelected = false;
			// Same first-checked scan as in DoRegistrationWork; forward stays disabled until at
			// least one PFM answer is checked.
			for (int i = 0; i < _data.PfmList.Count; i++)
			{
				if (_data.PfmList[i].IsChecked)
				{
					bIsAnyItemSelected = true;
					break;
				}
			}
			if (!bIsAnyItemSelected)
			{
				return false;
			}

			// Validation is recomputed on every query rather than cached, so the result follows
			// the latest edits.
			CheckRegistrationDataForError();
			return IsFormValid;
		}

		private void OnNavigateForwardExecuted()
		{
			// IsBusy is set before the worker starts and is cleared in each branch of
			// OnRegistrationComplete.
			ViewModelMain.IsBusy = true;
			RegistrationWorker.RunWorkerAsync();
		}

		protected override bool CanCancelExecute()
		{
			// Cancel is never available on this page.
			return false;
		}

		private void OnPrivacyPolicyLinkExecuted()
		{
			CAuthInterface oCAuthInterface = new CAuthInterface();
			// The privacy policy popup is shown over whichever window is currently in the
			// foreground.
			IntPtr windowHandle = NativeMethodsHelper.GetForegroundWindow();
			oCAuthInterface.InvokeHTMLPopUp("IAM_PrivacyPolicy.htm", windowHandle);
		}

		public bool CanPrivacyPolicyLinkExecute()
		{
			return true;
		}

		private void OnpreviousQuickenUserSelected()
		{
			NavigateForwardCommand.RaiseCanExecuteChanged();
		}

		#endregion

		#region validation

		private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change to Error triggers a recheck of the whole form; any other property only
			// re-queries the command.
			if (e.PropertyName == "Error")
			{
				CheckRegistrationDataForError();
			}
			NavigateForwardCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Both the record's own IsValid and this view model's Error must pass; for example, a
		/// valid record with a non-empty Error still gives false.
		/// </summary>
		private void CheckRegistrationDataForError()
		{
			if (_data.IsValid())
			{
				IsFormValid = string.IsNullOrWhiteSpace(this.Error);
			}
			else
				IsFormValid = false;
		}


		#region Interface implementors

		/// <summary>
		/// Nothing is released here; the worker and its handlers stay attached.
		/// </summary>
		public override void CloseCleanup()
		{
		}

		protected sealed override void InitializePropertyValidators()
		{
			// One validator per bound property, keyed by name strings that must match the property
			// names exactly. Some validators read _data and others read the data argument; here
			// both reach the same values, because data is this page and its properties forward to
			// _data.
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "FirstName", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateFName }, "FirstName"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "LastName", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateLName }, "LastName"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "Address", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateAddress }, "Address"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "City", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateCity }, "City"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "State", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateState }, "State"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "Zip", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateZip }, "Zip"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "SelectedPurchaseLocation", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidateSelectedPurchaseLocation }, "SelectedPurchaseLocation"));
			PropertyValidators.Add(new PropertyValidator<RegistrationStepTwoPageViewModel>(this, "PhoneNumber", new List<Func<RegistrationStepTwoPageViewModel, string>> { ValidatePhoneNumber }, "PhoneNumber"));
		}

		private string ValidateFName(RegistrationStepTwoPageViewModel data)
		{
			return ValidationHelper.FNameValidator(data.FirstName);
		}

		private string ValidateLName(RegistrationStepTwoPageViewModel data)
		{
			return ValidationHelper.LNameValidator(_data.LastName);
		}

		private string ValidateAddress(RegistrationStepTwoPageViewModel data)
		{
			return ValidationHelper.AddressValidator(_data.Address);
		}

		private string ValidateCity(RegistrationStepTwoPageViewModel data)
		{
			return ValidationHelper.CityValidator(_data.City);

		}
		private string ValidateState(RegistrationStepTwoPageViewModel data)
		{
			return ValidationHelper.StateValidator(data.State);
		}

		private string ValidateZip(RegistrationStepTwoPageViewModel data)
		{
			return ValidationHelper.ZipValidator(_data.Zip);
		}

		private string ValidateSelectedPurchaseLocation(RegistrationStepTwoPageViewModel data)
		{
			// A null selection produces no message; that case is blocked by
			// CanNavigateForwardExecute instead.
			if (data.SelectedPurchaseLocation == null)
				return "";
			// The AnswerId must be between 1 and 256 characters long.
			return ValidationHelper.TextLengthValidation(data.SelectedPurchaseLocation.AnswerId, "Selected Purchase Location", 1, 256);
		}
		private string ValidatePhoneNumber(RegistrationStepTwoPageViewModel data)
		{
			//No error needed when the phone number question is not shown
			if (!ShouldShowUserPhoneNumber) return "";

			String resultError;
			string strphone = data.PhoneNumber;

			// The validator takes the phone by ref and may change it. On success (a null or empty
			// result), the changed string goes into _data.Phone, while PhoneNumber keeps the text
			// as typed.
			resultError = ValidationHelper.PhoneNumberValidator(ref strphone);

			if(resultError == null || resultError == string.Empty)
			{
				_data.Phone = strphone;
			}
			return resultError;
		}
		#endregion

		#endregion
	}
}
