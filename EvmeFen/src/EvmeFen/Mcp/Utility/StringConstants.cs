/*
 * Shared string values for the message-rules client: hook contexts, placement names, job statuses
 * and call-stage labels.
 */
namespace EvmeFen.Mcp.Utility
{
    public class StringConstants
    {
        /// <summary>
        /// Context values passed to the app manager with messages; OSU is also the only hook whose
        /// synchronous messages are returned.
        /// </summary>
        public const string FILEOPEN = "FILE_OPEN";
        public const string OSU = "OSU";
        /// <summary>
        /// Placement names that IsMcpMessage looks for as substrings of the poll response;
        /// CLOSE_GARMEVO also sets the CloseGarmevoExist INI flag.
        /// </summary>
        public const string CLOSEGARMEVO = "CLOSE_GARMEVO";
        public const string ADDONSCREEN = "ADD_ON_SCREEN";
        public const string TOOLBAROFFER = "TOOL_BAR_OFFER";
        public const string HOME = "HOME";
        public const string SPENDING = "SPENDING";
        public const string BILLSANDINCOMEBILLS = "BILLS_AND_INCOME_BILLS";
        public const string PLANNINGBUDGET = "PLANNING_BUDGET";
        public const string INVESTINGPORTFOLIO = "INVESTING_PORTFOLIO";
        public const string BUSINESS = "BUSINESS";
        public const string RENTALPROPERTY = "RENTAL_PROPERTY";
        public const string PROPERTYANDDEBT = "PROPERTY_AND_DEBT";
        public const string MOBILEANDWEB = "MOBILE_AND_WEB";
        public const string OSUSETTINGS = "OSU_SETTINGS";
        public const string APPWIDEBANNER = "APP_WIDE_BANNER";
        public const string NAVBASEDCAROUSEL = "NAV_BASED_CAROUSEL";
        public const string ACCTBARFIBASED = "ACCOUNT_BAR_FI_BASED";
        public const string REGISTERFIBASED = "REGISTER_FI_BASED";

        /// <summary>
        /// Job statuses compared exactly against service responses: NEW after execute, SUBMITTED
        /// after submit, and COMPLETED or FAILED to end polling.
        /// </summary>
        public const string NEW = "NEW";
        public const string SUBMITTED = "SUBMITTED";
        public const string COMPLETED = "COMPLETED";
        public const string FAILED = "FAILED";

        /// <summary>
        /// Stage labels stored in callType and sent with failure events.
        /// </summary>
        public const string EXECUTE = "execute";
        public const string SUBMIT = "submit";
        public const string POLL = "poll";
    }

}
