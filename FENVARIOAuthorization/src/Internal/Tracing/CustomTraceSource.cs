/*
 * Gives the process one shared trace source. Each event goes both to an in-memory queue of the
 * latest 200 records and to a size-limited rolling log file in a folder under the local
 * application data directory. Instance builds the source on first access, using
 * Logger.TraceSourceLevels at that moment. Reset drops the cached instance, so the next access
 * builds a new one with the levels current then. Every helper forwards to TraceEvent with a fixed
 * event id, and exceptions are logged through ToString so their stack traces are kept.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace FENVARIO.Authorization.Internal.Tracing
{
    internal class CustomTraceSource : TraceSource
    {
        private static CustomTraceSource sCustomTraceSource;

        private CustomTraceSource(string name, SourceLevels defaultLevel)
            : base(name, defaultLevel)
        {
            var traceListener = new MemoryQueueTraceListener(200);
            Listeners.Add(traceListener);

            // MaxFileSizeInMB is compared against the current file size plus the incoming record,
            // so the file rolls to a numbered copy just before it would pass 2 MB.
            var fileLog = new RollingLogFileTraceListener
            {
                Location = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quicken\\Common\\Authorization\\v1\\Logs"),
                BaseFileName = "QuickenAuthorizationLog.txt",
                MaxFileSizeInMB = 2
            };
            Listeners.Add(fileLog);
        }
        public static CustomTraceSource Instance
        {
            get
            {
                if (sCustomTraceSource == null)
                    sCustomTraceSource = new CustomTraceSource("QuickenAuthorization", Logger.TraceSourceLevels);

                return sCustomTraceSource;
            }
        }

        public void Error(Exception ex)
        {
            TraceEvent(TraceEventType.Error, (int)TraceEventId.Unknown, ex.ToString());
        }

        public void Info(string message)
        {
            TraceEvent(TraceEventType.Information, (int)TraceEventId.Unknown, message);
        }

        public void Method(MethodBase methodBase, params object[] parameterValues)
        {
            // Only the formatted method name and argument values are logged; out parameters are
            // left out by GetMethodInput.
            TraceEvent(TraceEventType.Information, (int)TraceEventId.MethodInvoked, TracingUtility.GetMethodInput(methodBase, parameterValues));
        }

        public static void Reset()
        {
            sCustomTraceSource = null;
        }

        public void Warning(Exception ex)
        {
            TraceEvent(TraceEventType.Warning, (int)TraceEventId.Unknown, ex.ToString());
        }

        public void Warning(string message)
        {
            TraceEvent(TraceEventType.Warning, (int)TraceEventId.Unknown, message);
        }
    }
}
