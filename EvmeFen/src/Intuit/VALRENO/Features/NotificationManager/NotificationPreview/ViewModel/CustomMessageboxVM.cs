namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    using System.Linq.Expressions;
    using EvmeFen.Common;

    /// <summary>
    /// CustomMessagebox view model.
    /// </summary>
    internal class CustomMessageboxVM : NavigationVm
    {
        /// <summary>
        /// The message
        /// </summary>
        private string _message = string.Empty;

        /// <summary>
        /// The type of message
        /// </summary>
        private MessageType _messageType = MessageType.Success;

        /// <summary>
        /// The boolean to check for Success message required or not 
        /// </summary>
        private bool _showSuccessMessage = true;

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                this._message = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }

        /// <summary>
        /// Gets or sets the type of the message.
        /// </summary>
        /// <value>
        /// The type of the message.
        /// </value>
        public MessageType MessageTypeProp
        {
            get
            {
                return this._messageType;
            }

            set
            {
                this._messageType = value;
                // ShowSuccessMessage is set only for the Success type; every other type shows the
                // failure layout.
                this._showSuccessMessage = (this._messageType == MessageType.Success) ? true : false;
                // Only ShowSuccessMessage raises a change here, not MessageTypeProp.
                this.RaisePropertyChanged(() => this.ShowSuccessMessage);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show success message].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show success message]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowSuccessMessage
        {
            get
            {
                return this._showSuccessMessage;
            }

            set
            {
                this._showSuccessMessage = value;
                this.RaisePropertyChanged(() => this.ShowSuccessMessage);
            }
        }
    }
}
