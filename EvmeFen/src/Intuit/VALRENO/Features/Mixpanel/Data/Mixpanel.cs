/*
 * Models the Mixpanel decide response (its notifications and surveys lists) and turns a user's NPS
 * rating, optional feedback text and optional contact details into the records sent back.
 * MixpanelDecideResponse checks eligibility by asking each Survey, and each Survey asks its
 * Collections whether a name contains "quicken_windows". GetFeedbackData picks a survey and a
 * collection, reads question ids from that survey, and builds a list of answer and profile
 * records. All records in that list share one timestamp, EncodedUserId and token. GetDismissData
 * builds only the profile record that stamps the last NPS date. EncodedUserId is excluded from
 * JSON, so it must be assigned after deserialization, or every record's DistinctId stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.VALRENO.Features.Mixpanel.Data;
using Intuit.Dalvevik.Instrumentation;
using Intuit.Dalvevik.QuickenBase.CoreServices;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.AppSetting;
using Intuit.Dalvevik.CyroLix.LinkingUtilities;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Extensions;
using Newtonsoft.Json.Converters;

namespace Intuit.VALRENO.Features.Mixpanel.Data
{
    public class MixpanelDecideResponse
    {
        [JsonProperty("notifications")]
        public List<Notification> Notifications { get; set; }

        [JsonProperty("surveys")]
        public List<Survey> Surveys { get; set; }

        //Encoded id to stream this data Back to Mixpanel
        [JsonIgnore]
        public string EncodedUserId { get; set; }

        /// <summary>
        /// Has no JsonProperty or JsonIgnore, so Newtonsoft matches it by its own name. When true,
        /// GetFeedbackData drops the free-text answer and the contact fields.
        /// </summary>
        public bool Anonymous { get; set; }

        public bool IsEligibleForSurvey()
        {
            if (Surveys == null || Surveys.Count == 0)
                return false;
            // The non-short-circuiting | folds over every survey and gives true when any one has a
            // matching collection; surveys yielding false, true, false give true.
            return Surveys.Aggregate(false, (current, survey) => current | survey.IsEligibleForSurvey());
        }

        /// <summary>
        /// Expects IsEligibleForSurvey to have passed; the first Windows-targeted survey and its
        /// Windows collection are used, falling back to the first ones, and an empty list throws.
        /// </summary>
        public Object GetFeedbackData(int npsRating, String feedback, bool sendContactInfo, SignUpRequest userDetails)
        {
            List<MixpanelFeedbackData> data = new List<MixpanelFeedbackData>();
            Survey survey = Surveys.FirstOrDefault(s => s.IsEligibleForSurvey()) ?? Surveys[0];
            // Collections must be non-null, because FirstOrDefault throws on null. The fallback
            // index also throws when the list is empty.
            Collection collection = survey.Collections.FirstOrDefault(c => c.IsObviLiosSurvey()) ?? survey.Collections[0];
            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Fractional seconds since the Unix epoch in UTC, so 90.5 seconds after that epoch
            // gives 90.5. It is computed once so every record in the batch carries the same Time.
            double secondsSinceEpoch = (DateTime.UtcNow - unixEpoch).TotalSeconds;
            MixpanelFeedbackDataAnonymous feedbackData = new MixpanelFeedbackDataAnonymous()
            {
                Time = secondsSinceEpoch,
                DistinctId = EncodedUserId,
                Token = Constants.MixPanelTokenValue,
                Append = new Append()
            };
            // The rating is sent as a string, so 9 becomes "9". QuestionId is -1 when the survey
            // has no "multiple_choice" question.
            feedbackData.Append.Answers = new Answers()
            {
                SurveyId = survey.Id,
                CollectionId = collection.Id,
                Value = npsRating.ToString(),
                QuestionType = "multiple_choice",
                QuestionId = survey.GetMultipleChoiceQuestionId()
            };
            data.Add(feedbackData);

            // The text answer is a second $append record. It is added only for a non-anonymous
            // user whose feedback has non-whitespace characters, so null or "  " adds nothing.
            if (!Anonymous && !String.IsNullOrWhiteSpace(feedback))
            {
                MixpanelFeedbackDataAnonymous secondData = new MixpanelFeedbackDataAnonymous()
                {
                    Time = secondsSinceEpoch,
                    DistinctId = EncodedUserId,
                    Token = Constants.MixPanelTokenValue,
                    Append = new Append()
                    {
                        Answers = new Answers()
                        {
                            SurveyId = survey.Id,
                            CollectionId = collection.Id,
                            Value = feedback,
                            QuestionType = "text",
                            QuestionId = survey.GetTextQuestionId()
                        }
                    }
                };
                data.Add(secondData);
            }

            {
                // The $set profile record is added in every case, so the list holds two or three
                // entries, in the order rating, optional text, profile.
                MixpanelFeedbackDataNamed thirdData = new MixpanelFeedbackDataNamed()
                {
                    Time = secondsSinceEpoch,
                    DistinctId = EncodedUserId,
                    Token = Constants.MixPanelTokenValue,
                    Set = new Set()
                };

                // Minute precision on a 24-hour clock. It comes from a second UtcNow read, so it
                // can differ slightly from Time.
                thirdData.Set.LastNpsDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm");
                // Contact fields are filled only when all three conditions hold. Otherwise Set
                // carries just LastNpsDate and the other fields stay null.
                if (!Anonymous && sendContactInfo && userDetails != null)
                {
                    thirdData.Set.LastClient = "quicken_windows";
                    thirdData.Set.Email = userDetails.EmailDetails.EmailID;
                    var name = userDetails.GetFirstNameStruct();
                    thirdData.Set.FirstName = name.GivenName;
                    thirdData.Set.LastName = name.SurName;
                    thirdData.Set.Phone = userDetails.GetPhoneNumber();
                    thirdData.Set.Username = userDetails.Username;
                }
                data.Add(thirdData);
                // Returned as Object although it is a List<MixpanelFeedbackData>, so callers must
                // cast it or serialize it as is.
                return data;
            }
        }

        /// <summary>
        /// Records a dismissal as a single $set profile record that holds only the last NPS date,
        /// with no answers and no contact fields.
        /// </summary>
        public List<MixpanelFeedbackData> GetDismissData()
        {
            List<MixpanelFeedbackData> data = new List<MixpanelFeedbackData>();

            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double secondsSinceEpoch = (DateTime.UtcNow - unixEpoch).TotalSeconds;

            MixpanelFeedbackDataNamed thirdData = new MixpanelFeedbackDataNamed()
            {
                Time = secondsSinceEpoch,
                DistinctId = EncodedUserId,
                Token = Constants.MixPanelTokenValue,
                Set = new Set()
            };
            thirdData.Set.LastNpsDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm");
            data.Add(thirdData);

            return data;
        }
    }

    public class Collection
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Case-sensitive substring match. A null Name throws.
        /// </summary>
        public bool IsObviLiosSurvey()
        {
            return Name.Contains("quicken_windows");
        }
    }

    public class ExtraData
    {
        [JsonProperty("choices")]
        public List<String> Choices { get; set; }
    }

    public class Survey
    {
        [JsonProperty("collections")]
        public List<Collection> Collections { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("questions")]
        public List<Question> Questions { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Uses the same any-match fold as the response level, but over this survey's collections.
        /// A null or empty list gives false.
        /// </summary>
        public bool IsEligibleForSurvey()
        {
            if (Collections == null || Collections.Count == 0)
                return false;
            return Collections.Aggregate(false, (current, collection) => current | collection.IsObviLiosSurvey());
        }

        /// <summary>
        /// Returns the id of the first question whose Type is exactly "multiple_choice", else -1.
        /// Questions must be non-null for the loop to run.
        /// </summary>
        public int GetMultipleChoiceQuestionId()
        {
            foreach (Question question in Questions)
            {
                if (question.Type == "multiple_choice")
                {
                    return question.Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// Uses the same scan for "text" questions. A -1 result passes unchanged into the text
        /// answer's QuestionId.
        /// </summary>
        public int GetTextQuestionId()
        {
            foreach (Question question in Questions)
            {
                if (question.Type == "text")
                {
                    return question.Id;
                }
            }
            return -1;
        }
    }
}
