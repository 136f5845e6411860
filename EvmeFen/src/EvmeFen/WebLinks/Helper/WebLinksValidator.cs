namespace EvmeFen.WebLinks.Helper
{
    using Garmevo.Interface.App;

    /// <summary>
    /// Defines the <see cref="WebLinksValidator" />.
    /// </summary>
    class WebLinksValidator : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Defines the _displayTexterrorMessage.
        /// </summary>
        private string _displayTexterrorMessage;

        /// <summary>
        /// Defines the _errorExists_DisplayText.
        /// </summary>
        private bool _errorExists_DisplayText;

        /// <summary>
        /// Defines the _LinkErrorMessage.
        /// </summary>
        private string _LinkErrorMessage;

        /// <summary>
        /// Defines the _errorExists_Link.
        /// </summary>
        private bool _errorExists_Link;

        #endregion

        #region Getter/Setter

        /// <summary>
        /// Gets or sets the DisplayTexterrorMessage.
        /// </summary>
        public string DisplayTexterrorMessage
        {
            // These setters raise no property change, so a bound view refreshes only when
            // something else raises it.
            get { return _displayTexterrorMessage; }
            set { _displayTexterrorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the LinkErrorMessage.
        /// </summary>
        public string LinkErrorMessage
        {
            // Holds the text shown when ErrorExists_Link is true.
            get { return _LinkErrorMessage; }
            set { _LinkErrorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the ErrorExists_Link.
        /// </summary>
        public bool ErrorExists_Link
        {
            // Paired with LinkErrorMessage.
            get { return _errorExists_Link; }
            set { _errorExists_Link = value; }
        }

        /// <summary>
        /// Gets or sets the ErrorExists_DisplayText.
        /// </summary>
        public bool ErrorExists_DisplayText
        {
            // Paired with DisplayTexterrorMessage.
            get { return _errorExists_DisplayText; }
            set { _errorExists_DisplayText = value; }
        }
        #endregion
    }

}
