/*
 * Window whose markup is built, then a DirectionLinkSetupPageVM created from the constructor's
 * data and this window becomes its binding context.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for DirectionLinkSetupPage.xaml
    /// </summary>
    public partial class DirectionLinkSetupPage : Window
    {
        public DirectionLinkSetupPage(Object data)
        {
            InitializeComponent();
            this.DataContext = new DirectionLinkSetupPageVM(data, this);
        }
    }
}
