/*
 * Newtonsoft JSON shapes for email templates, named by the given keys, with all templates held
 * under "allEmailTemplates". EmailTemplateInfo is the in-app form used by the selection popup,
 * carrying a QID, a name, a message and the default and CC/BCC flags.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    public class EmailTemplate
    {
        [JsonProperty("templateQid")]
        public int TemplateQid { get; set; }
        [JsonProperty("templateDefault")]
        public bool TemplateDefault { get; set; }
        [JsonProperty("templateQknDefault")]
        public bool TemplateQknDefault { get; set; }
        [JsonProperty("templateAddCC")]
        public bool TemplateAddCC { get; set; }
        [JsonProperty("templateAddBCC")]
        public bool TemplateAddBCC { get; set; }
        [JsonProperty("templateName")]
        public string TemplateName { get; set; }
        [JsonProperty("templateMessage")]
        public string TemplateMessage { get; set; }
    }

    public class EmailTemplatesList
    {
        [JsonProperty("allEmailTemplates")]
        public List<EmailTemplate> EmailTemplates { get; set; }
    }

    public class EmailTemplateInfo
    {
        /// <summary>
        /// CC and BCC default to true, so they stay on unless a caller sets them to false.
        /// </summary>
        public EmailTemplateInfo()
        {
            IsAddCC = true;
            IsAddBCC = true;
        }
        public int QID { get; set; }
        public string TemplateName { get; set; }
        public string TemplateMessage { get; set; }
        public bool IsDefault { get; set; }
        public bool IsQknDefault { get; set; }
        public bool IsAddCC { get; set; }
        public bool IsAddBCC { get; set; }
    }
}
