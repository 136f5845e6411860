/*
 * Import event payload: a list of imported records (null by default), plus a handle and a numeric
 * result that both start at zero.
 */
using System;
using System.Collections.Generic;
using TurboTaxImport;

namespace Garmevo.Interface.App
{
    public class TT_DoImportEventArgs : EventArgs
    {
        public List<TurboTaxImport.TurboTaxImportedData> DataList { get; set; } = null;

        public UInt64 QDBHandle { get; set; } = 0;

        public UInt32 Result { get; set; } = 0;
    }
}
