/*
 * Keeps one process-wide helper that holds at most one tour popup at a time.
 * ShowQuickenBusinessTourWindow creates and shows the popup only when none is held. It attaches
 * the popup to the given native owner handle, or else to a parent set by ModalDialogHelper.
 * CloseQuickenBusinessTourWindow closes the popup and drops the reference.
 */
using Intuit.VALRENO.Features.BusinessTour.Views;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Intuit.VALRENO.Features.BusinessTour
{
    public class BusinessWelcomeScreenHelper
    {
        /// <summary>
        /// Created by the static initializer; the private constructor leaves Instance as the only
        /// way to reach it.
        /// </summary>
        private static readonly BusinessWelcomeScreenHelper obj_BusinessHelper = new BusinessWelcomeScreenHelper();        

        private BusinessWelcomeScreenHelper()
        {

        }

        public BusinessTourPopup obj_BusinessTourWindow { get; set; }

        public static BusinessWelcomeScreenHelper Instance
        {
            get
            {
                return obj_BusinessHelper;
            }
        }

        public void ShowQuickenBusinessTourWindow(IntPtr hParent)
        {
            // A call while a popup is held does nothing, so the popup is never shown twice.
            if (obj_BusinessTourWindow == null)
            {
                obj_BusinessTourWindow = new BusinessTourPopup();
                if (hParent != IntPtr.Zero)
                {
                    WindowInteropHelper windowParent = new WindowInteropHelper(obj_BusinessTourWindow);
                    windowParent.Owner = hParent;
                }
                else
                {
                    ModalDialogHelper.SetParent(obj_BusinessTourWindow);
                }
                var MainApp = IoC.Resolve<IQWAppManager>(@"Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                obj_BusinessTourWindow.Show();
            }
        }

        public void CloseQuickenBusinessTourWindow()
        {
            if (obj_BusinessTourWindow != null)
            {
                obj_BusinessTourWindow.Close();
                // Clearing the reference lets the next show build a new popup, whose new view
                // model puts the tour back at step 1.
                obj_BusinessTourWindow = null;
            }
        }
    }
}
