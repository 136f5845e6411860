/*
 * Code-behind for the legal About window, which loads its markup and binds it to an About view
 * model built with two empty strings.
 */
namespace Intuit.VALRENO.Features.About.Views
{
    using Microsoft.Win32;

    using System.Resources;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AboutLegalView.xaml
    /// </summary>
    public partial class AboutLegalView : Window
    {
        public AboutLegalView()
        {
            this.InitializeComponent();
            this.DataContext = new VALRENO.Features.About.ViewModel.AboutQuickenViewModel("", "");
        }
    }
}
