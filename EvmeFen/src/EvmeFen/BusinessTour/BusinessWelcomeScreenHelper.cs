/*
 * Keeps one shared helper that owns at most one business tour popup at a time. Showing creates and
 * opens the popup only while none is held, giving it either the supplied native window as owner or
 * a parent set through ModalDialogHelper. Closing closes the popup and clears the reference, so
 * the next show builds a fresh window.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.BusinessTour.Views;
using Garmevo.Interface;

namespace EvmeFen.BusinessTour
{
    public class BusinessWelcomeScreenHelper
    {
        /// <summary>
        /// Single shared instance; the private constructor leaves Instance as the only way to reach
        /// it.
        /// </summary>
        private static readonly BusinessWelcomeScreenHelper obj_BusinessHelper = new BusinessWelcomeScreenHelper();
        private BusinessWelcomeScreenHelper() { }

        public BusinessTourPopup obj_BusinessTourWindow { get; set; }
        public static BusinessWelcomeScreenHelper Instance
        {
            get
            {
                return obj_BusinessHelper;
            }
        }


        public void ShowGarmevoBusinessTourWindow(IntPtr hParent)
        {
            // A call while a popup is still held does nothing, so repeated shows never stack
            // windows.
            if (null == obj_BusinessTourWindow)
            {
                obj_BusinessTourWindow = new BusinessTourPopup();

                if (hParent != IntPtr.Zero)
                {
                    WindowInteropHelper helper = new WindowInteropHelper(obj_BusinessTourWindow);
                    helper.Owner = hParent;
                }
                else
                {
                    ModalDialogHelper.SetParent(obj_BusinessTourWindow, true);
                }

                var qwApp = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // Show is modeless and returns at once, so the caller is not blocked while the
                // tour is open.
                obj_BusinessTourWindow.Show();
            }

        }

        public void CloseGarmevoBusinessTourWindow()
        {
            if (null != obj_BusinessTourWindow)
            {
                obj_BusinessTourWindow.Close();
                obj_BusinessTourWindow = null;
            }
        }
    }

   }
