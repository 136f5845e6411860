/*
 * Initialization event payload with two file name strings and a 32-bit unsigned result.
 */
using System;

namespace Garmevo.Interface.App
{
    public class TT_InitializeEventArgs : EventArgs
    {
        public string FileName { get; set; }
        public string FileTTaxExpDat
        {
            get; set;
        }
        public UInt32 Result { get; set; }

    }
}
