/*
 * Turns a phone-home JSON report into per-account Mixpanel events and sends them in one batch on a
 * background task. SendPhoneHomeDataToMixPanel deserializes the report into PhoneHomeData and
 * walks each institution and each of its accounts. For every account it copies the report-level,
 * institution-level and account-level fields into one flat PhoneHomeToMixPanelData record and
 * turns the start-end time range into elapsed seconds. It keeps only records whose error code,
 * connection type and account type pass fixed filters. Kept records are wrapped by GetMixpanelData
 * and collected in a list held by the single Instance, which PhoneHomeToMixpanelDataTask hands to
 * MixpanelHelper.
 */
using Newtonsoft.Json;
using Intuit.Dalvevik.Services.Mixpanel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvmeFen.PhoneHome
{
    /// <summary>
    /// Flat record for one account: the report-level fields (EventSource, FdsCustId, TotOsuTime)
    /// are repeated on every account, next to its institution fields (Bid, FiName) and its own
    /// account fields, all as strings.
    /// </summary>
    public class PhoneHomeToMixPanelData
    {
        #region Public Properties
        /// <summary>
        /// EventSource
        /// </summary>
        public string EventSource { get; set; }

        /// <summary>
        /// FdsCustId
        /// </summary>
        public string FdsCustId { get; set; }

        /// <summary>
        /// TotOsuTime
        /// </summary>
        public string TotOsuTime { get; set; }

        /// <summary>
        /// Bid
        /// </summary>
        public string Bid { get; set; }

        /// <summary>
        /// FiName
        /// </summary>
        public string FiName { get; set; }

        /// <summary>
        /// TpAccountId
        /// </summary>
        public string TpAccountId { get; set; }

        /// <summary>
        /// AccountType
        /// </summary>
        public string AccountType { get; set; }

        /// <summary>
        /// ConnType
        /// </summary>
        public string ConnType { get; set; }

        /// <summary>
        /// ErrorCode
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// AggrStatusCode
        /// </summary>
        public string AggrStatusCode { get; set; }

        /// <summary>
        /// MixpanelData
        /// </summary>
        /// <returns></returns>
        public MixpanelData GetMixpanelData()
        {
            // Wraps this record in a MixpanelData, passing EventSource as the first argument and
            // the record itself as the second.
            return new MixpanelData(EventSource, this, false);
        }
        #endregion
    }

    public class PhoneHomeDataSender
    {
        #region Private Variables
        /// <summary>
        /// The same list instance is reused: each SendPhoneHomeDataToMixPanel call clears and
        /// refills it, then hands it to the background send.
        /// </summary>
        private readonly List<MixpanelData> mixpanelDataList = new List<MixpanelData>();
        /// <summary>
        /// Holds the last deserialized report and is overwritten on each call.
        /// </summary>
        private PhoneHomeData phoneHomeData;

        /// <summary>
        /// phoneHomeDataSender
        /// </summary>
        private static readonly PhoneHomeDataSender phoneHomeDataSender = new PhoneHomeDataSender();
        #endregion

        #region Public Properties
        /// <summary>
        /// PhoneHomeDataSender Instance.
        /// </summary>
        public static PhoneHomeDataSender Instance
        {
            get
            {
                // Returns the one instance built by the static field initializer.
                return phoneHomeDataSender;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// PhoneHomeToMixpanelDataTask
        /// </summary>
        public void PhoneHomeToMixpanelDataTask()
        {
            // Sends whatever the list holds at the moment this runs, as one batch.
            MixpanelHelper.Instance.SendInBatch(mixpanelDataList, false);
        }

        /// <summary>
        /// SendPhoneHomeDataToMixPanel
        /// </summary>
        /// <param name="phoneHomeDataString">phone Home Parameter</param>
        public void SendPhoneHomeDataToMixPanel(string phoneHomeDataString)
        {
            phoneHomeData = JsonConvert.DeserializeObject<PhoneHomeData>(phoneHomeDataString);

            // A report with a missing or blank FiCnt produces no events and leaves the previous
            // call's list as it was.
            if (string.IsNullOrWhiteSpace(phoneHomeData.FiCnt))
            {
                return;
            }
            int iFiCnt = 0, iAccCnt = 0;

            // A non-numeric FiCnt also returns before the list is cleared.
            if (int.TryParse(phoneHomeData.FiCnt, out iFiCnt) == false)
            {
                return;
            }
            // The list is cleared only once FiCnt parses, so earlier records are dropped only when
            // a new batch is going to be built.
            this.mixpanelDataList.Clear();
            //Outer FI count for loop
            for (int iFiLoopCnt = 0; iFiLoopCnt < iFiCnt; iFiLoopCnt++)
            {
                // FiCnt and each AccountCnt are used as loop bounds and index FiDataArray and
                // AccountDataArray directly, so each list needs at least that many entries. A
                // non-numeric AccountCnt returns at once: records already gathered stay in the
                // list, but no send is started.
                if (int.TryParse(phoneHomeData.FiDataArray[iFiLoopCnt].AccountCnt, out iAccCnt) == false)
                {
                    return;
                }

                //Inner account count for loop
                for (int iAccCntLp = 0; iAccCntLp < iAccCnt; iAccCntLp++)
                {
                    PhoneHomeToMixPanelData phoneHomeToMixpanelData = new PhoneHomeToMixPanelData();
                    phoneHomeToMixpanelData.EventSource = phoneHomeData.EventSource;
                    phoneHomeToMixpanelData.FdsCustId = phoneHomeData.FdsCustId;
                    phoneHomeToMixpanelData.TotOsuTime = phoneHomeData.TotOsuTime;
                    // TotOsuTime is read as "start - end". Example: "10:00:00 - 10:01:30" splits
                    // into two parts, trims to 10:00:00 and 10:01:30, and becomes "90".
                    string[] totTimeSplitResults = phoneHomeToMixpanelData.TotOsuTime.Split('-');
                    // The account record is filled and filtered only when the split gives exactly
                    // two parts; any other number of '-' separators skips the account entirely.
                    if (totTimeSplitResults.Length == 2)
                    {
                        DateTime startTime, endTime;
                        // If either side fails to parse, TotOsuTime keeps the raw range text and
                        // the record still goes on to the filters.
                        if (DateTime.TryParse(totTimeSplitResults[0].Trim(), out startTime) && DateTime.TryParse(totTimeSplitResults[1].Trim(), out endTime))
                        {
                            // This is end minus start, so the number of seconds is the elapsed
                            // time when the end comes after the start.
                            TimeSpan timeDiff = endTime - startTime;
                            phoneHomeToMixpanelData.TotOsuTime = timeDiff.TotalSeconds.ToString();
                        }
                        phoneHomeToMixpanelData.Bid = phoneHomeData.FiDataArray[iFiLoopCnt].Bid;
                        phoneHomeToMixpanelData.FiName = phoneHomeData.FiDataArray[iFiLoopCnt].FiName;
                        phoneHomeToMixpanelData.AccountType = phoneHomeData.FiDataArray[iFiLoopCnt].AccountDataArray[iAccCntLp].AccountType;
                        phoneHomeToMixpanelData.TpAccountId = phoneHomeData.FiDataArray[iFiLoopCnt].AccountDataArray[iAccCntLp].TpAccountId;
                        phoneHomeToMixpanelData.ConnType = phoneHomeData.FiDataArray[iFiLoopCnt].AccountDataArray[iAccCntLp].ConnType;
                        phoneHomeToMixpanelData.ErrorCode = phoneHomeData.FiDataArray[iFiLoopCnt].AccountDataArray[iAccCntLp].ErrorCode;
                        phoneHomeToMixpanelData.AggrStatusCode = phoneHomeData.FiDataArray[iFiLoopCnt].AccountDataArray[iAccCntLp].AggrStatusCode;

                        // Error filter: only an error code of "0", an empty code, or a code
                        // starting with "CC" or "OL" passes.
                        if (phoneHomeToMixpanelData.ErrorCode.Equals("0") || phoneHomeToMixpanelData.ErrorCode.Equals("") ||
                            phoneHomeToMixpanelData.ErrorCode.StartsWith("CC") || phoneHomeToMixpanelData.ErrorCode.StartsWith("OL"))
                        {
                            // Both the connection type and the account type must equal one of the
                            // listed case-sensitive values, the empty string included, for the
                            // record to be sent.
                            if ((phoneHomeToMixpanelData.ConnType.Equals("Direct Connect") ||
                                phoneHomeToMixpanelData.ConnType.Equals("Express Web Connect") ||
                                phoneHomeToMixpanelData.ConnType.Equals("Web Connect") || phoneHomeToMixpanelData.ConnType.Equals("EWC OAuth") || phoneHomeToMixpanelData.ConnType.Equals("")) &&
                                (phoneHomeToMixpanelData.AccountType.Equals("Checking") || phoneHomeToMixpanelData.AccountType.Equals("Savings") || phoneHomeToMixpanelData.AccountType.Equals("Credit Card") ||
                                phoneHomeToMixpanelData.AccountType.Equals("Money Market") || phoneHomeToMixpanelData.AccountType.Equals("Credit Line") || phoneHomeToMixpanelData.AccountType.Equals("Investment") || phoneHomeToMixpanelData.AccountType.Equals("Unknown") || phoneHomeToMixpanelData.AccountType.Equals("Unsupported") || phoneHomeToMixpanelData.AccountType.Equals("")))
                            {
                                mixpanelDataList.Add(phoneHomeToMixpanelData.GetMixpanelData());
                            }
                        }
                    }
                }
            }
            // Runs the batch send on the thread pool and returns without waiting; this is reached
            // only after every institution's AccountCnt parsed.
            Task.Factory.StartNew(() => PhoneHomeToMixpanelDataTask());
        }
        #endregion
    }
}
