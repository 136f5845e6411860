using System;
using System.Collections.Generic;

namespace Garmevo.Capabilities.Helper
{
    /// <summary>
    /// Arbitrates which first-run adoption overlay is showing so they stack in priority order instead of colliding
    /// (task 2249697012: when several intros arrive together, show one at a time by importance and bring the next forward
    /// when a higher-priority one closes). One overlay is visible at a time; a higher-priority request preempts the current
    /// one (which is paused and queued at its own rank); otherwise the request queues in priority order. The overlays are
    /// alternatives (coachmark, side panel, modal banner), not layers, so there is never a need to show one beneath another.
    /// </summary>
    public static class IntroOverlayCoordinator
    {
        private class Entry
        {
            /// <summary>
            /// Matched by reference equality in Withdraw, so callers must pass the same object each
            /// time.
            /// </summary>
            public object Token;
            public IntroPriority Priority;
            public Action Show;
            public Action Pause;
        }

        private static Entry current;
        private static readonly List<Entry> queue = new List<Entry>();
        private static readonly object sync = new object();

        /// <summary>Ask to show an overlay at the given priority; show/pause run on the overlay's own thread.</summary>
        public static void Request(object token, IntroPriority priority, Action show, Action pause)
        {
            lock (sync)
            {
                // With nothing showing, the request is shown right away without being queued.
                if (current == null)
                {
                    current = new Entry { Token = token, Priority = priority, Show = show, Pause = pause };
                    show();
                    return;
                }

                // A lower enum value means higher priority; equal priority queues behind the current
                // overlay instead of preempting it.
                if (priority < current.Priority)
                {
                    // Preempt: pause the visible lower-priority overlay, queue it at its rank, show this one now.
                    var preempted = current;
                    // current is replaced before Pause runs, so a request made from inside Pause sees
                    // the new overlay.
                    current = new Entry { Token = token, Priority = priority, Show = show, Pause = pause };
                    preempted.Pause?.Invoke();
                    Enqueue(preempted);
                    show();
                }
                else
                {
                    Enqueue(new Entry { Token = token, Priority = priority, Show = show, Pause = pause });
                }
            }
        }

        /// <summary>The current overlay closed; bring up the next queued one, in priority order.</summary>
        public static void NotifyClosed()
        {
            lock (sync)
            {
                // Only the current overlay's close should call this; an extra call would show the next
                // queued overlay too early.
                current = null;
                if (queue.Count == 0)
                {
                    return;
                }
                var next = queue[0];
                queue.RemoveAt(0);
                current = next;
                // A preempted overlay is resumed by calling its Show delegate again.
                next.Show();
            }
        }

        /// <summary>Withdraw a queued (not yet shown) overlay.</summary>
        public static void Withdraw(object token)
        {
            // Only queued entries are removed; a withdrawn token that is currently showing stays
            // until NotifyClosed.
            lock (sync)
            {
                queue.RemoveAll(e => e.Token == token);
            }
        }

        private static void Enqueue(Entry entry)
        {
            // New entries go in front of the first strictly lower-priority entry, so equal
            // priorities keep their arrival order.
            var index = queue.FindIndex(e => e.Priority > entry.Priority);
            if (index < 0)
            {
                queue.Add(entry);
            }
            else
            {
                queue.Insert(index, entry);
            }
        }
    }
}
