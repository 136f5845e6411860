/*
 * Modal prompt that records which choice closed it. Save_Clicked and DontSave_Clicked each set
 * Result and then close. A close reached any other way leaves Result at its initial Cancel, so a
 * caller that reads Result after ShowDialog returns always gets one of the three enum values.
 */
using System.Windows;

namespace EvmeFen.EntityManagement.Views
{
    /// <summary>
    /// Identifies the user's selection for unsaved changes in the Manage Entities tab.
    /// </summary>
    public enum CloseManageEntitiesConfirmationResult
    {
        Save,
        DontSave,
        Cancel
    }

    public partial class CloseManageEntitiesConfirmationWindow : Window
    {
        public CloseManageEntitiesConfirmationResult Result { get; private set; } = CloseManageEntitiesConfirmationResult.Cancel;

        public CloseManageEntitiesConfirmationWindow()
        {
            InitializeComponent();
        }

        private void Save_Clicked(object sender, RoutedEventArgs e)
        {
            Result = CloseManageEntitiesConfirmationResult.Save;
            Close();
        }

        private void DontSave_Clicked(object sender, RoutedEventArgs e)
        {
            Result = CloseManageEntitiesConfirmationResult.DontSave;
            Close();
        }
    }
}
