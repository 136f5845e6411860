/*
 * Holds one batch of data requests and its replies. The constructor gives the batch a fresh id and
 * an empty result slot for each message id. AddMessageData fills the slots, and AreWeThereYet
 * reports when all of them are filled. Only the queue id and the message ids go into JSON; the
 * results stay local.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.MessageQueue
{
    public class MessageQueueData
    {
        /// <summary>
        /// The message ids the data queries send, one per kind of data asked of the host.
        /// </summary>
        public enum Flavor
        {
            FI_IDENTIFIERS = 1,
            AGG_TYPES,
            BILLS,
            HAS_BUDGET,
            ACCT_TYPES,
            LAST_AGG_ERRORS,
            DC_FIS,
            EWC_FIS
        }

        private static int lastMessageQueueId;

        public MessageQueueData(List<int> messageId)
        {
            // Each batch takes the next id, so batches made close together never share one.
            MessageQueueId = System.Threading.Interlocked.Increment(ref lastMessageQueueId);
            MessagesId = messageId;

            InitializeResults();
        }

        public void InitializeResults()
        {
            // A message id listed twice makes Add throw, so the list must hold distinct ids.
            // Calling this again wipes every reply already stored.
            MessagesResult = new Dictionary<int, string>(MessagesId.Count);

            foreach (var messageId in MessagesId)
            {
                MessagesResult.Add(messageId, string.Empty);
            }
        }

        [JsonProperty("messageQueueId")]
        public int MessageQueueId { get; set; }

        [JsonProperty("messageIds")]
        public List<int> MessagesId { get; set; }

        [JsonIgnore]
        public Dictionary<int, string> MessagesResult { get; set; }

        [JsonIgnore]
        public bool AreWeThereYet
        {
            get
            {
                // A slot counts as filled only when its text is neither empty nor whitespace. With
                // ids [1, 3], storing "x" for 1 still gives false, and then storing "y" for 3
                // gives true. An empty id list counts as complete at once.
                foreach (var pair in MessagesResult)
                {
                    if (string.IsNullOrWhiteSpace(pair.Value))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        
        public void AddMessageData(int messageId, string message)
        {
            // Ids outside the batch are ignored, and storing blank text leaves the slot unfilled.
            if (MessagesResult.ContainsKey(messageId))
            {
                MessagesResult[messageId] = message;
            }
        }
    }
}
