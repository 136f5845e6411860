/*
 * Shows a one-time info banner window. As soon as it is constructed, it writes an OBInfoBanner
 * value of 1 to the user's QUSER.INI, so the helper's banner check skips the banner afterwards.
 * The window closes itself on a Close click, on focus loss or on deactivation, and a flag prevents
 * a second Close while closing is already under way.
 */
using Garmevo.Capabilities.Helper;
using Garmevo.Interface.IniReader;
using System;
using System.ComponentModel;
using System.Windows;

namespace EvmeFen.OnlineBackupRestore.View
{
    /// <summary>
    /// Interaction logic for OBInfoBannerWindow.xaml
    /// </summary>
    public partial class OBInfoBannerWindow : Window
    {
        /// <summary>
        /// Set once the Closing handler runs, because WPF throws if Close is called on a window
        /// that is already closing.
        /// </summary>
        private bool isClosing;

        public OBInfoBannerWindow()
        {
            InitializeComponent();
            var iniParser = new Garmevo.Interface.IniReader.IniParser(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + "Garmevo" + "\\" + "Config" + "\\" + "QUSER.INI");
            iniParser.Write("OBInfoBanner", "1", "Garmevo");
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            if (!isClosing)
            {
                Close();
            }
        }

        private void OBInfoWidow_Closing(object sender, CancelEventArgs e)
        {
            isClosing = true;
            ModalDialogHelper.SetFrgroundWindow(this);
        }

        private void OBInfoWidow_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!isClosing)
            {
                Close();
            }
        }

        private void OBInfoWidow_Deactivated(object sender, EventArgs e)
        {
            if (!isClosing)
            {
                Close();
            }
        }
    }
}
