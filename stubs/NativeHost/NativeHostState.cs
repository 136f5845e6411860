// Stands in for the native host program: the state its interop classes (CQWAppManager, QMenu,
// CSyncInterface, CAuthInterface) would read from and write to the native side.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace NativeHost
{
    /// <summary>
    /// One store for the whole process, as the native program is one: values are kept under
    /// "Class.Member" keys. A query that nothing has set answers its default (false, 0, empty),
    /// so no licence, subscription or sign-in check is answered as passed unless a caller's or a
    /// test's own call set it. Every call the host is asked to carry out goes to the trace output
    /// and to the host's log (Log).
    /// </summary>
    public static class NativeHostState
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static readonly List<string> log = new List<string>();

        public static void Set(string key, object value)
        {
            lock (sync)
            {
                values[key] = value;
            }
        }

        public static T Get<T>(string key, T fallback = default(T))
        {
            lock (sync)
            {
                object value;
                return values.TryGetValue(key, out value) && value is T ? (T)value : fallback;
            }
        }

        /// <summary>
        /// Written as "Class.Member(arg, ...)".
        /// </summary>
        public static void Record(string call, params object[] args)
        {
            string line = call + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")";
            lock (sync)
            {
                log.Add(line);
            }
            Trace.WriteLine(line, "NativeHost");
        }

        /// <summary>
        /// The calls recorded so far, oldest first.
        /// </summary>
        public static string[] Log()
        {
            lock (sync)
            {
                return log.ToArray();
            }
        }

        /// <summary>
        /// Forgets every value, as a fresh start of the host would.
        /// </summary>
        public static void Reset()
        {
            lock (sync)
            {
                values.Clear();
                log.Clear();
            }
        }
    }
}
