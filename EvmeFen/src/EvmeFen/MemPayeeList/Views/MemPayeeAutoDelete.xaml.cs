using EvmeFen.MemPayeeList.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvmeFen.MemPayeeList.Views
{
    public partial class MemPayeeAutoDelete
    {
        /// <summary>
        /// Set false to keep the window open while focus moves away, for example while a child
        /// dialog is shown.
        /// </summary>
        public bool CanClose { get; set; }
        public MemPayeeAutoDelete(bool autoDelete, int autoDeleteFrequency, int fontSize, int fontSizeMedium)
        {
            InitializeComponent();
            CanClose = true;
            this.DataContext = new MemPayeeAutoDeleteVm(this, autoDelete, autoDeleteFrequency, fontSize, fontSizeMedium);
        }

        /// <summary>
        /// Losing focus and being deactivated both close the window, so it behaves like a light
        /// dismiss popup; either can fire during a close already under way.
        /// </summary>
        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (CanClose)
                {
                    Close();
                }
            }
            catch
            {
                // Ignore exceptions when closing the window, as it may already be closed or in the process of closing.
            }
        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            try
            {
                if (CanClose)
                {
                    Close();
                }
            }
            catch
            {
                // Ignore exceptions when closing the window, as it may already be closed or in the process of closing.
            }
        }
    }
}
