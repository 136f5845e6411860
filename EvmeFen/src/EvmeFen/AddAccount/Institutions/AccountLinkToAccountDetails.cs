namespace EvmeFen.AddAccount.Institutions
{
    using System.ComponentModel;
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="AccountLinkToAccountDetails" />
    /// </summary>
    public class AccountLinkToAccountDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// The setter always raises Linked, even when the value has not changed, so a bound check
        /// box redraws on every reset.
        /// </summary>
        private bool _isLinkToAccount;

        /// <summary>
        /// Gets or sets a value indicating whether Linked
        /// </summary>
        [JsonProperty("Linked")]
        public bool Linked 
        {
            get
            {
                return this._isLinkToAccount;
            }

            set
            {
                this._isLinkToAccount = value;
                this.OnPropertyChanged("Linked");
            }
        }

        /// <summary>
        /// Gets or sets the Handle.
        /// </summary>
        [JsonProperty("Handle")]
        public int Handle { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The OnPropertyChanged
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
