/*
 * Sends LifeHub usage events to Mixpanel under one event name, with an action property that tells
 * which interaction happened. Each public method builds a fresh MixpanelData through CreateData,
 * adds the action and any detail properties, and passes it to MixpanelHelper.Instance.TrackEvent.
 * Events that carry only an action share TrackAction, while methods with extra properties repeat
 * the same pattern inline. Each send is wrapped in a catch-all, so a tracking failure never
 * reaches the calling UI code.
 */
using System;
using Intuit.Dalvevik.Services.Mixpanel;

namespace EvmeFen.LifeHub
{
    internal static class LifeHubMixpanelTracker
    {
        /// <summary>
        /// Every event from this class uses this one name; the action property is what tells them
        /// apart.
        /// </summary>
        private const string EventName = "lifeHubIntegration";

        public static void TrackNonSubscriberTabShown()
        {
            TrackAction("NonSubscriber tab shown");
        }

        public static void TrackNonSubscriberTabClicked()
        {
            TrackAction("NonSubscriber tab clicked");
        }

        /// <summary>
        /// The slide number is sent as text, so a click on slide 3 is recorded as "3".
        /// </summary>
        public static void TrackNonSubscriberGetStartedClicked(int slideNumber)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "NonSubscriber GS clicked");
                data.AddProperty("getStartedClickedAt", slideNumber.ToString());
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        public static void TrackCarouselNavigation(int fromSlide, int toSlide, bool isNext)
        {
            try
            {
                var data = CreateData();
                // isNext picks the Next or Back label, and the slide pair goes out as text such as
                // "2 to 3".
                data.AddProperty("action", isNext ? "Carousel Next clicked" : "Carousel Back clicked");
                data.AddProperty("carouselNavigation", fromSlide + " to " + toSlide);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }
        /// <summary>
        /// Uses the same carouselNavigation format as TrackCarouselNavigation, so a dot jump from
        /// slide 1 to slide 4 is sent as "1 to 4".
        /// </summary>
        public static void TrackCarouselDotClicked(int fromSlide, int toSlide)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "Carousel dot clicked");
                data.AddProperty("carouselNavigation", fromSlide + " to " + toSlide);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        public static void TrackSubscriberTabClicked()
        {
            TrackAction("Subscriber tab clicked");
        }

        public static void TrackRetrieveDataSuccess()
        {
            TrackAction("Retrieve LifeHub data success");
        }

        public static void TrackRetrieveDataFailed(string reason)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "Retrieve LifeHub data failed");
                // A null reason is sent as an empty string, so the property is always present.
                data.AddProperty("reason", reason ?? string.Empty);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        public static void TrackCategorySelected(string categoryName)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "Category selected");
                // A null category is likewise sent as an empty string.
                data.AddProperty("categoryName", categoryName ?? string.Empty);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        public static void TrackDocumentSelected(string documentType, bool hasAttachment, bool hasReminder, bool isShared, string documentExtension)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "Document selected");
                data.AddProperty("documentTypeInLifeHub", documentType ?? string.Empty);
                // Booleans are lower-cased so they are sent as "true" and "false", not as .NET's
                // "True" and "False".
                data.AddProperty("hasAttachment", hasAttachment.ToString().ToLowerInvariant());
                data.AddProperty("hasReminder", hasReminder.ToString().ToLowerInvariant());
                data.AddProperty("isShared", isShared.ToString().ToLowerInvariant());
                data.AddProperty("documentExtension", documentExtension ?? string.Empty);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        /// <summary>
        /// Only the length of the query is recorded, never the query text.
        /// </summary>
        public static void TrackSearchUsed(int queryLength)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "Search used");
                data.AddProperty("searchQueryLength", queryLength.ToString());
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        public static void TrackPreviewEnlarged()
        {
            TrackAction("Preview Enlarged");
        }

        public static void TrackAttachmentDownload()
        {
            TrackAction("Attachment Download");
        }

        public static void TrackOpenInLifeHub()
        {
            TrackAction("Open in LifeHub");
        }

        public static void TrackRefresh()
        {
            TrackAction("Refresh LifeHub");
        }

        public static void TrackMultiPageDocumentView(string documentType)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", "Multi page document view");
                // Sends the same documentTypeInLifeHub property as TrackDocumentSelected, so the
                // two events can be compared by document type.
                data.AddProperty("documentTypeInLifeHub", documentType ?? string.Empty);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        public static void TrackOpenLifeHubWebApp()
        {
            TrackAction("Open LifeHub web app / Add Item / Settings");
        }

        public static void TrackDataSecurityClicked()
        {
            TrackAction("Data Security icon clicked");
        }

        /// <summary>
        /// Shared path for events whose only detail is the action text.
        /// </summary>
        private static void TrackAction(string actionValue)
        {
            try
            {
                var data = CreateData();
                data.AddProperty("action", actionValue);
                MixpanelHelper.Instance.TrackEvent(data);
            }
            catch
            {
                // Tracking errors must not throw
            }
        }

        private static MixpanelData CreateData()
        {
            // The timestamp is UTC and its separators are quoted literals, so culture settings
            // cannot change them; for example, 14:05:09 UTC gives a time part of T14:05:09.
            return new MixpanelData(EventName, DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"), false);
        }
    }
}
