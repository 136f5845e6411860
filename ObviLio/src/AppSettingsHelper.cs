/*
 * Stores the main window's size, position and state, plus a debug-menu flag, as text in the
 * [Window] section of QUSER.INI under the user's roaming application-data folder, and reports the
 * minimum and screen-based maximum window sizes. Initialize must run before any settings property
 * or Save is used, because all of them go through the shared iniParser it creates. Numeric getters
 * parse the stored text and return 0 when parsing fails. The maximum sizes convert the current
 * screen's working area from device pixels to 96-per-inch units.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Garmevo.Interface.IniReader;

namespace ObviLio
{
    public static class AppSettingsHelper
    {
        /// <summary>
        /// Shared reader and writer for the settings file; it stays null until Initialize runs, so
        /// any earlier access throws NullReferenceException.
        /// </summary>
        static IniParser iniParser;

        static string userSettingsFilePath = "";

        public static void Initialize()
        {
            // The path is joined by plain string concatenation with a backslash, so it is a
            // Windows-style path under the roaming application-data folder.
            userSettingsFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Quicken\Config\QUSER.INI";
            iniParser = new IniParser(userSettingsFilePath);
        }
        public static bool ShowDebugMenu
        {
            set
            {
                // bool.ToString writes "True" or "False", which bool.TryParse reads back without
                // regard to case.
                iniParser.Write("ShowDebugMenu", value.ToString(), "Window");
            }
            get
            {
                string debugValue = iniParser.Read("ShowDebugMenu", "Window", "false");
                bool res;
                // A missing key yields the default "false", and unparseable text leaves res false,
                // so the menu stays hidden.
                bool.TryParse(debugValue, out res);
                return res;
            }
        }
        public static double App_Size_Width
        {
            set 
            {
                // Written in the current culture's number format, the same culture TryParse uses
                // in the getter, so a value round-trips on the same machine.
                iniParser.Write("Width", value.ToString(), "Window");
            }
            get 
            { 
                string val = iniParser.Read("Width", "Window", "750");
                double wt;
                // When the stored text is not a number, TryParse sets wt to 0 rather than to the
                // 750 default.
                double.TryParse(val, out wt);
                return wt;
            }
        }
        
        public static double App_Size_Height
        {
            set
            {
                iniParser.Write("Height", value.ToString(), "Window");
            }
            get
            {
                string val = iniParser.Read("Height", "Window", "480");
                double ht;
                double.TryParse(val, out ht);
                return ht;
            }
        }
        public static string App_WindowState
        {
            set
            {
                iniParser.Write("State", value, "Window");
            }
            get
            {
                // The text is not validated, so whatever is stored comes back as is; "Maximized"
                // is returned only when the key is absent.
                return iniParser.Read("State", "Window", "Maximized");
            }
        }
        public static double App_Window_Left
        {
            set
            {
                iniParser.Write("Left", value.ToString(), "Window");
            }
            get
            {
                string val = iniParser.Read("Left", "Window", "0");
                double leftVal;
                double.TryParse(val, out leftVal);
                return leftVal;
            }
        }
        public static double App_Window_Top
        {
            set
            {
                iniParser.Write("Top", value.ToString(), "Window");
            }
            get
            {
                string val = iniParser.Read("Top", "Window", "0");
                double topVal;
                double.TryParse(val, out topVal);
                return topVal;
            }
        }

        /// <summary>
        /// The WinForms Screen containing the WPF main window, found from its native handle;
        /// Application.Current.MainWindow must already exist.
        /// </summary>
        internal static Screen CurrentScreen
        {
            get
            {
                var screen = Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);
                return screen;
            }
        }

        public static double MinimumWindowWidth
        {
            get
            {
                return 750;
            }
        }

        public static double MinimumWindowHeight
        {
            get
            {
                return 480;
            }
        }

        public static double MaximumWindowHeight
        {
            get
            {
                // Example: a working area 1080 pixels high at 144 DPI gives 1080 * 96 / 144 = 720.
                return GetEffectiveResolution(CurrentScreen.WorkingArea.Height);
            }
        }
        
        public static double MaximumWindowWidth
        {
            get
            {
                return GetEffectiveResolution(CurrentScreen.WorkingArea.Width);
            }
        }

        /// <summary>
        /// Converts a device-pixel count to 96-per-inch units by reading the desktop DPI through a
        /// Graphics created on the null window handle; bVertical selects DpiY instead of DpiX.
        /// </summary>
        public static double GetEffectiveResolution(double nActualPixels, bool bVertical = false)
        {
            double sizeInInches = 96;

            double nDefaultDpi = sizeInInches;    // On Windows 7, the standard DPI is 96, so use this to get scale factor
            double nActualDpi = nDefaultDpi;    // This is the scaling setting in the Windows configuration

            var graphicsObject = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            if (bVertical)
            {
                nActualDpi = graphicsObject.DpiY;
            }
            else
            {
                nActualDpi = graphicsObject.DpiX;
            }

            // Example: 1920 pixels at DpiX 120 gives 1920 * 96 / 120 = 1536; at 96 DPI the value
            // is unchanged.
            return nActualPixels * sizeInInches / nActualDpi;
        }

        /// <summary>
        /// Each value is read through its getter before being written back, so numbers pass through
        /// the parse step and unparseable text is stored as 0.
        /// </summary>
        public static void Save()
        {
            // Save window size 
            iniParser.Write("Height", App_Size_Height.ToString(), "Window");
            iniParser.Write("Width", App_Size_Width.ToString(), "Window");
            iniParser.Write("State", App_WindowState, "Window");
            iniParser.Write("Left", App_Window_Left.ToString(), "Window");
            iniParser.Write("Top", App_Window_Top.ToString(), "Window");
        }
    }
}
