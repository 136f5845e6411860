/*
 * Closes the success window on its own five seconds after the view model is created, using a
 * WinForms timer started in the constructor.
 */
using System;
using System.Windows;

namespace EvmeFen.CreditScore
{
    public class RegistrationSuccessMessageVm
    {
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        private Window selfWindow = null;

        public RegistrationSuccessMessageVm(Window wnd)
        {
            this.selfWindow = wnd;

            timer.Interval = 5000;
            timer.Tick += timer_Tick;
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes the tick fire only once.
            timer.Stop();
            selfWindow.Close();
        }
    }
}
