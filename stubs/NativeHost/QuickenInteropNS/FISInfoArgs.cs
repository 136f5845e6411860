// Stands in for the native host program: the event args it raises with CQWAppManager.FISRequest.
using System;

namespace QuickenInteropNS
{
    /// <summary>
    /// The host asks for the bill-pay (FIS) information of billPayUserName; the handler sets Result.
    /// </summary>
    public class FISInfoArgs : EventArgs
    {
        public string billPayUserName { get; set; } = string.Empty;

        public bool Result { get; set; }
    }
}
