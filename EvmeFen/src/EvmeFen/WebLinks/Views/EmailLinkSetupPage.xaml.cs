/*
 * Window whose markup is built, then an EmailLinkSetupPageVM created from the constructor's data
 * and this window becomes its binding context.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for EmailLinkSetupPage.xaml
    /// </summary>
    public partial class EmailLinkSetupPage : Window
    {
       public EmailLinkSetupPage (Object data)
        {
            InitializeComponent();
            this.DataContext = new EmailLinkSetupPageVM(data, this);
        }
    }
}
