using System.Windows.Controls;

namespace Garmevo.Interface.Controls
{
    /// <summary>
    /// Busy indicator: a progress bar that runs without an end, shown and hidden through Visibility.
    /// </summary>
    public class SpinningProgressBar : ProgressBar
    {
        public SpinningProgressBar()
        {
            IsIndeterminate = true;
        }
    }
}
