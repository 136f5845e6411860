/*
 * Collects what a registration form gathers: the password pairs as SecureString, a security
 * question and answer, the user's name, address and phone, and the answers to a survey. Most
 * setters store the value and then call RaisePropertyChanged from ViewModelBase. GetSignUpRequest
 * builds a new SignUpRequest from all of this, including the password. GetRegistrationRequest
 * writes the same data into a UserProfileInformation that the caller supplies.
 * GetSignUpRequestWithBasicInformation sends only the username, the email and the challenge
 * question, and IsValid and AreAddressFieldsValid check the form fields before a request is built.
 * In both request paths the region flag chooses between the US and Canadian country strings.
 */
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Security;
using UseCases.Registration.Resources.Strings;
using UserProfileManager.RestClient.RequestObjects;

namespace UseCases.Registration.Model
{
    /// <summary>
    /// The base class supplies RaisePropertyChanged, which every notifying setter here calls after
    /// it writes its field.
    /// </summary>
    public class RegistrationData : ViewModelBase
    {
        #region Private Data Variables
        private string selectedSecurityQuestion;
        //Store Password temporarily 
        SecureString password;
        /// <summary>
        /// The confirm and vault passwords are held beside Password, but only Password is put into
        /// a request in this file.
        /// </summary>
        SecureString confpassword;
        SecureString vaultpassword;
        SecureString vaultconfpassword;
        private string email;
        private string userName;
        private string sqanswer;
        private string firstName;
        private string lastName;
        private string address;
        private string phone;
        private string city;
        private string state;
        private string zip;
        /// <summary>
        /// These survey flags are independent booleans, so any combination, including None together
        /// with others, can be true at once.
        /// </summary>
        private bool quicken;
        private bool mint;
        private bool onlineBanking;
        private bool spreadsheet;
        private bool paper;
        private bool msMoney;
        private bool other;
        private bool none;
        private bool issynch;

        /// <summary>
        /// This field backs SelectedPurchaseLocation, which normally holds one entry from
        /// PurchaseLocations, though the setter does not check that.
        /// </summary>
        SurveyAnswer selectedLocation;

        #endregion


        #region Constructor/Destructor

        public RegistrationData()
        {
            // A fresh instance marks email, phone and address as primary, and both request
            // builders copy these flags unchanged unless they are set to false first.
            this.EmailIsPrimary = true;
            this.PhoneIsPrimary = true;
            this.AddressIsPrimary = true;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// This is an auto-property, so replacing the whole collection raises no change
        /// notification, unlike the properties whose setters call RaisePropertyChanged.
        /// </summary>
        public ObservableCollection<SurveyAnswer> PfmList { get; set; }

        //Getting sequnce of characters to secure passwrod 
        public SecureString Password 
        {
            get
            { 
                return password; 
            }
            set 
            {
                // The setter keeps the caller's SecureString reference, so disposing or clearing
                // that object elsewhere also affects the value read here.
                password = value;
                this.RaisePropertyChanged<SecureString>(() => this.Password);
            }
        }
        //Getting sequnce of characters to secure passwrod 
        public SecureString ConfirmedPassword 
        {
            get 
            {
                return confpassword;
            }
            set
            {
                confpassword = value;
                this.RaisePropertyChanged<SecureString>(() => this.ConfirmedPassword);
            }
        }

        //Getting sequnce of characters to secure passwrod 
        public SecureString VaultPassword
        {
            get
            {
                return vaultpassword;
            }
            set
            {
                // The vault password has its own backing field and notification, kept apart from
                // the sign-up Password.
                vaultpassword = value;
                this.RaisePropertyChanged<SecureString>(() => this.VaultPassword);
            }
        }

        //Getting sequnce of characters to secure passwrod 
        public SecureString VaultConfirmedPassword
        {
            get
            {
                return vaultconfpassword;
            }
            set
            {
                vaultconfpassword = value;
                this.RaisePropertyChanged<SecureString>(() => this.VaultConfirmedPassword);
            }
        }

        public string SelectedSecurityQuestion
        {
            get
            {
                return selectedSecurityQuestion;
            }
            set
            {
                selectedSecurityQuestion = value;
                this.RaisePropertyChanged<string>(() => this.SelectedSecurityQuestion);
            }
        }

        public ObservableCollection<SurveyAnswer> PurchaseLocations { get; set; }

        public SurveyAnswer SelectedPurchaseLocation
        {
            get
            {
                return this.selectedLocation;
            }
            set
            {
                this.selectedLocation = value;
                this.RaisePropertyChanged<SurveyAnswer>(() => this.SelectedPurchaseLocation);
            }
        }

        /// <summary>
        /// This array of questions is only held here, and neither request builder in this file
        /// reads it.
        /// </summary>
        public Question[] SurveyQuestion { get; set; }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                // Calling Trim on a null value throws, which sends control to the catch block, so
                // userName stays unchanged and no notification is raised; for example, "  ann " is
                // stored as "ann".
                try
                {
                    userName = value.Trim();
                    this.RaisePropertyChanged<string>(() => this.UserName);
                }
                catch (Exception ex)
                {
                    // The error reporter is resolved by name each time the catch runs, and the
                    // exception is logged to a file and not rethrown.
                    IErrorReport error = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                    error.LogData("Getting null in username while doing trim." + ex.Message, logType.File);
                }
            }
        }

        public string UserId { get; set; }

        public string EmailAddress
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                this.RaisePropertyChanged<string>(() => this.EmailAddress);
            }
        }

        public string EmailAddressStatus { get; set; }

        /// <summary>
        /// This flag goes into EmailDetails.IsPrimary in both SignUpRequest builders, and into
        /// EmailInfo.Primary only when the profile path creates a new EmailInfo.
        /// </summary>
        public bool EmailIsPrimary { get; set; }

        public string SecurityQuestionAnswer
        {
            get
            {
                return sqanswer;
            }
            set
            {
                sqanswer = value;
                this.RaisePropertyChanged<string>(() => this.SecurityQuestionAnswer);
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
                this.RaisePropertyChanged<string>(() => this.FirstName);
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
                this.RaisePropertyChanged<string>(() => this.LastName);
            }
        }

        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                this.RaisePropertyChanged<string>(() => this.Address);
            }
        }

        public string City
        {
            get
            {
                return city;
            }
            set
            {
                city = value;
                this.RaisePropertyChanged<string>(() => this.City);
            }
        }

        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                this.RaisePropertyChanged<string>(() => this.State);
            }
        }

        /// <summary>
        /// These address values are copied into SignUpRequest as strings, while the profile path
        /// uses only DefaultBilling and DefaultShipping, parsed with Convert.ToBoolean.
        /// </summary>
        public string AddressId { get; set; }

        public string AddressActive { get; set; }

        public string AddressRecipientName { get; set; }

        public string AddressPhone { get; set; }

        public string AddressShared { get; set; }

        public string AddressDefaultBilling { get; set; }

        public string AddressDefaultShipping { get; set; }

        public bool AddressIsPrimary { get; set; }

        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
                this.RaisePropertyChanged<string>(() => this.Phone);
            }
        }

        public string PhoneId { get; set; }

        public string PhoneStatus { get; set; }

        public bool PhoneIsPrimary { get; set; }

        public string Zip
        {
            get
            {
                return zip;
            }
            set
            {
                zip = value;
                this.RaisePropertyChanged<string>(() => this.Zip);
            }
        }

        public bool QuickenUsed
        {
            get
            {
                return quicken;
            }
            set
            {
                quicken = value;
                this.RaisePropertyChanged<bool>(() => this.QuickenUsed);
            }
        }

        public bool Mint
        {
            get
            {
                return mint;
            }
            set
            {
                mint = value;
                this.RaisePropertyChanged<bool>(() => this.Mint);
            }
        }

        public bool OnlineBanking
        {
            get
            {
                return onlineBanking;
            }
            set
            {
                onlineBanking = value;
                this.RaisePropertyChanged<bool>(() => this.OnlineBanking);
            }
        }

        public bool Spreadsheet
        {
            get
            {
                return spreadsheet;
            }
            set
            {
                spreadsheet = value;
                this.RaisePropertyChanged<bool>(() => this.Spreadsheet);
            }
        }

        public bool Paper
        {
            get
            {
                return paper;
            }
            set
            {
                paper = value;
                this.RaisePropertyChanged<bool>(() => this.Paper);
            }
        }

        public bool MsMoney
        {
            get
            {
                return msMoney;
            }
            set
            {
                msMoney = value;
                this.RaisePropertyChanged<bool>(() => this.MsMoney);
            }
        }

        public bool Other
        {
            get
            {
                return other;
            }
            set
            {
                other = value;
                this.RaisePropertyChanged<bool>(() => this.Other);
            }
        }

        /// <summary>
        /// Setting None raises its own notification only and leaves the other survey flags as they
        /// are.
        /// </summary>
        public bool None
        {
            get
            {
                return none;
            }
            set
            {
                none = value;
                this.RaisePropertyChanged<bool>(() => this.None);
            }
        }

        public bool IsSynchUser
        {
            get
            {
                return issynch;
            }
            set
            {
                issynch = value;
                this.RaisePropertyChanged<bool>(() => this.IsSynchUser);
            }
        }

        public string ProfileId { get; set; }

        public string EmailAddressId { get; set; }
        public string UserType { get; set; }
        #endregion


        #region Helper Method

        public SignUpRequest GetSignUpRequest(bool forUsRegion)
        {
            // The base request is built first and carries identity, password, email, phone, name
            // and address, and then the security fields are chosen from whether an answer was
            // given.
            SignUpRequest signUpRequest = FillSignupRequestInternal(forUsRegion);
            if (!string.IsNullOrWhiteSpace(this.SecurityQuestionAnswer))
            {
                signUpRequest.SecurityLevel = SignUpRequest.eSecurityLevel.SECURITYQUESTION1.ToString();
                // A null array gets one slot, and only index 0 is written, so any extra challenge
                // entries would be left as they are.
                if (signUpRequest.ChallengeQuestionAnswer == null)
                {
                    signUpRequest.ChallengeQuestionAnswer = new SignUpRequest.ChallengeQuestionAnswerStruct[1];
                }
                // The question goes in as it stands even when null, because the choice of security
                // level depends only on the answer text.
                signUpRequest.ChallengeQuestionAnswer[0].ChallengeQuestion = this.SelectedSecurityQuestion;
                signUpRequest.ChallengeQuestionAnswer[0].ChallengeAnswer = this.SecurityQuestionAnswer;
            }
            else
            {
                // A blank or whitespace-only answer, such as "  ", gives security level NONE and
                // removes the challenge array completely.
                signUpRequest.SecurityLevel = SignUpRequest.eSecurityLevel.NONE.ToString();
                signUpRequest.ChallengeQuestionAnswer = null;
            }

            return signUpRequest;
        }

        public void GetRegistrationRequest(bool forUSRegion, UserProfileInformation profileInformation)
        {
            // Nothing is returned; the three-argument overload changes profileInformation in
            // place, and it logs any failure instead of throwing.
            FillSignupRequestInternal(forUSRegion, profileInformation, true);
        }

        public SignUpRequest GetSignUpRequestWithBasicInformation()
        {
            // Unlike GetSignUpRequest, this request carries no password, phone, name or address.
            SignUpRequest signUpRequest = new SignUpRequest();
            signUpRequest.Username = UserName;
            signUpRequest.EmailDetails.EmailID = EmailAddress;
            signUpRequest.EmailDetails.IsPrimary = EmailIsPrimary;
            // The level is always SECURITYQUESTION1 here, even when the answer is empty, unlike
            // GetSignUpRequest, which drops to NONE.
            signUpRequest.SecurityLevel = SignUpRequest.eSecurityLevel.SECURITYQUESTION1.ToString();
            signUpRequest.ChallengeQuestionAnswer = new SignUpRequest.ChallengeQuestionAnswerStruct[1];
            signUpRequest.ChallengeQuestionAnswer[0].ChallengeQuestion = this.SelectedSecurityQuestion;
            signUpRequest.ChallengeQuestionAnswer[0].ChallengeAnswer = this.SecurityQuestionAnswer;

            return signUpRequest;
        }

        public bool IsValid()
        {
            // All six fields must contain something other than whitespace; City " " makes this
            // false, although AreAddressFieldsValid accepts it.
            return 
                !string.IsNullOrWhiteSpace( FirstName ) && 
                !string.IsNullOrWhiteSpace( LastName ) && 
                !string.IsNullOrWhiteSpace( Address ) &&
                !string.IsNullOrWhiteSpace( City ) &&
                !string.IsNullOrWhiteSpace( State ) &&
                !string.IsNullOrWhiteSpace( Zip );
        }

        SignUpRequest FillSignupRequestInternal(bool forUsRegion)
        {
            SignUpRequest signUpRequest = new SignUpRequest();
            signUpRequest.Username = UserName;
            // The SecureString is turned into a plain string through
            // PasswordHelper.MarshallPasswordString, so the request holds the password as text.
            signUpRequest.Password = PasswordHelper.MarshallPasswordString(Password);
            signUpRequest.EmailDetails.EmailID = EmailAddress;
            signUpRequest.EmailDetails.IsPrimary = EmailIsPrimary;
            signUpRequest.EmailDetails.EmailIDStatus = EmailAddressStatus;

            // A phone entry is sent only when Phone has characters other than whitespace;
            // otherwise PhoneDetails is set to null.
            if (!string.IsNullOrWhiteSpace(Phone))
            {
                if (signUpRequest.PhoneDetails == null)
                {
                    signUpRequest.PhoneDetails = new SignUpRequest.PhoneStruct[1];
                }
                signUpRequest.PhoneDetails[0].IsPrimary = PhoneIsPrimary;
                signUpRequest.PhoneDetails[0].PhoneNumber = Phone;
                signUpRequest.PhoneDetails[0].ID = PhoneId;
                // The phone type is always sent as MOBILE, whatever number was entered.
                signUpRequest.PhoneDetails[0].Type = SignUpRequest.ePhoneType.MOBILE.ToString();
                signUpRequest.PhoneDetails[0].PhoneStatus = PhoneStatus;
            }
            else
            {
                signUpRequest.PhoneDetails = null;
            }

            // The name and address arrays are always filled at index 0, so every sign-up request
            // carries one name and one MAIN address, even when those fields are empty.
            if (signUpRequest.FullNameDetails == null)
            {
                signUpRequest.FullNameDetails = new SignUpRequest.FullNameStruct[1];
            }
            signUpRequest.FullNameDetails[0].GivenName = this.FirstName;
            signUpRequest.FullNameDetails[0].SurName = this.LastName;

            if (signUpRequest.AddressDetails == null)
            {
                signUpRequest.AddressDetails = new SignUpRequest.AddressStruct[1];
            }
            signUpRequest.AddressDetails[0].ID = this.AddressId;
            signUpRequest.AddressDetails[0].Type = "MAIN";
            signUpRequest.AddressDetails[0].Address1 = this.Address;
            signUpRequest.AddressDetails[0].CityOrLocality = this.City;
            signUpRequest.AddressDetails[0].StateOrProvince = this.State;
            signUpRequest.AddressDetails[0].PostalCode = this.Zip;
            // Any region that is not the US maps to the Canadian country string; forUsRegion false
            // gives Country_CAN.
            signUpRequest.AddressDetails[0].Country = 
                forUsRegion ? RegistrationResources.Country_US : RegistrationResources.Country_CAN;
            signUpRequest.AddressDetails[0].IsPrimary = this.AddressIsPrimary;
            // The remaining address fields are copied as strings without change, and null values
            // are sent as null.
            signUpRequest.AddressDetails[0].Active = this.AddressActive;
            signUpRequest.AddressDetails[0].RecipientName = this.AddressRecipientName;
            signUpRequest.AddressDetails[0].Phone = this.AddressPhone;
            signUpRequest.AddressDetails[0].Shared = this.AddressShared;
            signUpRequest.AddressDetails[0].DefaultBilling = this.AddressDefaultBilling;
            signUpRequest.AddressDetails[0].DefaultShipping = this.AddressDefaultShipping;

            return signUpRequest;
        }

        private void FillSignupRequestInternal(bool forUSRegion, UserProfileInformation profileInformation, bool profileUpdate)
        {
            try
            {
                profileInformation.Username = UserName;
                
                // An EmailInfo that already exists is left untouched, so a changed EmailAddress
                // does not replace the stored address on this path.
                if(profileInformation.EmailInfo==null && !string.IsNullOrEmpty(EmailAddress))
                {
                    profileInformation.EmailInfo = new EmailInformation();
                    profileInformation.EmailInfo.Address = EmailAddress;
                    profileInformation.EmailInfo.Primary = EmailIsPrimary;
                }
                // Unlike the SignUpRequest path, a whitespace-only phone such as " " passes this
                // test and is written.
                if (Phone != null && Phone != String.Empty)
                {
                    if (profileInformation.PhoneInfo == null)
                    {
                        profileInformation.PhoneInfo = new PhoneInformation();
                    }
                    profileInformation.PhoneInfo.Primary = PhoneIsPrimary;
                    profileInformation.PhoneInfo.Number = Phone;
                    profileInformation.PhoneInfo.ID = PhoneId;
                    // An existing phone type is kept, and MOBILE is set only when the type is null
                    // or empty.
                    if(string.IsNullOrEmpty(profileInformation.PhoneInfo.Type))
                        profileInformation.PhoneInfo.Type = "MOBILE";
                }

                profileInformation.FirstName = this.FirstName;
                profileInformation.LastName = this.LastName;

                // The address block is always created or overwritten, whether or not any address
                // fields were entered.
                if (profileInformation.AddressInfo==null)
                {
                    profileInformation.AddressInfo = new AddressInformation();
                }
                // With no recipient name, the full name joins the two names with no space between
                // them, so "Ann" and "Lee" give "AnnLee".
                profileInformation.AddressInfo.FullName = string.IsNullOrEmpty(this.AddressRecipientName) ? this.FirstName + this.LastName : this.AddressRecipientName;
                profileInformation.AddressInfo.ID = this.AddressId;
                profileInformation.AddressInfo.Line1 = this.Address;
                profileInformation.AddressInfo.City = this.City;
                profileInformation.AddressInfo.State = this.State;
                profileInformation.AddressInfo.ZipCode = this.Zip;
                profileInformation.AddressInfo.Country =
                    forUSRegion ? RegistrationResources.Country_US : RegistrationResources.Country_CAN;
                profileInformation.AddressInfo.Primary = this.AddressIsPrimary;
                // Convert.ToBoolean gives false for null and reads "true" or "false" in any case,
                // but text such as "yes" throws a FormatException; the catch then logs it, and
                // DefaultForShipping is not set while the fields above stay written.
                profileInformation.AddressInfo.DefaultForBilling = Convert.ToBoolean(AddressDefaultBilling);
                profileInformation.AddressInfo.DefaultForShipping = Convert.ToBoolean(AddressDefaultShipping);
            }
            catch (Exception ex)
            {
                // Any failure, including a null profileInformation, is logged and swallowed, so
                // the caller cannot tell a full fill from a partial one.
                IErrorReport error = IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport");
                error.LogData("UPSRestClientService::FillSignupRequestInternal::UserProfileInformation: Exception with message: " + ex.Message, logType.File);
            }
        }
        #endregion

        #region Classes

        /// <summary>
        /// Holds one selectable survey or purchase-location answer, and IsChecked records whether
        /// the user picked it.
        /// </summary>
        public class SurveyAnswer
        {
            public string AnswerId { get; set; }
            public string AnswerText { get; set; }
            public string AnswerTextSurrogate { get; set; }
            public bool IsChecked { get; set; }
            /// <summary>
            /// Returning AnswerText makes a list that shows the object through ToString display the
            /// answer text, and null text gives null.
            /// </summary>
            public override string ToString()
            {
                return this.AnswerText;
            }
            public SurveyAnswer() { }
        }

        public class Question
        {
            public string QuestionId
            {
                get;
                set;
            }
            public string QuestionText { get; set; }
            public int QuestionType { get; set; }
            /// <summary>
            /// AnswersList is a public field, not a property, and it is null until something
            /// assigns it.
            /// </summary>
            public ObservableCollection<SurveyAnswer> AnswersList;
            public Question() { }
        }

        /// <summary>
        /// A plain holder for a checkable answer, with the same three values as SurveyAnswer but
        /// without the surrogate text or the ToString override.
        /// </summary>
        public class PfMethod
        {
            public bool IsChecked { get; set; }
            public string AnswerText { get; set; }
            public string AnswerId { get; set; }
            public PfMethod() { }
        }

        #endregion

        public bool AreAddressFieldsValid()
        {
            // These checks use IsNullOrEmpty, so whitespace-only values pass here, while IsValid
            // rejects them and also requires FirstName and LastName.
            if (string.IsNullOrEmpty(this.Address))
                return false;
            if (string.IsNullOrEmpty(this.City))
                return false;
            if (string.IsNullOrEmpty(this.State))
                return false;
            if (string.IsNullOrEmpty(this.Zip))
                return false;
            return true;
        }
    }
}
