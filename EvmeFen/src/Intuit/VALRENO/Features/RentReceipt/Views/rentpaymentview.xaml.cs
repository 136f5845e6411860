using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for RentPaymentView.xaml
    /// </summary>
    public partial class RentPaymentView : Window
    {
        /// <summary>
        /// This is the constructor for RentPaymentView class.
        /// </summary>
        /// <param name="WindowHandle">Window Handle</param>
        public RentPaymentView(IntPtr windowHandle)
        {
            // The windowHandle argument is not stored or used.
            InitializeComponent();
        }
    }
}
