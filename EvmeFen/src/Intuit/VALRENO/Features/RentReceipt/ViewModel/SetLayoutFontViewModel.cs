/*
 * View model for the choose-font dialog. It offers two named layout font entries with a selected
 * index, shows a Windows Forms FontDialog through SetFontsCommand, and closes its owner window
 * through DoneCommand. When the dialog returns OK, the chosen System.Drawing colour is converted
 * to a WPF SolidColorBrush and set on a FontInfo created inside OnSetFonts.
 */
using EvmeFen.RentReceipt.Model;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media;

namespace EvmeFen.RentReceipt.ViewModel
{
    /// <summary>
    /// ViewModel for Choose font dialog
    /// </summary>
    class SetLayoutFontViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in InitializeFontDialog and reused on every OnSetFonts call.
        /// </summary>
        FontDialog _fontDialog;
        List<string> _LayoutFontList;
        /// <summary>
        /// Reference for the owner window
        /// </summary>
        private System.Windows.Window _parentWindow;
        /// <summary>
        /// Defaults to 0, which is the first entry, "Headings Font".
        /// </summary>
        private int _selectedFontIndex;

        /// <summary>
        /// Constructor Initializes the view model
        /// </summary>
        /// <param name="parentWindow">Refrense for the owner window</param>
        public SetLayoutFontViewModel(System.Windows.Window parentWindow)
        {            
            _parentWindow = parentWindow;            
            _LayoutFontList = new List<string>();
            // Creates the dialog and fills _LayoutFontList, so it must run after the list is
            // created on the line above.
            InitializeFontDialog();
            SetFontsCommand = new DelegateCommand(OnSetFonts);
            DoneCommand = new DelegateCommand(OnDone);
        }

        /// <summary>
        /// Close the owner window
        /// </summary>
        private void OnDone()
        {
            this._parentWindow.Close();
        }
       
        /// <summary>
        /// Initialize font dialog
        /// </summary>
        private void InitializeFontDialog()
        {
            _fontDialog = new FontDialog();
            // Allows every font, locks the script choice and shows the colour picker, which is
            // what provides the colour read in OnSetFonts.
            _fontDialog.ScriptsOnly = false;
            _fontDialog.AllowScriptChange = false;
            _fontDialog.ShowColor = true;
            // Insertion order fixes the indexes: 0 is "Headings Font" and 1 is "Title Text Font".
            _LayoutFontList.Add("Headings Font");
            _LayoutFontList.Add("Title Text Font");
        }        

        public DelegateCommand SetFontsCommand { get; set; }

        public DelegateCommand DoneCommand { get; set; }

        public List<string> LayoutFontList
        {
            get
            {
                return _LayoutFontList;
            }
            set
            {
                _LayoutFontList = value;
                RaisePropertyChanged("LayoutFontList");
            }
        }        
       
        public int SelectedFontIndex
        {
            get
            {
                return _selectedFontIndex;
            }
            set
            {
                _selectedFontIndex = value;
                RaisePropertyChanged("SelectedFontIndex");
            }
        }        
        private void OnSetFonts()
        {
            FontInfo fontInfo = new FontInfo();            
            // Only an OK result reads the colour. Cancel or a null dialog leaves fontInfo as
            // constructed.
            if (_fontDialog != null && _fontDialog.ShowDialog() == DialogResult.OK)
            {
                var myColor = _fontDialog.Color;
                // FromRgb drops the alpha channel and produces an opaque colour. For example,
                // R=255, G=0, B=0 with alpha 128 becomes fully opaque red.
                var mediaColor = Color.FromRgb(myColor.R, myColor.G, myColor.B);
                fontInfo.BrushColor = new SolidColorBrush(mediaColor);
            }
                     
        }

    }

}
