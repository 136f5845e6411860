/*
 * Holds one retailer's display and connection state for binding, raising a change notification on
 * every settable property except MerchantId whenever its value actually changes. IsNotConnected
 * and IsDirty are derived values, so the setters they depend on raise their notifications as well.
 * IsDirty compares the memo option against a saved snapshot that only MarkAsSaved updates.
 */
using Garmevo.Interface.App;

namespace EvmeFen.RetailOrderCategorization.ViewModel
{
    public class RetailerInfo : ViewModelBase
    {
        private string name;
        private string logoPath;
        private bool isConnected;
        private string lastDownloadInfo;
        private string connectUrl;
        private bool isExpanded;
        private string payeeNames;
        private bool includeOrderItemDetailsInMemo;
        /// <summary>
        /// The snapshot starts as false, so setting the option to true before calling MarkAsSaved
        /// makes the instance report itself as dirty.
        /// </summary>
        private bool savedIncludeOrderItemDetailsInMemo;

        public string Name
        {
            get { return this.name; }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public string LogoPath
        {
            get { return this.logoPath; }
            set
            {
                if (this.logoPath != value)
                {
                    this.logoPath = value;
                    RaisePropertyChanged(() => this.LogoPath);
                }
            }
        }

        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                if (this.isConnected != value)
                {
                    this.isConnected = value;
                    RaisePropertyChanged(() => this.IsConnected);
                    RaisePropertyChanged(() => this.IsNotConnected);
                }
            }
        }

        public bool IsNotConnected => !this.isConnected;

        public string LastDownloadInfo
        {
            get { return this.lastDownloadInfo; }
            set
            {
                if (this.lastDownloadInfo != value)
                {
                    this.lastDownloadInfo = value;
                    RaisePropertyChanged(() => this.LastDownloadInfo);
                }
            }
        }

        public string ConnectUrl
        {
            get { return this.connectUrl; }
            set
            {
                if (this.connectUrl != value)
                {
                    this.connectUrl = value;
                    RaisePropertyChanged(() => this.ConnectUrl);
                }
            }
        }

        public string PayeeNames
        {
            get { return this.payeeNames; }
            set
            {
                if (this.payeeNames != value)
                {
                    this.payeeNames = value;
                    RaisePropertyChanged(() => this.PayeeNames);
                }
            }
        }

        public bool IncludeOrderItemDetailsInMemo
        {
            get { return this.includeOrderItemDetailsInMemo; }
            set
            {
                if (this.includeOrderItemDetailsInMemo != value)
                {
                    this.includeOrderItemDetailsInMemo = value;
                    RaisePropertyChanged(() => this.IncludeOrderItemDetailsInMemo);
                    RaisePropertyChanged(() => this.IsDirty);
                }
            }
        }

        /// <summary>
        /// For example, with a saved value of false, switching the option to true makes this dirty,
        /// and switching it back to false makes it clean again without a save.
        /// </summary>
        public bool IsDirty => this.includeOrderItemDetailsInMemo != this.savedIncludeOrderItemDetailsInMemo;

        /// <summary>
        /// After loading a stored true value, this must be called, or IsDirty stays true; it also
        /// needs calling after each save so the snapshot matches the current value.
        /// </summary>
        public void MarkAsSaved()
        {
            this.savedIncludeOrderItemDetailsInMemo = this.includeOrderItemDetailsInMemo;
            RaisePropertyChanged(() => IsDirty);
        }


        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    RaisePropertyChanged(() => this.IsExpanded);
                }
            }
        }

        /// <summary>
        /// This auto-property raises no change notification, so bound views are not updated if it
        /// is changed after binding.
        /// </summary>
        public string MerchantId { get; set; }
    }
}
