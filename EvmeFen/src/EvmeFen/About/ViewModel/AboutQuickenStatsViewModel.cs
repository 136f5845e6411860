/*
 * Turns a JSON stats payload into display strings: the constructor deserializes it into
 * QuickenStatsData, copies each field into a matching property, collapses doubled ampersands in
 * the version text and keeps the extra info text as given. Two commands work on that state
 * afterwards: OkCommand closes the window supplied at construction, and CopyInfoCommand puts the
 * three identifiers on the clipboard. All loading happens once, in the constructor.
 */
using System;
using System.Windows;

using Newtonsoft.Json;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.About.ViewModel
{
    /// <summary>
    /// Flat record of the stats payload; every property is a string, and each JsonProperty name
    /// equals its property name.
    /// </summary>
    public class QuickenStatsData
    {
        [JsonProperty("VersionInfo")]
        public string VersionInfo { get; set; }

        [JsonProperty("QuickenID")]
        public string QuickenID { get; set; }

        [JsonProperty("QCSID")]
        public string QCSID { get; set; }

        [JsonProperty("DatasetID")]
        public string DatasetID { get; set; }

        [JsonProperty("SizeofQDF")]
        public string SizeofQDF { get; set; }

        [JsonProperty("Accounts")]
        public string Accounts { get; set; }

        [JsonProperty("Categories")]
        public string Categories { get; set; }

        [JsonProperty("MemPayee")]
        public string MemPayee { get; set; }

        [JsonProperty("Securities")]
        public string Securities { get; set; }

        [JsonProperty("Transactions")]
        public string Transactions { get; set; }

        [JsonProperty("AvailableMemory")]
        public string AvailableMemory { get; set; }

        [JsonProperty("TotalMemory")]
        public string TotalMemory { get; set; }
    }

    public class AboutQuickenStatsViewModel
    {
        private readonly Window parentWindow;
        private readonly QuickenStatsData qknStatsData;

        public AboutQuickenStatsViewModel(string content, string moreInfo, Window parentWindow)
        {
            // content must hold a JSON object; a payload of JSON null gives no object, and the
            // reads below then throw.
            qknStatsData = JsonConvert.DeserializeObject<QuickenStatsData>(content);

            this.parentWindow = parentWindow;

            OkCommand = new DelegateCommand(OnOk);
            CopyInfoCommand = new DelegateCommand(OnCopyInfo);

            ProductTitle = qknStatsData.VersionInfo;

            // VersionInfo must not be null here. Replace acts on every pair, so "Save && Exit"
            // becomes "Save & Exit" and "&&&&" becomes "&&".
            if (ProductTitle.Contains("&&")) //To remove additional '&' in the Version string.
            {
                ProductTitle = ProductTitle.Replace("&&", "&");
            }
            QuickenID = qknStatsData.QuickenID;
            QCSID = qknStatsData.QCSID;
            DatasetID = qknStatsData.DatasetID;
            QDFSize = qknStatsData.SizeofQDF;
            NoOfAccounts = qknStatsData.Accounts;
            NoOfCategories = qknStatsData.Categories;
            NoOfMemPayees = qknStatsData.MemPayee;
            NoOfSecMaxRef = qknStatsData.Securities;
            NoOfTransactions = qknStatsData.Transactions;
            AvailableMemory = qknStatsData.AvailableMemory;
            TotalMemory = qknStatsData.TotalMemory;
            MoreInfo = moreInfo;
        }

        private void OnOk()
        {
            // Closes the window passed to the constructor, so that argument must not be null.
            parentWindow.Close();
        }

        private void OnCopyInfo()
        {
            string stringToCopy = string.Empty;
            // Only the three IDs are copied, one per line, for example "Quicken ID:A\nQCS
            // ID:B\nDataset ID:C"; a null ID leaves its label with nothing after the colon.
            stringToCopy = $"Quicken ID:{QuickenID}\nQCS ID:{QCSID}\nDataset ID:{DatasetID}";

            Clipboard.Clear();
            Clipboard.SetText(stringToCopy.ToString());
        }

        public string ProductTitle { get; set; }
        public string QuickenID { get; set; }
        public string QCSID { get; set; }
        public string DatasetID { get; set; }
        public string QDFSize { get; set; }
        public string NoOfAccounts { get; set; }
        public string NoOfCategories { get; set; }
        public string NoOfMemPayees { get; set; }
        public string NoOfSecMaxRef { get; set; }
        public string NoOfTransactions { get; set; }
        public string AvailableMemory { get; set; }
        public string TotalMemory { get; set; }
        public string MoreInfo { get; set; }

        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand CopyInfoCommand { get; set; }
    }
}
