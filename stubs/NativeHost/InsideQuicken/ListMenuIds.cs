// Stands in for the native host program: its list of menu command ids (ListMenuIds) that the
// shell's classic menus send back through HandleMenuEvent.
namespace InsideQuicken
{
    /// <summary>
    /// Where the shell's other menus send the same command under a literal id, that id is used.
    /// The native program's ids for the rest are not in this repository; the stand-in numbers them
    /// from 40001, each distinct, so the command the shell sends is still recorded as sent.
    /// </summary>
    public enum ListMenuIds
    {
        MenuIdNavAcctListRental = 7301,
        MenuIdNavBudgetCurrent = 7490,
        MenuIdNavBudgetHistorical = 7491,
        MenuIdNavCalcCollege = 7223,
        MenuIdNavCalcLoan = 7221,
        MenuIdNavCalcRefinance = 7233,
        MenuIdNavCalcRetirement = 7224,
        MenuIdNavCalcSavings = 7222,
        MenuIdNavCapitalGains = 7290,
        MenuIdNavCashFlow = 7149,
        MenuIdNavPlanning = 7236,
        MenuIdNavRate = 7079,
        MenuIdNavTaxForms = 7081,
        MenuIdRentalPropertyMileageTracker = 7891,
        MenuId_ThirdPartyCategorySpending = 7484,
        MenuId_ThirdPartyIncomeNExpenseSpending = 7488,
        MenuId_ThirdPartyIncomeNExpenseSpending2 = 7489,
        MenuId_ThirdPartyPayeeSpending = 7485,
        MenuIdAddorRemoveAccountsToSync = 40001,
        MenuIdGarmevoCloudAlertSettings = 40002,
        MenuIdGarmevoCloudBudgetToSync = 40003,
        MenuIdGarmevoProfile = 40004,
        MenuIdMobileAndAleretsSyncNow = 40005,
        MenuIdNavAddAcctListRental = 40006,
        MenuIdNavAnyTaggedReport = 40007,
        MenuIdNavRental = 40008,
        MenuIdNavTurboTax = 40009,
        MenuIdNavWebConnect = 40010,
        MenuIdPayeesReportList = 40011,
        MenuIdRemindMeToSyncToGarmevoCloudOnExit = 40012,
        MenuIdRentalPropertyAddProperty = 40013,
        MenuIdRentalPropertyAddTenant = 40014,
        MenuIdRentalPropertyEnterExpense = 40015,
        MenuIdRentalPropertyEnterOtherIncome = 40016,
        MenuIdRentalPropertyEnterRent = 40017,
        MenuIdRentalPropertyShowPropertyList = 40018,
        MenuIdRentalPropertyShowTenantList = 40019,
        MenuIdTagsReportList = 40020,
        MenuIdUploadDocsToCloud = 40021,
        MenuId_ThirdPartyCategorySpendingCompare = 40022,
        MenuId_ThirdPartyPayeeSpendingCompare = 40023,
        TenantMenuItem_ManageRentReceipt = 40024,
        TenantMenuItem_PrepareRentReceipt = 40025,
    }
}
