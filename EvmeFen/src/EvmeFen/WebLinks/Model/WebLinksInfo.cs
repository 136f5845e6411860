namespace EvmeFen.WebLinks.Model
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="WebLinksInfo" />.
    /// </summary>
    public class WebLinksInfo
    {
        /// <summary>
        /// Gets or sets the WebLinks.
        /// </summary>
        [JsonProperty("weblinksinfo")]
        public WebLinksData[] WebLinks { get; set; }
    }
}
