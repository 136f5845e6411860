/*
 * Event data carrying a single settable title string for handlers.
 */
using System;

namespace Intuit.Dalvevik.Quicken.Interface.App
{
    public class TitleEventArgs : EventArgs
    {
        public string Title { get; set; }
    }
}
