/*
 * Keeps one process-wide table of pending data batches, keyed by queue id. InsertMessage stores a
 * batch and sends its JSON to the host app manager. Replies are filed through AddMessageData, and
 * callers poll AreWeThereYet until every reply is in. The three methods share one lock.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.MessageQueue
{
    public class MessageQueue
    {
        private readonly object syncObject = new object();
        private static readonly MessageQueue messageQueue = new MessageQueue();

        private MessageQueue()
        {
            Messages = new Dictionary<int, MessageQueueData>();
        }

        public static MessageQueue Instance => messageQueue;

        public Dictionary<int, MessageQueueData> Messages { get; set; }

        public int InsertMessage(MessageQueueData messageQueueData)
        {
            lock (syncObject)
            {
                // Dictionary.Add throws on a repeated id, and the ids made by MessageQueueData's
                // constructor are unique within the process.
                Messages.Add(messageQueueData.MessageQueueId, messageQueueData);
                // The host is told while the lock is still held, so a reply that arrives on
                // another thread waits in AddMessageData until this call returns.
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").GetMcpMessageData(JsonConvert.SerializeObject(messageQueueData));
            }

            return messageQueueData.MessageQueueId;
        }

        public bool AreWeThereYet(int messageQueueId)
        {
            lock (syncObject)
            {
                if (Messages.ContainsKey(messageQueueId))
                {
                    return Messages[messageQueueId].AreWeThereYet;
                }
            }

            // An unknown id reads the same as a batch that is not finished yet.
            return false;
        }

        public void AddMessageData(int messageQueueId, int messageId, string message)
        {
            lock (syncObject)
            {
                if (Messages.ContainsKey(messageQueueId))
                {
                    // Replies for unknown queue ids are dropped without notice.
                    Messages[messageQueueId].AddMessageData(messageId, message);
                }
            }
        }
    }
}
