using System;
using System.Collections.Generic;
using System.Linq;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Services.Mixpanel;

namespace QWClientUploader
{
    /// <summary>
    /// Takes the behavior events the host and the screens report ("event;key:value;..." strings
    /// with their event group) and hands them to the usage-data tracker. Events of the Always group
    /// and mandatory ones go out at once; the rest wait until the host asks for an upload.
    /// </summary>
    public static class BehaviorTracker
    {
        private static readonly object pendingEventsLock = new object();
        private static readonly List<MixpanelData> pendingEvents = new List<MixpanelData>();

        /// <summary>
        /// Tracking starts with the first event: the data sent with every event (user, version,
        /// screen, subscription) is read once, here, and the events cached before are sent.
        /// </summary>
        static BehaviorTracker()
        {
            MixpanelHelper.Instance.InitCommonData();
        }

        public static void TrackBehavior(object sender, string eventData, enumEventGroup eventGroup, bool mandatory = false)
        {
            // The event keeps the time it happened at, not the time its batch is uploaded.
            var mixpanelData = new MixpanelData(eventData, DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"), eventGroup == enumEventGroup.ForQdpOnly);
            if (eventGroup == enumEventGroup.Always)
            {
                MixpanelHelper.Instance.TrackAlwaysEvent(mixpanelData);
            }
            else if (mandatory)
            {
                MixpanelHelper.Instance.TrackEvent(mixpanelData);
            }
            else
            {
                lock (pendingEventsLock)
                {
                    pendingEvents.Add(mixpanelData);
                }
            }
        }

        /// <summary>
        /// Sends the waiting events in batches, the data-platform-only ones apart from the rest.
        /// </summary>
        public static void UploadEvents()
        {
            List<MixpanelData> events;
            lock (pendingEventsLock)
            {
                events = new List<MixpanelData>(pendingEvents);
                pendingEvents.Clear();
            }
            MixpanelHelper.Instance.SendInBatch(events.Where(mixpanelData => !mixpanelData.ForQdp).ToList());
            MixpanelHelper.Instance.SendInBatch(events.Where(mixpanelData => mixpanelData.ForQdp).ToList(), true);
        }

        /// <summary>
        /// Re-reads the subscription (tier, country, subscriber status) sent with every event, after
        /// the entitlement changed.
        /// </summary>
        public static void InitializeSubscriptionInfo()
        {
            MixpanelHelper.Instance.InitializeSubscriptionInfo();
        }
    }
}
