/*
 * Appends each trace record as one line to a log file and keeps up to three older copies, named
 * with the suffixes .1, .2 and .3. Before appending, TraceEvent checks whether the current file
 * plus the new record would be larger than MaxFileSizeInMB. If it would, every file moves up one
 * suffix and .3 is discarded. The roll and the append each run under a machine-wide named mutex,
 * so processes writing to the same folder take turns. Any exception in TraceEvent, including a
 * mutex timeout, is printed to the console and swallowed, so a logging failure doesn't reach the
 * code that traced.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace FENVARIO.Authorization.Internal.Tracing
{
    internal class RollingLogFileTraceListener : TraceListener
    {
        public string BaseFileName { get; set; }

        public string Location { get; set; }

        public long MaxFileSizeInMB { get; set; }

        private static Mutex AcquireLogAccessMutex()
        {
            bool createdNew;
            // The rule lets every account open and wait on the mutex, so processes running as
            // different users can share the same global name.
            var rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
            var securitySettings = new MutexSecurity();
            securitySettings.AddAccessRule(rule);
            const string mutexName = "Global\\51853A43-3FD9-4BC7-83EE-2908A67D6A7A";
            var mutex = new Mutex(false, mutexName, out createdNew, securitySettings);

            // A timeout becomes a TimeoutException. TraceEvent catches it, so that record is lost
            // instead of the caller waiting longer.
            var haveAccess = mutex.WaitOne(10000);  // wait up to 10 seconds for exclusive access to log files
            if (!haveAccess)
            {
                throw new TimeoutException("Timed out waiting for log access mutex");
            }
            return mutex;
        }

        private static double ConvertBytesToMegabytes(long bytes)
        {
            // The value is divided by 1024 twice, so 2,097,152 bytes gives exactly 2.0. Because
            // the divisor is a float, partial megabytes show up as fractions and can be compared
            // with the whole-number limit.
            return (bytes / 1024f) / 1024f;
        }

        private void RollLogFiles()
        {
            // The mutex is taken separately for the roll and for the append, so another process
            // may write between the two steps.
            using (var mutex = AcquireLogAccessMutex())
            {
                try
                {
                    var file = Path.Combine(Location, BaseFileName);
                    var file1 = Path.Combine(Location, BaseFileName + ".1");
                    var file2 = Path.Combine(Location, BaseFileName + ".2");
                    var file3 = Path.Combine(Location, BaseFileName + ".3");

                    //delete last log file
                    if (File.Exists(file3))
                    {
                        File.Delete(file3);
                    }

                    //roll old log files
                    if (File.Exists(file2))
                    {
                        // The moves go from the oldest copy down, so each destination name has
                        // just been freed. File.Move throws if its destination already exists.
                        File.Move(file2, file3);
                    }
                    if (File.Exists(file1))
                    {
                        File.Move(file1, file2);
                    }
                    if (File.Exists(file))
                    {
                        File.Move(file, file1);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }


        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            try
            {
                // CRLF is added so that each record takes one line in the file.
                var traceRecord = TracingUtility.GetTraceRecord(eventCache, eventType, message) + "\r\n";
                var file = Path.Combine(Location, BaseFileName);

                //check if folder exists
                if (!Directory.Exists(Location))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(Location);
                }

                // check log files for roll
                if (File.Exists(file))
                {
                    // The size counts the existing file, the UTF-8 record with its CRLF, and one
                    // extra byte. With a 2 MB limit, a file of 2,097,100 bytes and a 100-byte
                    // record give 2,097,201 bytes. That is just over 2.0 MB, so the files roll
                    // first.
                    var newSizeInBytes = new FileInfo(file).Length
                                         + Encoding.UTF8.GetByteCount(traceRecord)
                                         + 1;

                    var newSizeInMB = ConvertBytesToMegabytes(newSizeInBytes);
                    if (newSizeInMB > MaxFileSizeInMB)
                    {
                        RollLogFiles();
                    }
                }

                using (var mutex = AcquireLogAccessMutex())
                {
                    try
                    {
                        // After a roll the base file is gone, so AppendAllText starts a new one.
                        File.AppendAllText(file, traceRecord);
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception ex)
            {
                //log to console and suppress error
                Console.WriteLine("Unable to log. Error: '" + ex.Message + "'");
            }

        }
        public override void Write(string message)
        {
            if (Debugger.IsAttached)
            {
                throw new NotImplementedException();
            }
        }

        public override void WriteLine(string message)
        {
            if (Debugger.IsAttached)
            {
                throw new NotImplementedException();
            }
        }
    }
}
