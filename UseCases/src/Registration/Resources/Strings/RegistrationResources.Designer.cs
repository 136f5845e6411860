namespace UseCases.Registration.Resources.Strings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class RegistrationResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal RegistrationResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("UseCases.Registration.Resources.Strings.RegistrationResources", typeof(RegistrationResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Account_Addition_Page_Button_1 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Button_1", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_1 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_1", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_2 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_2", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_3 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_3", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_4 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_4", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_5 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_5", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_6 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_6", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_7 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_7", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_8 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_8", resourceCulture);
            }
        }

        public static string Account_Addition_Page_Label_9 {
            get {
                return ResourceManager.GetString("Account_Addition_Page_Label_9", resourceCulture);
            }
        }

        public static string Button_Label_GetBack {
            get {
                return ResourceManager.GetString("Button_Label_GetBack", resourceCulture);
            }
        }

        public static string Button_Label_Skip {
            get {
                return ResourceManager.GetString("Button_Label_Skip", resourceCulture);
            }
        }

        public static string Button_Label_StartOver {
            get {
                return ResourceManager.GetString("Button_Label_StartOver", resourceCulture);
            }
        }

        public static string Button_Label_Sync {
            get {
                return ResourceManager.GetString("Button_Label_Sync", resourceCulture);
            }
        }

        public static string CAN_STATE_ALBERTA {
            get {
                return ResourceManager.GetString("CAN_STATE_ALBERTA", resourceCulture);
            }
        }

        public static string CAN_STATE_BRITISH_COLUMBIA {
            get {
                return ResourceManager.GetString("CAN_STATE_BRITISH_COLUMBIA", resourceCulture);
            }
        }

        public static string CAN_STATE_MANITOBA {
            get {
                return ResourceManager.GetString("CAN_STATE_MANITOBA", resourceCulture);
            }
        }

        public static string CAN_STATE_NEW_BRUNSWICK {
            get {
                return ResourceManager.GetString("CAN_STATE_NEW_BRUNSWICK", resourceCulture);
            }
        }

        public static string CAN_STATE_NEWFOUNDLAND_AND_LABRADOR {
            get {
                return ResourceManager.GetString("CAN_STATE_NEWFOUNDLAND_AND_LABRADOR", resourceCulture);
            }
        }

        public static string CAN_STATE_NORTHWEST_TERRITORIES {
            get {
                return ResourceManager.GetString("CAN_STATE_NORTHWEST_TERRITORIES", resourceCulture);
            }
        }

        public static string CAN_STATE_NOVA_SCOTIA {
            get {
                return ResourceManager.GetString("CAN_STATE_NOVA_SCOTIA", resourceCulture);
            }
        }

        public static string CAN_STATE_NUNAVUT {
            get {
                return ResourceManager.GetString("CAN_STATE_NUNAVUT", resourceCulture);
            }
        }

        public static string CAN_STATE_ONTARIO {
            get {
                return ResourceManager.GetString("CAN_STATE_ONTARIO", resourceCulture);
            }
        }

        public static string CAN_STATE_PRINCE_EDWARD_ISLAND {
            get {
                return ResourceManager.GetString("CAN_STATE_PRINCE_EDWARD_ISLAND", resourceCulture);
            }
        }

        public static string CAN_STATE_QUEBEC {
            get {
                return ResourceManager.GetString("CAN_STATE_QUEBEC", resourceCulture);
            }
        }

        public static string CAN_STATE_SASKATCHEWAN {
            get {
                return ResourceManager.GetString("CAN_STATE_SASKATCHEWAN", resourceCulture);
            }
        }

        public static string CAN_STATE_YUKON {
            get {
                return ResourceManager.GetString("CAN_STATE_YUKON", resourceCulture);
            }
        }

        public static string CheckBox_Mint {
            get {
                return ResourceManager.GetString("CheckBox_Mint", resourceCulture);
            }
        }

        public static string CheckBox_MSM {
            get {
                return ResourceManager.GetString("CheckBox_MSM", resourceCulture);
            }
        }

        public static string CheckBox_None {
            get {
                return ResourceManager.GetString("CheckBox_None", resourceCulture);
            }
        }

        public static string CheckBox_Online {
            get {
                return ResourceManager.GetString("CheckBox_Online", resourceCulture);
            }
        }

        public static string CheckBox_Other {
            get {
                return ResourceManager.GetString("CheckBox_Other", resourceCulture);
            }
        }

        public static string CheckBox_Paper {
            get {
                return ResourceManager.GetString("CheckBox_Paper", resourceCulture);
            }
        }

        public static string CheckBox_Garmevo {
            get {
                return ResourceManager.GetString("CheckBox_Garmevo", resourceCulture);
            }
        }

        public static string CheckBox_Spread {
            get {
                return ResourceManager.GetString("CheckBox_Spread", resourceCulture);
            }
        }

        public static string CloudAccountNameInfo {
            get {
                return ResourceManager.GetString("CloudAccountNameInfo", resourceCulture);
            }
        }

        public static string CompleteYourProfileLabel {
            get {
                return ResourceManager.GetString("CompleteYourProfileLabel", resourceCulture);
            }
        }

        public static string Country_CAN {
            get {
                return ResourceManager.GetString("Country_CAN", resourceCulture);
            }
        }

        public static string Country_US {
            get {
                return ResourceManager.GetString("Country_US", resourceCulture);
            }
        }

        public static string CountryCA {
            get {
                return ResourceManager.GetString("CountryCA", resourceCulture);
            }
        }

        public static string CountryUS {
            get {
                return ResourceManager.GetString("CountryUS", resourceCulture);
            }
        }

        public static string Email_Address_Too_Long {
            get {
                return ResourceManager.GetString("Email_Address_Too_Long", resourceCulture);
            }
        }

        public static string FirstUser_Existing {
            get {
                return ResourceManager.GetString("FirstUser_Existing", resourceCulture);
            }
        }

        public static string FirstUser_Label1 {
            get {
                return ResourceManager.GetString("FirstUser_Label1", resourceCulture);
            }
        }

        public static string FirstUser_Label2 {
            get {
                return ResourceManager.GetString("FirstUser_Label2", resourceCulture);
            }
        }

        public static string FirstUser_New {
            get {
                return ResourceManager.GetString("FirstUser_New", resourceCulture);
            }
        }

        public static string GetStartedPageLabel {
            get {
                return ResourceManager.GetString("GetStartedPageLabel", resourceCulture);
            }
        }

        public static string HyperLink_ForgotID {
            get {
                return ResourceManager.GetString("HyperLink_ForgotID", resourceCulture);
            }
        }

        public static string HyperLink_ForgotPass {
            get {
                return ResourceManager.GetString("HyperLink_ForgotPass", resourceCulture);
            }
        }

        public static string HyperLink_PrivacyPolicy {
            get {
                return ResourceManager.GetString("HyperLink_PrivacyPolicy", resourceCulture);
            }
        }

        public static string IntuitIDRetrieveHelpText {
            get {
                return ResourceManager.GetString("IntuitIDRetrieveHelpText", resourceCulture);
            }
        }

        public static string IntuitIDSignOutLinkText {
            get {
                return ResourceManager.GetString("IntuitIDSignOutLinkText", resourceCulture);
            }
        }

        public static string INVALID_VAULT_PASSWORD {
            get {
                return ResourceManager.GetString("INVALID_VAULT_PASSWORD", resourceCulture);
            }
        }

        public static string Label_Address {
            get {
                return ResourceManager.GetString("Label_Address", resourceCulture);
            }
        }

        public static string Label_AlreadyHave {
            get {
                return ResourceManager.GetString("Label_AlreadyHave", resourceCulture);
            }
        }

        public static string Label_AnswerInstructions_str1 {
            get {
                return ResourceManager.GetString("Label_AnswerInstructions_str1", resourceCulture);
            }
        }

        public static string Label_AnswerInstructions_str2 {
            get {
                return ResourceManager.GetString("Label_AnswerInstructions_str2", resourceCulture);
            }
        }

        public static string Label_AnswertoSQ {
            get {
                return ResourceManager.GetString("Label_AnswertoSQ", resourceCulture);
            }
        }

        public static string Label_Button_Back {
            get {
                return ResourceManager.GetString("Label_Button_Back", resourceCulture);
            }
        }

        public static string Label_Button_Later {
            get {
                return ResourceManager.GetString("Label_Button_Later", resourceCulture);
            }
        }

        public static string Label_Button_LetsGo {
            get {
                return ResourceManager.GetString("Label_Button_LetsGo", resourceCulture);
            }
        }

        public static string Label_Button_Next {
            get {
                return ResourceManager.GetString("Label_Button_Next", resourceCulture);
            }
        }

        public static string Label_Button_SignIn {
            get {
                return ResourceManager.GetString("Label_Button_SignIn", resourceCulture);
            }
        }

        public static string Label_City {
            get {
                return ResourceManager.GetString("Label_City", resourceCulture);
            }
        }

        public static string Label_ConfirmPassword {
            get {
                return ResourceManager.GetString("Label_ConfirmPassword", resourceCulture);
            }
        }

        public static string Label_CreatePassword {
            get {
                return ResourceManager.GetString("Label_CreatePassword", resourceCulture);
            }
        }

        public static string Label_CreatePasswordInst1 {
            get {
                return ResourceManager.GetString("Label_CreatePasswordInst1", resourceCulture);
            }
        }

        public static string Label_EnterPassword {
            get {
                return ResourceManager.GetString("Label_EnterPassword", resourceCulture);
            }
        }

        public static string Label_FirstName {
            get {
                return ResourceManager.GetString("Label_FirstName", resourceCulture);
            }
        }

        public static string Label_IntuitID {
            get {
                return ResourceManager.GetString("Label_IntuitID", resourceCulture);
            }
        }

        public static string Label_LastName {
            get {
                return ResourceManager.GetString("Label_LastName", resourceCulture);
            }
        }

        public static string Label_Methods {
            get {
                return ResourceManager.GetString("Label_Methods", resourceCulture);
            }
        }

        public static string Label_Number {
            get {
                return ResourceManager.GetString("Label_Number", resourceCulture);
            }
        }

        public static string Label_Optional {
            get {
                return ResourceManager.GetString("Label_Optional", resourceCulture);
            }
        }

        public static string Label_PasswordInstructions1 {
            get {
                return ResourceManager.GetString("Label_PasswordInstructions1", resourceCulture);
            }
        }

        public static string Label_PasswordInstructions2 {
            get {
                return ResourceManager.GetString("Label_PasswordInstructions2", resourceCulture);
            }
        }

        public static string Label_Phone {
            get {
                return ResourceManager.GetString("Label_Phone", resourceCulture);
            }
        }

        public static string Label_Garmevo_Version {
            get {
                return ResourceManager.GetString("Label_Garmevo_Version", resourceCulture);
            }
        }

        public static string Label_RegistrationStep1 {
            get {
                return ResourceManager.GetString("Label_RegistrationStep1", resourceCulture);
            }
        }

        public static string Label_RegistrationStep2 {
            get {
                return ResourceManager.GetString("Label_RegistrationStep2", resourceCulture);
            }
        }

        public static string Label_RegistrationStep3 {
            get {
                return ResourceManager.GetString("Label_RegistrationStep3", resourceCulture);
            }
        }

        public static string Label_SecurityQuestion {
            get {
                return ResourceManager.GetString("Label_SecurityQuestion", resourceCulture);
            }
        }

        public static string Label_SetUpStep1 {
            get {
                return ResourceManager.GetString("Label_SetUpStep1", resourceCulture);
            }
        }

        public static string Label_SetUpStep2 {
            get {
                return ResourceManager.GetString("Label_SetUpStep2", resourceCulture);
            }
        }

        public static string Label_SetUpStep3 {
            get {
                return ResourceManager.GetString("Label_SetUpStep3", resourceCulture);
            }
        }

        public static string Label_SetUpStep4 {
            get {
                return ResourceManager.GetString("Label_SetUpStep4", resourceCulture);
            }
        }

        public static string Label_SetUpStep5 {
            get {
                return ResourceManager.GetString("Label_SetUpStep5", resourceCulture);
            }
        }

        public static string Label_State {
            get {
                return ResourceManager.GetString("Label_State", resourceCulture);
            }
        }

        public static string Label_Text_Email {
            get {
                return ResourceManager.GetString("Label_Text_Email", resourceCulture);
            }
        }

        public static string Label_Text_Password {
            get {
                return ResourceManager.GetString("Label_Text_Password", resourceCulture);
            }
        }

        public static string Label_Where {
            get {
                return ResourceManager.GetString("Label_Where", resourceCulture);
            }
        }

        public static string Label_Zip {
            get {
                return ResourceManager.GetString("Label_Zip", resourceCulture);
            }
        }

        public static string Label_ZipCode {
            get {
                return ResourceManager.GetString("Label_ZipCode", resourceCulture);
            }
        }

        public static string LogInConflictPageLabel {
            get {
                return ResourceManager.GetString("LogInConflictPageLabel", resourceCulture);
            }
        }

        public static string MigrationMessageHeader {
            get {
                return ResourceManager.GetString("MigrationMessageHeader", resourceCulture);
            }
        }

        public static string MigrationMessageSubHeader1 {
            get {
                return ResourceManager.GetString("MigrationMessageSubHeader1", resourceCulture);
            }
        }

        public static string MigrationMessageSubHeader2 {
            get {
                return ResourceManager.GetString("MigrationMessageSubHeader2", resourceCulture);
            }
        }

        public static string MigrationMessageSubHeader3 {
            get {
                return ResourceManager.GetString("MigrationMessageSubHeader3", resourceCulture);
            }
        }

        public static string MigrationMessageSubHeader4 {
            get {
                return ResourceManager.GetString("MigrationMessageSubHeader4", resourceCulture);
            }
        }

        public static string MobileAppRegistrationLebel {
            get {
                return ResourceManager.GetString("MobileAppRegistrationLebel", resourceCulture);
            }
        }

        public static string MobileOpt_Desc11 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc11", resourceCulture);
            }
        }

        public static string MobileOpt_Desc12 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc12", resourceCulture);
            }
        }

        public static string MobileOpt_Desc13 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc13", resourceCulture);
            }
        }

        public static string MobileOpt_Desc14 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc14", resourceCulture);
            }
        }

        public static string MobileOpt_Desc15 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc15", resourceCulture);
            }
        }

        public static string MobileOpt_Desc16 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc16", resourceCulture);
            }
        }

        public static string MobileOpt_Desc17 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc17", resourceCulture);
            }
        }

        public static string MobileOpt_Desc18 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc18", resourceCulture);
            }
        }

        public static string MobileOpt_Desc21 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc21", resourceCulture);
            }
        }

        public static string MobileOpt_Desc22 {
            get {
                return ResourceManager.GetString("MobileOpt_Desc22", resourceCulture);
            }
        }

        public static string MobileOpt_MobUpgrader_Label1 {
            get {
                return ResourceManager.GetString("MobileOpt_MobUpgrader_Label1", resourceCulture);
            }
        }

        public static string MobileOpt_MobUpgrader_SubHdr1 {
            get {
                return ResourceManager.GetString("MobileOpt_MobUpgrader_SubHdr1", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_DoNotUseMobile {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_DoNotUseMobile", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_DoNotUseMobileDesc {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_DoNotUseMobileDesc", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_SubHdr1 {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_SubHdr1", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_SubHdr2 {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_SubHdr2", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_SubHdr3 {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_SubHdr3", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_UseMobile {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_UseMobile", resourceCulture);
            }
        }

        public static string MobileOpt_NonMobile_UseMobileDesc {
            get {
                return ResourceManager.GetString("MobileOpt_NonMobile_UseMobileDesc", resourceCulture);
            }
        }

        public static string MobileOpt_QW13MobUpgrader_After {
            get {
                return ResourceManager.GetString("MobileOpt_QW13MobUpgrader_After", resourceCulture);
            }
        }

        public static string MobileOpt_QW13MobUpgrader_Label {
            get {
                return ResourceManager.GetString("MobileOpt_QW13MobUpgrader_Label", resourceCulture);
            }
        }

        public static string MobileOpt_QW13MobUpgrader_SubHdr1 {
            get {
                return ResourceManager.GetString("MobileOpt_QW13MobUpgrader_SubHdr1", resourceCulture);
            }
        }

        public static string OIP_PasswordConfirmation {
            get {
                return ResourceManager.GetString("OIP_PasswordConfirmation", resourceCulture);
            }
        }

        public static string OIP_PasswordMismatchMessage {
            get {
                return ResourceManager.GetString("OIP_PasswordMismatchMessage", resourceCulture);
            }
        }

        public static string PreviousGarmevoUser_Existing {
            get {
                return ResourceManager.GetString("PreviousGarmevoUser_Existing", resourceCulture);
            }
        }

        public static string PreviousGarmevoUser_New {
            get {
                return ResourceManager.GetString("PreviousGarmevoUser_New", resourceCulture);
            }
        }

        public static string PreviousGarmevoUser_No {
            get {
                return ResourceManager.GetString("PreviousGarmevoUser_No", resourceCulture);
            }
        }

        public static string PreviousGarmevoUser_Winback {
            get {
                return ResourceManager.GetString("PreviousGarmevoUser_Winback", resourceCulture);
            }
        }

        public static string PreviousGarmevoUser_Yes {
            get {
                return ResourceManager.GetString("PreviousGarmevoUser_Yes", resourceCulture);
            }
        }

        public static string PreviousGarmevoUser_Yes_Past {
            get {
                return ResourceManager.GetString("PreviousGarmevoUser_Yes_Past", resourceCulture);
            }
        }

        public static string ProductInfoMsg {
            get {
                return ResourceManager.GetString("ProductInfoMsg", resourceCulture);
            }
        }

        public static string ProductSelectionMsg {
            get {
                return ResourceManager.GetString("ProductSelectionMsg", resourceCulture);
            }
        }

        public static string PurchaseLocation_Amazon {
            get {
                return ResourceManager.GetString("PurchaseLocation_Amazon", resourceCulture);
            }
        }

        public static string PurchaseLocation_BestBuy {
            get {
                return ResourceManager.GetString("PurchaseLocation_BestBuy", resourceCulture);
            }
        }

        public static string PurchaseLocation_Costco {
            get {
                return ResourceManager.GetString("PurchaseLocation_Costco", resourceCulture);
            }
        }

        public static string PurchaseLocation_OffDepot {
            get {
                return ResourceManager.GetString("PurchaseLocation_OffDepot", resourceCulture);
            }
        }

        public static string PurchaseLocation_OffMax {
            get {
                return ResourceManager.GetString("PurchaseLocation_OffMax", resourceCulture);
            }
        }

        public static string PurchaseLocation_Other {
            get {
                return ResourceManager.GetString("PurchaseLocation_Other", resourceCulture);
            }
        }

        public static string PurchaseLocation_Garmevo {
            get {
                return ResourceManager.GetString("PurchaseLocation_Garmevo", resourceCulture);
            }
        }

        public static string PurchaseLocation_Sams {
            get {
                return ResourceManager.GetString("PurchaseLocation_Sams", resourceCulture);
            }
        }

        public static string PurchaseLocation_Staples {
            get {
                return ResourceManager.GetString("PurchaseLocation_Staples", resourceCulture);
            }
        }

        public static string PurchaseLocation_Target {
            get {
                return ResourceManager.GetString("PurchaseLocation_Target", resourceCulture);
            }
        }

        public static string PurchaseLocation_Walmart {
            get {
                return ResourceManager.GetString("PurchaseLocation_Walmart", resourceCulture);
            }
        }

        public static string FENVARIOMigration_CreateGarmevoID {
            get {
                return ResourceManager.GetString("FENVARIOMigration_CreateGarmevoID", resourceCulture);
            }
        }

        public static string FENVARIOMigration_CreateGarmevoID_Description {
            get {
                return ResourceManager.GetString("FENVARIOMigration_CreateGarmevoID_Description", resourceCulture);
            }
        }

        public static string FENVARIOMigration_CreateVaultPassword {
            get {
                return ResourceManager.GetString("FENVARIOMigration_CreateVaultPassword", resourceCulture);
            }
        }

        public static string FENVARIOMigration_CreateVaultPassword_Description {
            get {
                return ResourceManager.GetString("FENVARIOMigration_CreateVaultPassword_Description", resourceCulture);
            }
        }

        public static string FENVARIOMigration_Welcome {
            get {
                return ResourceManager.GetString("FENVARIOMigration_Welcome", resourceCulture);
            }
        }

        public static string FENVARIOMigration_Welcome_Description {
            get {
                return ResourceManager.GetString("FENVARIOMigration_Welcome_Description", resourceCulture);
            }
        }

        public static string GarmevoConnectedLabel {
            get {
                return ResourceManager.GetString("GarmevoConnectedLabel", resourceCulture);
            }
        }

        public static string GarmevoVerionCA {
            get {
                return ResourceManager.GetString("GarmevoVerionCA", resourceCulture);
            }
        }

        public static string GarmevoVerionUS {
            get {
                return ResourceManager.GetString("GarmevoVerionUS", resourceCulture);
            }
        }

        public static string RegisterGarmevoPageLabel {
            get {
                return ResourceManager.GetString("RegisterGarmevoPageLabel", resourceCulture);
            }
        }

        public static string Registration_CompleteProfile_Header {
            get {
                return ResourceManager.GetString("Registration_CompleteProfile_Header", resourceCulture);
            }
        }

        public static string Registration_Intro_Page_Title {
            get {
                return ResourceManager.GetString("Registration_Intro_Page_Title", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Button_1 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Button_1", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Button_2 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Button_2", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Button_3 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Button_3", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_1_Line_1 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_1_Line_1", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_1_Line_2 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_1_Line_2", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_2_Line_1 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_2_Line_1", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_2_Line_2 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_2_Line_2", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_3_Line_1 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_3_Line_1", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_3_Line_2 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_3_Line_2", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_3_Line_3 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_3_Line_3", resourceCulture);
            }
        }

        public static string Registration_IntroPage_1_Message_3_Line_4 {
            get {
                return ResourceManager.GetString("Registration_IntroPage_1_Message_3_Line_4", resourceCulture);
            }
        }

        public static string Registration_page1_Button_Text_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Button_Text_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_Createonehere {
            get {
                return ResourceManager.GetString("Registration_page1_Createonehere", resourceCulture);
            }
        }

        public static string Registration_page1_Hyperlink {
            get {
                return ResourceManager.GetString("Registration_page1_Hyperlink", resourceCulture);
            }
        }

        public static string Registration_page1_Login {
            get {
                return ResourceManager.GetString("Registration_page1_Login", resourceCulture);
            }
        }

        public static string Registration_page1_Message1 {
            get {
                return ResourceManager.GetString("Registration_page1_Message1", resourceCulture);
            }
        }

        public static string Registration_page1_Message1_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Message1_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_Message2 {
            get {
                return ResourceManager.GetString("Registration_page1_Message2", resourceCulture);
            }
        }

        public static string Registration_page1_Message2__Line_1_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Message2__Line_1_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_Message2__Line_2_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Message2__Line_2_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_Message2__Line_3_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Message2__Line_3_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_Message3 {
            get {
                return ResourceManager.GetString("Registration_page1_Message3", resourceCulture);
            }
        }

        public static string Registration_page1_Message3_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Message3_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_Message4 {
            get {
                return ResourceManager.GetString("Registration_page1_Message4", resourceCulture);
            }
        }

        public static string Registration_page1_Message4_New_Window {
            get {
                return ResourceManager.GetString("Registration_page1_Message4_New_Window", resourceCulture);
            }
        }

        public static string Registration_page1_NoIntuitID {
            get {
                return ResourceManager.GetString("Registration_page1_NoIntuitID", resourceCulture);
            }
        }

        public static string Registration_page1_NoIntuitID_2 {
            get {
                return ResourceManager.GetString("Registration_page1_NoIntuitID_2", resourceCulture);
            }
        }

        public static string Registration_page1_Or {
            get {
                return ResourceManager.GetString("Registration_page1_Or", resourceCulture);
            }
        }

        public static string Registration_page1_Signup {
            get {
                return ResourceManager.GetString("Registration_page1_Signup", resourceCulture);
            }
        }

        public static string Registration_page1_String1 {
            get {
                return ResourceManager.GetString("Registration_page1_String1", resourceCulture);
            }
        }

        public static string Registration_page1_String2 {
            get {
                return ResourceManager.GetString("Registration_page1_String2", resourceCulture);
            }
        }

        public static string Registration_page1_String3 {
            get {
                return ResourceManager.GetString("Registration_page1_String3", resourceCulture);
            }
        }

        public static string Registration_page1_ToUse {
            get {
                return ResourceManager.GetString("Registration_page1_ToUse", resourceCulture);
            }
        }

        public static string Registration_page1_WithPhrase {
            get {
                return ResourceManager.GetString("Registration_page1_WithPhrase", resourceCulture);
            }
        }

        public static string Registration_page2_CreateIntuitID2 {
            get {
                return ResourceManager.GetString("Registration_page2_CreateIntuitID2", resourceCulture);
            }
        }

        public static string Registration_Page2_EmailWatermark {
            get {
                return ResourceManager.GetString("Registration_Page2_EmailWatermark", resourceCulture);
            }
        }

        public static string Registration_page2_Message {
            get {
                return ResourceManager.GetString("Registration_page2_Message", resourceCulture);
            }
        }

        public static string Registration_Page2_ThisWill {
            get {
                return ResourceManager.GetString("Registration_Page2_ThisWill", resourceCulture);
            }
        }

        public static string Registration_page2_YouCanUse {
            get {
                return ResourceManager.GetString("Registration_page2_YouCanUse", resourceCulture);
            }
        }

        public static string Registration_page2_YouCanUse_1 {
            get {
                return ResourceManager.GetString("Registration_page2_YouCanUse_1", resourceCulture);
            }
        }

        public static string Registration_Page3_RegInst {
            get {
                return ResourceManager.GetString("Registration_Page3_RegInst", resourceCulture);
            }
        }

        public static string Registration_Page4_Bold1 {
            get {
                return ResourceManager.GetString("Registration_Page4_Bold1", resourceCulture);
            }
        }

        public static string Registration_Page4_Message1 {
            get {
                return ResourceManager.GetString("Registration_Page4_Message1", resourceCulture);
            }
        }

        public static string Registration_Page4_Message2 {
            get {
                return ResourceManager.GetString("Registration_Page4_Message2", resourceCulture);
            }
        }

        public static string Registration_Page4_Message3 {
            get {
                return ResourceManager.GetString("Registration_Page4_Message3", resourceCulture);
            }
        }

        public static string Registration_Page4_Message4 {
            get {
                return ResourceManager.GetString("Registration_Page4_Message4", resourceCulture);
            }
        }

        public static string Registration_page4_String3 {
            get {
                return ResourceManager.GetString("Registration_page4_String3", resourceCulture);
            }
        }

        public static string Registration_Page4_String4 {
            get {
                return ResourceManager.GetString("Registration_Page4_String4", resourceCulture);
            }
        }

        public static string Registration_Page4_String5 {
            get {
                return ResourceManager.GetString("Registration_Page4_String5", resourceCulture);
            }
        }

        public static string Registration_Page4_String6 {
            get {
                return ResourceManager.GetString("Registration_Page4_String6", resourceCulture);
            }
        }

        public static string Registration_Page4_subtitle {
            get {
                return ResourceManager.GetString("Registration_Page4_subtitle", resourceCulture);
            }
        }

        public static string Registration_Page4_Title1 {
            get {
                return ResourceManager.GetString("Registration_Page4_Title1", resourceCulture);
            }
        }

        public static string Registration_Page4_Title2 {
            get {
                return ResourceManager.GetString("Registration_Page4_Title2", resourceCulture);
            }
        }

        public static string Registration_Page4_VaultOpen_Subtitle {
            get {
                return ResourceManager.GetString("Registration_Page4_VaultOpen_Subtitle", resourceCulture);
            }
        }

        public static string Registration_Page4_VaultOpen_Title1 {
            get {
                return ResourceManager.GetString("Registration_Page4_VaultOpen_Title1", resourceCulture);
            }
        }

        public static string Registration_Page5_Email {
            get {
                return ResourceManager.GetString("Registration_Page5_Email", resourceCulture);
            }
        }

        public static string Registration_Page5_Investing {
            get {
                return ResourceManager.GetString("Registration_Page5_Investing", resourceCulture);
            }
        }

        public static string Registration_Page5_Phone {
            get {
                return ResourceManager.GetString("Registration_Page5_Phone", resourceCulture);
            }
        }

        public static string Registration_Page5_Support {
            get {
                return ResourceManager.GetString("Registration_Page5_Support", resourceCulture);
            }
        }

        public static string Registration_Page56_Subtitle1 {
            get {
                return ResourceManager.GetString("Registration_Page56_Subtitle1", resourceCulture);
            }
        }

        public static string Registration_Page56_Subtitle2 {
            get {
                return ResourceManager.GetString("Registration_Page56_Subtitle2", resourceCulture);
            }
        }

        public static string Registration_Page6_Bold1 {
            get {
                return ResourceManager.GetString("Registration_Page6_Bold1", resourceCulture);
            }
        }

        public static string Registration_Page6_Bold2 {
            get {
                return ResourceManager.GetString("Registration_Page6_Bold2", resourceCulture);
            }
        }

        public static string Registration_Page6_Message1 {
            get {
                return ResourceManager.GetString("Registration_Page6_Message1", resourceCulture);
            }
        }

        public static string Registration_Page6_Message2 {
            get {
                return ResourceManager.GetString("Registration_Page6_Message2", resourceCulture);
            }
        }

        public static string Registration_Page6_Messsage3 {
            get {
                return ResourceManager.GetString("Registration_Page6_Messsage3", resourceCulture);
            }
        }

        public static string Registration_Page6_UseTitle {
            get {
                return ResourceManager.GetString("Registration_Page6_UseTitle", resourceCulture);
            }
        }

        public static string Registration_Page7_ExistsMessage {
            get {
                return ResourceManager.GetString("Registration_Page7_ExistsMessage", resourceCulture);
            }
        }

        public static string Registration_Page7_IDWatermark {
            get {
                return ResourceManager.GetString("Registration_Page7_IDWatermark", resourceCulture);
            }
        }

        public static string Registration_Page7_Title {
            get {
                return ResourceManager.GetString("Registration_Page7_Title", resourceCulture);
            }
        }

        public static string Registration_Pgage2_WatermarkPassword {
            get {
                return ResourceManager.GetString("Registration_Pgage2_WatermarkPassword", resourceCulture);
            }
        }

        public static string Registration_Select_Upgrade_Option {
            get {
                return ResourceManager.GetString("Registration_Select_Upgrade_Option", resourceCulture);
            }
        }

        public static string Registration_Select_Upgrade_Option_Hyperlink_1 {
            get {
                return ResourceManager.GetString("Registration_Select_Upgrade_Option_Hyperlink_1", resourceCulture);
            }
        }

        public static string Registration_Select_Upgrade_Option_Option_1 {
            get {
                return ResourceManager.GetString("Registration_Select_Upgrade_Option_Option_1", resourceCulture);
            }
        }

        public static string Registration_Select_Upgrade_Option_Option_2 {
            get {
                return ResourceManager.GetString("Registration_Select_Upgrade_Option_Option_2", resourceCulture);
            }
        }

        public static string Registration_Select_Upgrade_Option_Option_3 {
            get {
                return ResourceManager.GetString("Registration_Select_Upgrade_Option_Option_3", resourceCulture);
            }
        }

        public static string RegistrationMobileOpt_Label {
            get {
                return ResourceManager.GetString("RegistrationMobileOpt_Label", resourceCulture);
            }
        }

        public static string RegistrationPage2_UseGarmevoHyperlink {
            get {
                return ResourceManager.GetString("RegistrationPage2_UseGarmevoHyperlink", resourceCulture);
            }
        }

        public static string RegistrationPage5_BillPresentment_1 {
            get {
                return ResourceManager.GetString("RegistrationPage5_BillPresentment_1", resourceCulture);
            }
        }

        public static string RegistrationPage5_BillPresentment_2 {
            get {
                return ResourceManager.GetString("RegistrationPage5_BillPresentment_2", resourceCulture);
            }
        }

        public static string RegistrationPage5_BillPresentment_3 {
            get {
                return ResourceManager.GetString("RegistrationPage5_BillPresentment_3", resourceCulture);
            }
        }

        public static string RegistrationPage5_BillPresentment_Description {
            get {
                return ResourceManager.GetString("RegistrationPage5_BillPresentment_Description", resourceCulture);
            }
        }

        public static string RegistrationPage5_BillPresentment_Header {
            get {
                return ResourceManager.GetString("RegistrationPage5_BillPresentment_Header", resourceCulture);
            }
        }

        public static string RegistrationPage5_Done {
            get {
                return ResourceManager.GetString("RegistrationPage5_Done", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_1 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_1", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_10 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_10", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_11 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_11", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_12 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_12", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_2 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_2", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_3 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_3", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_4 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_4", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_5 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_5", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_6 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_6", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_7 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_7", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_8 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_8", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_9 {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_9", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_Header {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_Header", resourceCulture);
            }
        }

        public static string RegistrationPage5_YouCanChooseTo_Mobile_Header {
            get {
                return ResourceManager.GetString("RegistrationPage5_YouCanChooseTo_Mobile_Header", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Header {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Header", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg1 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg1", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg2 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg2", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg3 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg3", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg4 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg4", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg5 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg5", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg6 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg6", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg7 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg7", resourceCulture);
            }
        }

        public static string RegistrationPage6_Cloud_Msg8 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Cloud_Msg8", resourceCulture);
            }
        }

        public static string RegistrationPage6_Upgrade_Header_1 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Upgrade_Header_1", resourceCulture);
            }
        }

        public static string RegistrationPage6_Upgrade_Header_2 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Upgrade_Header_2", resourceCulture);
            }
        }

        public static string RegistrationPage6_Upgrade_Msg1 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Upgrade_Msg1", resourceCulture);
            }
        }

        public static string RegistrationPage6_Upgrade_Msg2 {
            get {
                return ResourceManager.GetString("RegistrationPage6_Upgrade_Msg2", resourceCulture);
            }
        }

        public static string RegistrationSuccess_AddAccount_Button {
            get {
                return ResourceManager.GetString("RegistrationSuccess_AddAccount_Button", resourceCulture);
            }
        }

        public static string RegistrationSuccess_AddAccounts {
            get {
                return ResourceManager.GetString("RegistrationSuccess_AddAccounts", resourceCulture);
            }
        }

        public static string RegistrationSuccess_AddAccounts_Label1 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_AddAccounts_Label1", resourceCulture);
            }
        }

        public static string RegistrationSuccess_AddAccounts_Label2 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_AddAccounts_Label2", resourceCulture);
            }
        }

        public static string RegistrationSuccess_Header {
            get {
                return ResourceManager.GetString("RegistrationSuccess_Header", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_NOPWD_Header {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_NOPWD_Header", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_NOPWD_Option1 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_NOPWD_Option1", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_NOPWD_Option2 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_NOPWD_Option2", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_NOPWD_SubHeader1 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_NOPWD_SubHeader1", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_NOPWD_SubHeader2_NewUser {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_NOPWD_SubHeader2_NewUser", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_NOPWD_SubHeader2_Upgrader {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_NOPWD_SubHeader2_Upgrader", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Header {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Header", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Option1_Part1 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Option1_Part1", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Option1_Part2 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Option1_Part2", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Option1_Part3 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Option1_Part3", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Option2_Part1 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Option2_Part1", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Option2_Part2 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Option2_Part2", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_Option2_Part3 {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_Option2_Part3", resourceCulture);
            }
        }

        public static string RegistrationSuccess_OIP_PWD_SubHeader {
            get {
                return ResourceManager.GetString("RegistrationSuccess_OIP_PWD_SubHeader", resourceCulture);
            }
        }

        public static string RegistrationSuccess_Garmevo {
            get {
                return ResourceManager.GetString("RegistrationSuccess_Garmevo", resourceCulture);
            }
        }

        public static string RegistrationSuccess_GarmevoId {
            get {
                return ResourceManager.GetString("RegistrationSuccess_GarmevoId", resourceCulture);
            }
        }

        public static string RegistrationSuccess_WelcomeText {
            get {
                return ResourceManager.GetString("RegistrationSuccess_WelcomeText", resourceCulture);
            }
        }

        public static string RegistrationSuccess_WelcomeTo {
            get {
                return ResourceManager.GetString("RegistrationSuccess_WelcomeTo", resourceCulture);
            }
        }

        public static string RegistrationSuccess_YouAreAllSet {
            get {
                return ResourceManager.GetString("RegistrationSuccess_YouAreAllSet", resourceCulture);
            }
        }

        public static string RegistrationSuccess_YouAreReady {
            get {
                return ResourceManager.GetString("RegistrationSuccess_YouAreReady", resourceCulture);
            }
        }

        public static string Required_Indicator {
            get {
                return ResourceManager.GetString("Required_Indicator", resourceCulture);
            }
        }

        public static string ReSignInMsg {
            get {
                return ResourceManager.GetString("ReSignInMsg", resourceCulture);
            }
        }

        public static string SecurityQuestion_Eight {
            get {
                return ResourceManager.GetString("SecurityQuestion_Eight", resourceCulture);
            }
        }

        public static string SecurityQuestion_Eleven {
            get {
                return ResourceManager.GetString("SecurityQuestion_Eleven", resourceCulture);
            }
        }

        public static string SecurityQuestion_Fifteen {
            get {
                return ResourceManager.GetString("SecurityQuestion_Fifteen", resourceCulture);
            }
        }

        public static string SecurityQuestion_Five {
            get {
                return ResourceManager.GetString("SecurityQuestion_Five", resourceCulture);
            }
        }

        public static string SecurityQuestion_Four {
            get {
                return ResourceManager.GetString("SecurityQuestion_Four", resourceCulture);
            }
        }

        public static string SecurityQuestion_Fourteen {
            get {
                return ResourceManager.GetString("SecurityQuestion_Fourteen", resourceCulture);
            }
        }

        public static string SecurityQuestion_Nine {
            get {
                return ResourceManager.GetString("SecurityQuestion_Nine", resourceCulture);
            }
        }

        public static string SecurityQuestion_One {
            get {
                return ResourceManager.GetString("SecurityQuestion_One", resourceCulture);
            }
        }

        public static string SecurityQuestion_Seven {
            get {
                return ResourceManager.GetString("SecurityQuestion_Seven", resourceCulture);
            }
        }

        public static string SecurityQuestion_Seventeen {
            get {
                return ResourceManager.GetString("SecurityQuestion_Seventeen", resourceCulture);
            }
        }

        public static string SecurityQuestion_Six {
            get {
                return ResourceManager.GetString("SecurityQuestion_Six", resourceCulture);
            }
        }

        public static string SecurityQuestion_Sixteen {
            get {
                return ResourceManager.GetString("SecurityQuestion_Sixteen", resourceCulture);
            }
        }

        public static string SecurityQuestion_Ten {
            get {
                return ResourceManager.GetString("SecurityQuestion_Ten", resourceCulture);
            }
        }

        public static string SecurityQuestion_Thirteen {
            get {
                return ResourceManager.GetString("SecurityQuestion_Thirteen", resourceCulture);
            }
        }

        public static string SecurityQuestion_Twelve {
            get {
                return ResourceManager.GetString("SecurityQuestion_Twelve", resourceCulture);
            }
        }

        public static string SecurityQuestion_Two {
            get {
                return ResourceManager.GetString("SecurityQuestion_Two", resourceCulture);
            }
        }

        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }

        public static string Service_FailedDefault_Response {
            get {
                return ResourceManager.GetString("Service_FailedDefault_Response", resourceCulture);
            }
        }

        public static string Service_InvalidCredentials_Response {
            get {
                return ResourceManager.GetString("Service_InvalidCredentials_Response", resourceCulture);
            }
        }

        public static string Service_NoInternet_Response {
            get {
                return ResourceManager.GetString("Service_NoInternet_Response", resourceCulture);
            }
        }

        public static string Service_ProxyIssue_Response {
            get {
                return ResourceManager.GetString("Service_ProxyIssue_Response", resourceCulture);
            }
        }

        public static string Service_ServerError_Response {
            get {
                return ResourceManager.GetString("Service_ServerError_Response", resourceCulture);
            }
        }

        public static string SignIn_Cancel {
            get {
                return ResourceManager.GetString("SignIn_Cancel", resourceCulture);
            }
        }

        public static string SignInPageLabel {
            get {
                return ResourceManager.GetString("SignInPageLabel", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle1 {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle1", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle2 {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle2", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle2_email {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle2_email", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle2_password {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle2_password", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle2_proxy {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle2_proxy", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle3 {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle3", resourceCulture);
            }
        }

        public static string SignUp_Failed_SubTitle4 {
            get {
                return ResourceManager.GetString("SignUp_Failed_SubTitle4", resourceCulture);
            }
        }

        public static string SignUp_Failed_Title {
            get {
                return ResourceManager.GetString("SignUp_Failed_Title", resourceCulture);
            }
        }

        public static string SignUpPageLabel {
            get {
                return ResourceManager.GetString("SignUpPageLabel", resourceCulture);
            }
        }

        public static string TellUsAboutYourself {
            get {
                return ResourceManager.GetString("TellUsAboutYourself", resourceCulture);
            }
        }

        public static string Upgrade_Label {
            get {
                return ResourceManager.GetString("Upgrade_Label", resourceCulture);
            }
        }

        public static string UPS_BadRequest {
            get {
                return ResourceManager.GetString("UPS_BadRequest", resourceCulture);
            }
        }

        public static string UPS_Error_Message_Title {
            get {
                return ResourceManager.GetString("UPS_Error_Message_Title", resourceCulture);
            }
        }

        public static string UPS_NotFound {
            get {
                return ResourceManager.GetString("UPS_NotFound", resourceCulture);
            }
        }

        public static string UPS_Unauthorized {
            get {
                return ResourceManager.GetString("UPS_Unauthorized", resourceCulture);
            }
        }

        public static string UPSIniFileKey_channel {
            get {
                return ResourceManager.GetString("UPSIniFileKey_channel", resourceCulture);
            }
        }

        public static string UPSIniFileKey_prevGarmevoUser {
            get {
                return ResourceManager.GetString("UPSIniFileKey_prevGarmevoUser", resourceCulture);
            }
        }

        public static string UPSIniFileSectionName {
            get {
                return ResourceManager.GetString("UPSIniFileSectionName", resourceCulture);
            }
        }

        public static string US_STATE_ALABAMA {
            get {
                return ResourceManager.GetString("US_STATE_ALABAMA", resourceCulture);
            }
        }

        public static string US_STATE_ALASKA {
            get {
                return ResourceManager.GetString("US_STATE_ALASKA", resourceCulture);
            }
        }

        public static string US_STATE_AMERICAN_SAMOA {
            get {
                return ResourceManager.GetString("US_STATE_AMERICAN_SAMOA", resourceCulture);
            }
        }

        public static string US_STATE_ARIZONA {
            get {
                return ResourceManager.GetString("US_STATE_ARIZONA", resourceCulture);
            }
        }

        public static string US_STATE_ARKANSAS {
            get {
                return ResourceManager.GetString("US_STATE_ARKANSAS", resourceCulture);
            }
        }

        public static string US_STATE_CALIFORNIA {
            get {
                return ResourceManager.GetString("US_STATE_CALIFORNIA", resourceCulture);
            }
        }

        public static string US_STATE_COLORADO {
            get {
                return ResourceManager.GetString("US_STATE_COLORADO", resourceCulture);
            }
        }

        public static string US_STATE_COLUMBIA {
            get {
                return ResourceManager.GetString("US_STATE_COLUMBIA", resourceCulture);
            }
        }

        public static string US_STATE_CONNECTICUT {
            get {
                return ResourceManager.GetString("US_STATE_CONNECTICUT", resourceCulture);
            }
        }

        public static string US_STATE_DELAWARE {
            get {
                return ResourceManager.GetString("US_STATE_DELAWARE", resourceCulture);
            }
        }

        public static string US_STATE_FEDERATED_STATES_OF_MICRONESIA {
            get {
                return ResourceManager.GetString("US_STATE_FEDERATED_STATES_OF_MICRONESIA", resourceCulture);
            }
        }

        public static string US_STATE_FLORIDA {
            get {
                return ResourceManager.GetString("US_STATE_FLORIDA", resourceCulture);
            }
        }

        public static string US_STATE_GEORGIA {
            get {
                return ResourceManager.GetString("US_STATE_GEORGIA", resourceCulture);
            }
        }

        public static string US_STATE_GUAM {
            get {
                return ResourceManager.GetString("US_STATE_GUAM", resourceCulture);
            }
        }

        public static string US_STATE_HAWAII {
            get {
                return ResourceManager.GetString("US_STATE_HAWAII", resourceCulture);
            }
        }

        public static string US_STATE_IDAHO {
            get {
                return ResourceManager.GetString("US_STATE_IDAHO", resourceCulture);
            }
        }

        public static string US_STATE_ILLINOIS {
            get {
                return ResourceManager.GetString("US_STATE_ILLINOIS", resourceCulture);
            }
        }

        public static string US_STATE_INDIANA {
            get {
                return ResourceManager.GetString("US_STATE_INDIANA", resourceCulture);
            }
        }

        public static string US_STATE_IOWA {
            get {
                return ResourceManager.GetString("US_STATE_IOWA", resourceCulture);
            }
        }

        public static string US_STATE_KANSAS {
            get {
                return ResourceManager.GetString("US_STATE_KANSAS", resourceCulture);
            }
        }

        public static string US_STATE_KENTUCKY {
            get {
                return ResourceManager.GetString("US_STATE_KENTUCKY", resourceCulture);
            }
        }

        public static string US_STATE_LOUISIANA {
            get {
                return ResourceManager.GetString("US_STATE_LOUISIANA", resourceCulture);
            }
        }

        public static string US_STATE_MAINE {
            get {
                return ResourceManager.GetString("US_STATE_MAINE", resourceCulture);
            }
        }

        public static string US_STATE_MARSHALL_ISLANDS {
            get {
                return ResourceManager.GetString("US_STATE_MARSHALL_ISLANDS", resourceCulture);
            }
        }

        public static string US_STATE_MARYLAND {
            get {
                return ResourceManager.GetString("US_STATE_MARYLAND", resourceCulture);
            }
        }

        public static string US_STATE_MASSACHUSETTS {
            get {
                return ResourceManager.GetString("US_STATE_MASSACHUSETTS", resourceCulture);
            }
        }

        public static string US_STATE_MICHIGAN {
            get {
                return ResourceManager.GetString("US_STATE_MICHIGAN", resourceCulture);
            }
        }

        public static string US_STATE_MINNESOTA {
            get {
                return ResourceManager.GetString("US_STATE_MINNESOTA", resourceCulture);
            }
        }

        public static string US_STATE_MINOR_OUTLYING_ISLANDS {
            get {
                return ResourceManager.GetString("US_STATE_MINOR_OUTLYING_ISLANDS", resourceCulture);
            }
        }

        public static string US_STATE_MISSISSIPPI {
            get {
                return ResourceManager.GetString("US_STATE_MISSISSIPPI", resourceCulture);
            }
        }

        public static string US_STATE_MISSOURI {
            get {
                return ResourceManager.GetString("US_STATE_MISSOURI", resourceCulture);
            }
        }

        public static string US_STATE_MONTANA {
            get {
                return ResourceManager.GetString("US_STATE_MONTANA", resourceCulture);
            }
        }

        public static string US_STATE_NEBRASKA {
            get {
                return ResourceManager.GetString("US_STATE_NEBRASKA", resourceCulture);
            }
        }

        public static string US_STATE_NEVADA {
            get {
                return ResourceManager.GetString("US_STATE_NEVADA", resourceCulture);
            }
        }

        public static string US_STATE_NEW_HAMPSHIRE {
            get {
                return ResourceManager.GetString("US_STATE_NEW_HAMPSHIRE", resourceCulture);
            }
        }

        public static string US_STATE_NEW_JERSEY {
            get {
                return ResourceManager.GetString("US_STATE_NEW_JERSEY", resourceCulture);
            }
        }

        public static string US_STATE_NEW_MEXICO {
            get {
                return ResourceManager.GetString("US_STATE_NEW_MEXICO", resourceCulture);
            }
        }

        public static string US_STATE_NEW_YORK {
            get {
                return ResourceManager.GetString("US_STATE_NEW_YORK", resourceCulture);
            }
        }

        public static string US_STATE_NORTH_CAROLINA {
            get {
                return ResourceManager.GetString("US_STATE_NORTH_CAROLINA", resourceCulture);
            }
        }

        public static string US_STATE_NORTH_DAKOTA {
            get {
                return ResourceManager.GetString("US_STATE_NORTH_DAKOTA", resourceCulture);
            }
        }

        public static string US_STATE_NORTHERN_MARIANA_ISLANDS {
            get {
                return ResourceManager.GetString("US_STATE_NORTHERN_MARIANA_ISLANDS", resourceCulture);
            }
        }

        public static string US_STATE_OHIO {
            get {
                return ResourceManager.GetString("US_STATE_OHIO", resourceCulture);
            }
        }

        public static string US_STATE_OKLAHOMA {
            get {
                return ResourceManager.GetString("US_STATE_OKLAHOMA", resourceCulture);
            }
        }

        public static string US_STATE_OREGON {
            get {
                return ResourceManager.GetString("US_STATE_OREGON", resourceCulture);
            }
        }

        public static string US_STATE_PALAU {
            get {
                return ResourceManager.GetString("US_STATE_PALAU", resourceCulture);
            }
        }

        public static string US_STATE_PENNSYLVANIA {
            get {
                return ResourceManager.GetString("US_STATE_PENNSYLVANIA", resourceCulture);
            }
        }

        public static string US_STATE_PUERTO_RICO {
            get {
                return ResourceManager.GetString("US_STATE_PUERTO_RICO", resourceCulture);
            }
        }

        public static string US_STATE_RHODE_ISLAND {
            get {
                return ResourceManager.GetString("US_STATE_RHODE_ISLAND", resourceCulture);
            }
        }

        public static string US_STATE_SOUTH_CAROLINA {
            get {
                return ResourceManager.GetString("US_STATE_SOUTH_CAROLINA", resourceCulture);
            }
        }

        public static string US_STATE_SOUTH_DAKOTA {
            get {
                return ResourceManager.GetString("US_STATE_SOUTH_DAKOTA", resourceCulture);
            }
        }

        public static string US_STATE_TENNESSEE {
            get {
                return ResourceManager.GetString("US_STATE_TENNESSEE", resourceCulture);
            }
        }

        public static string US_STATE_TEXAS {
            get {
                return ResourceManager.GetString("US_STATE_TEXAS", resourceCulture);
            }
        }

        public static string US_STATE_UTAH {
            get {
                return ResourceManager.GetString("US_STATE_UTAH", resourceCulture);
            }
        }

        public static string US_STATE_VERMONT {
            get {
                return ResourceManager.GetString("US_STATE_VERMONT", resourceCulture);
            }
        }

        public static string US_STATE_VIRGIN_ISLANDS {
            get {
                return ResourceManager.GetString("US_STATE_VIRGIN_ISLANDS", resourceCulture);
            }
        }

        public static string US_STATE_VIRGINIA {
            get {
                return ResourceManager.GetString("US_STATE_VIRGINIA", resourceCulture);
            }
        }

        public static string US_STATE_WASHINGTON {
            get {
                return ResourceManager.GetString("US_STATE_WASHINGTON", resourceCulture);
            }
        }

        public static string US_STATE_WEST_VIRGINIA {
            get {
                return ResourceManager.GetString("US_STATE_WEST_VIRGINIA", resourceCulture);
            }
        }

        public static string US_STATE_WISCONSIN {
            get {
                return ResourceManager.GetString("US_STATE_WISCONSIN", resourceCulture);
            }
        }

        public static string US_STATE_WYOMING {
            get {
                return ResourceManager.GetString("US_STATE_WYOMING", resourceCulture);
            }
        }

        public static string VaultMigration_ConfirmPassword {
            get {
                return ResourceManager.GetString("VaultMigration_ConfirmPassword", resourceCulture);
            }
        }

        public static string VaultMigration_CustomPassword_Label {
            get {
                return ResourceManager.GetString("VaultMigration_CustomPassword_Label", resourceCulture);
            }
        }

        public static string VaultMigration_Delete_Success {
            get {
                return ResourceManager.GetString("VaultMigration_Delete_Success", resourceCulture);
            }
        }

        public static string VaultMigration_DeleteVaultLabel {
            get {
                return ResourceManager.GetString("VaultMigration_DeleteVaultLabel", resourceCulture);
            }
        }

        public static string VaultMigration_EnterPasswordLabel {
            get {
                return ResourceManager.GetString("VaultMigration_EnterPasswordLabel", resourceCulture);
            }
        }

        public static string VaultMigration_Error {
            get {
                return ResourceManager.GetString("VaultMigration_Error", resourceCulture);
            }
        }

        public static string VaultMigration_Password {
            get {
                return ResourceManager.GetString("VaultMigration_Password", resourceCulture);
            }
        }

        public static string VaultMigration_SubHeader1 {
            get {
                return ResourceManager.GetString("VaultMigration_SubHeader1", resourceCulture);
            }
        }

        public static string VaultMigration_SubHeader2 {
            get {
                return ResourceManager.GetString("VaultMigration_SubHeader2", resourceCulture);
            }
        }

        public static string VaultMigration_Tooltip {
            get {
                return ResourceManager.GetString("VaultMigration_Tooltip", resourceCulture);
            }
        }

        public static string VaultMigration_Update {
            get {
                return ResourceManager.GetString("VaultMigration_Update", resourceCulture);
            }
        }

        public static string VaultMigrationNoteInfo {
            get {
                return ResourceManager.GetString("VaultMigrationNoteInfo", resourceCulture);
            }
        }

        public static string VaultPageLabel {
            get {
                return ResourceManager.GetString("VaultPageLabel", resourceCulture);
            }
        }

        public static string Watermark_IntuitPassword {
            get {
                return ResourceManager.GetString("Watermark_IntuitPassword", resourceCulture);
            }
        }

        public static string YouAreDonePageLabel {
            get {
                return ResourceManager.GetString("YouAreDonePageLabel", resourceCulture);
            }
        }
    }
}
