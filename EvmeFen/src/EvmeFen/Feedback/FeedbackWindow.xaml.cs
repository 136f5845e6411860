/*
 * Opens the feedback window with a view model built from user data, a category index and a
 * showBack flag. Separately, it reads single values from an INI file through the Windows
 * GetPrivateProfileString API.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace EvmeFen.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackWindow.xaml
    /// </summary>
    public partial class FeedbackWindow : Window
    {
        public FeedbackWindow(string userData, int indexCategory, bool showBack)
        {
            InitializeComponent();
            // The wait cursor covers the synchronous view model construction, and setting null
            // restores the normal cursor.
            Mouse.OverrideCursor = Cursors.Wait;
            DataContext = new FeedbackVm(userData, indexCategory, showBack);
            Mouse.OverrideCursor = null;
        }
    }

    class CCErrorCodeINIParser
    {
        public CCErrorCodeINIParser(string INIPath)
        {
            path = INIPath;
        }

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public string path;

        public string IniReadValue(string Section, string Key)
        {

            // A 255-character buffer holds at most 254 characters plus the terminator, so longer
            // values come back cut off. A missing section or key returns the empty default.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();

        }
    }
}
