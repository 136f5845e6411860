/*
 * Loads a grab cursor from a packaged .cur resource on first access and caches it. Later reads
 * reuse that cursor. If the resource is missing or loading throws, the hand cursor is used
 * instead.
 */
using System.Windows.Input;
using System;

namespace Garmevo.Interface.Helpers
{
    public static class CursorHelper
    {
        private static Cursor grabCursor;
        private static bool initialized;

        public static Cursor GrabCursor
        {
            get
            {
                if (!initialized)
                {
                    // Set before the attempt, so a failed load is not retried and later reads
                    // return the cached fallback.
                    initialized = true;
                    try
                    {
                        var resource = System.Windows.Application.GetResourceStream(
                            new Uri("/EvmeFen;component/Dashboard/Resources/Cursors/grab.cur", UriKind.Relative));
                        if (resource != null)
                        {
                            grabCursor = new Cursor(resource.Stream);
                        }
                    }
                    catch
                    {
                    }
                    if (grabCursor == null)
                    {
                        grabCursor = Cursors.Hand;
                    }
                }
                return grabCursor;
            }
        }
    }
}
