/*
 * Defines the JSON shapes of the records built by MixpanelDecideResponse. Each record inherits the
 * $time, $distinct_id and $token keys from MixpanelFeedbackData. It then adds either an $append
 * object carrying one survey answer or a $set object carrying profile fields. The JsonProperty
 * attributes fix the exact key names.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Instrumentation;
using Intuit.Dalvevik.QuickenBase.CoreServices;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.CyroLix.LinkingUtilities;
using Intuit.VALRENO.Features.Mixpanel;
using Intuit.VALRENO.Features.Mixpanel.Data;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mixpanel
{
    /// <summary>
    /// Holds one survey answer. The ids come from Survey and Collection, and Value holds either the
    /// rating digits or the free text, depending on QuestionType.
    /// </summary>
    public class Answers
    {
        [JsonProperty("$collection_id")]
        public int CollectionId { get; set; }

        [JsonProperty("$question_type")]
        public string QuestionType { get; set; }

        [JsonProperty("$value")]
        public string Value { get; set; }

        [JsonProperty("$survey_id")]
        public int SurveyId { get; set; }

        [JsonProperty("$question_id")]
        public int QuestionId { get; set; }
    }

    public class Append
    {
        [JsonProperty("$answers")]
        public Answers Answers { get; set; }
    }

    /// <summary>
    /// Profile fields. LastClient and LastNpsDate map to keys without the $ prefix that the other
    /// fields use.
    /// </summary>
    public class Set
    {
        [JsonProperty("$username")]
        public string Username { get; set; }

        [JsonProperty("$last_name")]
        public string LastName { get; set; }

        [JsonProperty("last_client")]
        public string LastClient { get; set; }

        [JsonProperty("$first_name")]
        public string FirstName { get; set; }

        [JsonProperty("$email")]
        public string Email { get; set; }

        [JsonProperty("$phone")]
        public string Phone { get; set; }

        [JsonProperty("last_nps_quicken_windows")]
        public string LastNpsDate { get; set; }
    }

    /// <summary>
    /// Abstract, so only the two subclasses are instantiated. Newtonsoft serializes each list
    /// element by its runtime type, so the subclass's $append or $set key appears in the output.
    /// </summary>
    public abstract class MixpanelFeedbackData
    {
        [JsonProperty("$time")]
        public double Time { get; set; }

        [JsonProperty("$distinct_id")]
        public string DistinctId { get; set; }

        [JsonProperty("$token")]
        public string Token { get; set; }

    }

    public class MixpanelFeedbackDataAnonymous : MixpanelFeedbackData
    {
        [JsonProperty("$append")]
        public Append Append { get; set; }
    }

    public class MixpanelFeedbackDataNamed : MixpanelFeedbackData
    {
        //Set would override values in Mixpanel profiles. 
        [JsonProperty("$set")]
        public Set Set { get; set; }
    }

    /// <summary>
    /// The property name itself equals the key that Set.LastNpsDate maps to, so default naming
    /// yields the same key without an attribute.
    /// </summary>
    public class UserProfileDataSetOnce
    {
        public string last_nps_quicken_windows { get; set; }
    }
}
