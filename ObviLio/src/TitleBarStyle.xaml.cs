/*
 * Gives a partial ResourceDictionary class named MainWindow an empty constructor.
 */
using System.Windows;

public partial class MainWindow : ResourceDictionary
{
    public MainWindow()
    {
    }
}
