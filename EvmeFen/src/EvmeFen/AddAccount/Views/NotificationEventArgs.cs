namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Event arguments class, Custom notifications for some controls
    /// </summary>
    public class NotificationEventArgs<T>
    {
        /// <summary>
        /// Gets or sets the arguments property
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// Constructor of NotificationEventArgs class
        /// </summary>
        /// <param name="value"> Passes string to constructor </param>
        public NotificationEventArgs(string value)
        {
            // Holds only the given string; the type parameter T is not used by any member.
            this.Arguments = value;
        }
    }
}
