/*
 * Each call builds a new MainWindow and opens it with Show; no reference to it is kept.
 */
using System.Windows;
using NUnit.Engine;
using NUnit.Engine.Runners;

namespace Garmevo.nUnit
{
    public static class NUnitRunerHelper
    {
        public static void ShowNUnitRunnerDialog() 
        {
            MainWindow window = new MainWindow();
            window.Show();
        }
    }
}
