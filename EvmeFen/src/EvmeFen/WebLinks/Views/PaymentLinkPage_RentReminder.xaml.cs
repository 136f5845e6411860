/*
 * Window whose markup is built, then a PaymentLinkPage_RentReminderVM created from the payment
 * data and this window becomes its binding context.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Windows;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for PaymentLinkPage_RentReminder.xaml
    /// </summary>
    public partial class PaymentLinkPage_RentReminder : Window
    {
        public PaymentLinkPage_RentReminder(Object paymentData)
        {
            InitializeComponent();
            this.DataContext = new PaymentLinkPage_RentReminderVM(paymentData,this);
        }
    }
}
