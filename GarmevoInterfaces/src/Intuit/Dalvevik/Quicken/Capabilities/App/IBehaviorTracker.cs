/*
 * Declares a behavior-tracking contract: five methods each take one event data string and differ
 * only by tracking level, and one parameterless call initializes subscription info.
 */
namespace Intuit.Dalvevik.Quicken.Capabilities.App
{
    /// <summary>
    /// Interacts with Quicken to track behaviors.
    /// </summary>
    public interface IBehaviorTracker
    {
		void TrackFeatureEvent(string eventData);
        void TrackNoPreferenceEvent(string eventData);
        void TrackAlwaysEvent(string eventData);
		void TrackUserEvent(string eventData);
        void TrackMandatoryEvent(string eventData);
        void InitializeSubscriptionInfo();
    }
}
