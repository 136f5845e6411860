using System.Windows;

namespace EvmeFen.QuickFill.Views
{
    /// <summary>
    /// Popup shown from the hotspot of the add transaction screen: lets the user choose whether the
    /// payee is saved to the QuickFill list. The host reads it through its window handle.
    /// </summary>
    public partial class SavePayeeToQuickFill : Window
    {
        public SavePayeeToQuickFill(bool saveThisPayee, bool invert, bool isLargeFont, bool isOnlineAcct)
        {
            InitializeComponent();
            SaveThisPayeeCheckBox.IsChecked = saveThisPayee;
            FontSize = isLargeFont ? 15 : 11;
        }
    }
}
