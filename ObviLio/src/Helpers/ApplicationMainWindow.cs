using System;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace ObviLio.Helpers
{
    /// <summary>
    /// The main window as dialogs see it (registered as IApplicationMainWindow): its native
    /// handle, which MainWindow sets once the window has one, and zero until then.
    /// </summary>
    internal class ApplicationMainWindow : IApplicationMainWindow
    {
        public IntPtr MainWindow { get; set; }
    }
}
