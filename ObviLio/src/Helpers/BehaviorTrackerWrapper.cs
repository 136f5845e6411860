/*
 * Forwards each telemetry call to the shared QWClientUploader.BehaviorTracker, so code depending
 * on IBehaviorTracker need not reach that static tracker itself. Every Track method passes null as
 * the first argument and the event data unchanged, differing only in the event group and the final
 * flag, which is true only for mandatory events.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;

namespace ObviLio.Helpers
{
    /// <summary>
    /// Holds no state of its own; every member delegates straight through.
    /// </summary>
    internal class BehaviorTrackerWrapper : IBehaviorTracker
    {
        #region Public Methods

        public void TrackFeatureEvent(string eventData)
        {
            QWClientUploader.BehaviorTracker.TrackBehavior(null, eventData,
                enumEventGroup.Telemetry_Feature_Entry, false);
        }

        public void TrackNoPreferenceEvent(string eventData)
        {
            QWClientUploader.BehaviorTracker.TrackBehavior(null, eventData,
                enumEventGroup.Telemetry_Noaction_Event, false);
        }

        public void TrackUserEvent(string eventData)
        {
            QWClientUploader.BehaviorTracker.TrackBehavior(null, eventData,
                enumEventGroup.Telemetry_User_Event, false);
        }

        public void TrackAlwaysEvent(string eventData)
        {
            // Unlike TrackMandatoryEvent, this passes false as the last argument even though its
            // group is Always.
            QWClientUploader.BehaviorTracker.TrackBehavior(null, eventData,
                enumEventGroup.Always, false);
        }

        /// <summary>
        /// Mandatory events go out at once rather than waiting for the next upload.
        /// </summary>
        public void TrackMandatoryEvent(string eventData)
        {
            QWClientUploader.BehaviorTracker.TrackBehavior(null, eventData,
                enumEventGroup.Mandatory, true);
        }

        public void InitializeSubscriptionInfo()
        {
            // Passed straight through with no arguments; this class does nothing to order it
            // against the Track calls.
            QWClientUploader.BehaviorTracker.InitializeSubscriptionInfo();
        }

        #endregion
    }
}
