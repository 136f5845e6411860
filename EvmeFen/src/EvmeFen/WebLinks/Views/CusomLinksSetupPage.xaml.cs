/*
 * Window whose markup is built, then a CusomLinksSetupPageVM created from the constructor's data
 * and this window becomes its binding context.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for CusomLinksSetupPage.xaml
    /// </summary>
    public partial class CusomLinksSetupPage : Window
    {
        public CusomLinksSetupPage(Object data)
        {
            InitializeComponent();
            this.DataContext = new CusomLinksSetupPageVM(data, this);
        }
    }
}
