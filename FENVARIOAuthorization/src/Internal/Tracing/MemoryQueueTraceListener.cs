/*
 * Holds the most recent formatted trace records in memory, with the count limited by the value
 * given to the constructor. Each TraceEvent formats the record through TracingUtility, drops the
 * oldest record if the queue is full, and then enqueues the new one.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace FENVARIO.Authorization.Internal.Tracing
{
    internal class MemoryQueueTraceListener : TraceListener
    {
        private readonly int mMaxRecords;
        private readonly ConcurrentQueue<string> mQueue = new ConcurrentQueue<string>();

        public MemoryQueueTraceListener(int maxRecords)
        {
            mMaxRecords = maxRecords;
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            var traceRecord = TracingUtility.GetTraceRecord(eventCache, eventType, message);
            // With a limit of 200, the 201st event removes the first record before adding its own,
            // so the queue keeps the newest records in arrival order.
            if (mQueue.Count >= mMaxRecords)
            { string dummy; mQueue.TryDequeue(out dummy); }

            mQueue.Enqueue(traceRecord);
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
