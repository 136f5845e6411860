/*
 * Opens the test runner main window modally and returns once it closes.
 */
using System.Windows;

namespace Garmevo.nUnit
{
    public static class NUnitRuunerHelper
    {
        public static void ShowNUnitRunnerDialog()
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.ShowDialog();
        }
    }
}
