namespace EvmeFen.ValidationToolLogging
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="ValidationLoggingConifgModel" />.
    /// </summary>
    public class ValidationLoggingConifgModel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationLoggingConifgModel"/> class.
        /// </summary>
        public ValidationLoggingConifgModel()
        {
            // Disabled by default, so a JSON object without "enabled" deserializes to disabled.
            this.Enabled = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Enabled.
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Defines the isLoggingEnabled.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool IsLoggingEnabled()
        {
            return this.Enabled;
        }
    }
}
