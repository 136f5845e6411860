using System;
using System.ComponentModel;

namespace Garmevo.Map.ViewModels
{
    /// <summary>
    /// A view model shown as a dialog: it asks its view to close through RequestDialogClose, hears
    /// the window closing, says whether it fills the screen, and whether work it started is still
    /// running (a dialog in that state is not closed from outside).
    /// </summary>
    public interface IDialogViewModel
    {
        event EventHandler RequestDialogClose;

        void OnDialogWindowClosing(object sender, CancelEventArgs e);

        void CloseDialog();

        bool FullScreenMode { get; }

        bool FeatureInProgress { get; set; }
    }
}
