/*
 * Event payload for a name lookup: buffer sizes and tax year as 16-bit unsigned values, the two
 * names, and a 32-bit result.
 */
using System;

namespace Garmevo.Interface.App
{
    public class TT_GetTaxPayerNamesEventArgs : EventArgs
    {
        public UInt16 TaxPayerBufferSize { get; set; }

        public UInt16 SpouseBufferSize { get; set; }

        public UInt16 TaxYear { get; set; }

        public string TaxPayerName { get; set; }

        public string SpouseName { get; set; }

        public UInt32 Result { get; set; }
    }
}
