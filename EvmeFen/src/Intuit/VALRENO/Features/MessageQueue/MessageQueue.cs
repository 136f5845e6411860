/*
 * Tracks groups of pending message requests: MessageQueueData gets a random queue id and one empty
 * result slot per message id, MessageQueue.Instance stores it and passes its JSON to the app
 * manager, results are filled later through AddMessageData, and AreWeThereYet reports when every
 * slot of a group holds text. All queue methods take one lock on the singleton.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

using Intuit.VALRENO.Features.Common.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;

namespace Intuit.VALRENO.Features.MessageQueue
{
    public class MessageQueue
    {
        object syncObject = new object();
        private static readonly MessageQueue messageQueue = new MessageQueue();
        private MessageQueue()
        {
            Messages = new Dictionary<int, MessageQueueData>();
        }

        public Dictionary<int, MessageQueueData> Messages { get; set; }

        public static MessageQueue Instance
        {
            get
            {
                return messageQueue;
            }
        }

        /// <summary>
        /// An id already present makes Dictionary.Add throw, so the app manager is not called for a
        /// colliding random id.
        /// </summary>
        public int InsertMessage(MessageQueueData messageQueueData)
        {
            lock (syncObject)
            {
                Messages.Add(messageQueueData.MessageQueueId, messageQueueData);
                IQWAppManager cqwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                // The JSON holds only messageQueueId and messageIds, since the results are
                // JsonIgnore.
                cqwAppManager.GetMcpMessageData(JsonConvert.SerializeObject(messageQueueData));
            }
            return messageQueueData.MessageQueueId;
        }

        /// <summary>
        /// False for an unknown queue id as well as for an unfinished group.
        /// </summary>
        public bool AreWeThereYet(int messageQueueId)
        {
            lock (syncObject)
            {
                if (Messages.ContainsKey(messageQueueId)) return Messages[messageQueueId].AreWeThereYet;
            }
            return false;
        }

        /// <summary>
        /// Unknown queue ids and unknown message ids are ignored without error.
        /// </summary>
        public void AddMessageData(int messageQueueId, int messageId, string message)
        {
            lock (syncObject)
            {
                if (Messages.ContainsKey(messageQueueId)) Messages[messageQueueId].AddMessageData(messageId, message);
            }
        }
    }

    public class MessageQueueData
    {
        /// <summary>
        /// Shared by all instances and locked because Random is not safe for concurrent use.
        /// </summary>
        private static readonly Random random = new Random();

        public MessageQueueData(List<int> messageId)
        {
            lock (random)
            {
                // The upper bound is exclusive, so ids run from 0 to int.MaxValue - 1.
                MessageQueueId = random.Next(0, int.MaxValue);
            }
            MessagesId = messageId;
            InitializeResults();
        }

        [JsonProperty("messageQueueId")]
        public int MessageQueueId { get; set; }

        [JsonProperty("messageIds")]
        public List<int> MessagesId { get; set; }

        [JsonIgnore]
        public Dictionary<int, string> MessagesResult { get; set; }

        /// <summary>
        /// True once no slot is null, empty or whitespace; an empty id list yields true at once.
        /// </summary>
        [JsonIgnore]
        public bool AreWeThereYet
        {
            get
            {
                foreach (KeyValuePair<int, string> item in MessagesResult)
                {
                    if (String.IsNullOrWhiteSpace(item.Value)) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Resets every slot to empty; a repeated id in MessagesId makes Add throw
        /// ArgumentException.
        /// </summary>
        public void InitializeResults()
        {
            MessagesResult = new Dictionary<int, string>(MessagesId.Count);

            foreach (int item in MessagesId)
            {
                MessagesResult.Add(item, String.Empty);
            }
        }

        public void AddMessageData(int messageId, string message)
        {
            if (MessagesResult.ContainsKey(messageId)) MessagesResult[messageId] = message;
        }
    }
}
