/*
 * Window whose markup is built, then a PaymentLinkPageVM created from the constructor's data and
 * this window becomes its binding context.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for PaymentLinkPage.xaml
    /// </summary>
    public partial class PaymentLinkPage : Window
    {
        public PaymentLinkPage(Object data)
        {
            InitializeComponent();
            this.DataContext = new PaymentLinkPageVM(data, this);
        }
    }
}
