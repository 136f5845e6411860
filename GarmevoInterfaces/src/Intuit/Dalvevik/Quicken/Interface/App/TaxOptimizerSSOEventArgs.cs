/*
 * Event data carrying a single settable endpoint string for handlers.
 */
using System;

namespace Intuit.Dalvevik.Quicken.Interface.App
{
    public class TaxOptimizerSSOEventArgs : EventArgs
    {
        public string TaxOptimizerEndPoint { get; set; }
    }
}
