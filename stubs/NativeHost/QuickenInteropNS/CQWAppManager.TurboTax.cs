// Stands in for the native host program: the TurboTax import request of CQWAppManager.
using System;
using Garmevo.Interface.App;

namespace QuickenInteropNS
{
    public partial class CQWAppManager
    {
        public event EventHandler<TT_DoImportEventArgs> TurboTaxImportDataRequest;

        public void RaiseTurboTaxImportDataRequest(TT_DoImportEventArgs e) { TurboTaxImportDataRequest?.Invoke(this, e); }

        /// <summary>
        /// No data file takes the imported values here; the status is 0.
        /// </summary>
        public uint TT_ConvertAndWriteValueToDB(TT_DoImportEventArgs e)
        {
            Record(nameof(TT_ConvertAndWriteValueToDB), e == null ? null : (object)e.QDBHandle);
            return 0;
        }
    }
}
