/*
 * Window for customizing report columns, whose view model is built from the column data string and
 * the report model. A static field tracks the current instance: when a new window loads it closes
 * the previous one, and closing clears the field only if it still points at the closing window.
 * Escape closes without setting DialogResult, while the close button sets it to true. IsModified
 * defers to the view model.
 */
using EvmeFen.Reports.Models;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using EvmeFen.Reports.ViewModel;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for ReportColumnCustomization.xaml
    /// </summary>
    public partial class ReportColumnCustomization : Window
    {
        private static ReportColumnCustomization _currentOpenInstance = null;
        public ReportColumnCustomization(string columnCustomData, ReportModel reportModel)
        {
            InitializeComponent();
            DataContext = new ReportColumnCustomizationVm(columnCustomData, reportModel);
            // PreviewKeyDown tunnels from the window down, so Escape is seen here before child
            // controls can handle it.
            this.PreviewKeyDown += CloseOnCancel;
        }
        
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true; 
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the tracked instance clears the field, so closing a window that is no longer
            // tracked leaves the registered one in place.
            if (_currentOpenInstance == this)
            {
                _currentOpenInstance = null;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The previous window is closed before this one is recorded, which keeps at most one
            // tracked instance.
            if (_currentOpenInstance != null)
            {
                _currentOpenInstance.Close();
            }
            _currentOpenInstance = this;
        }

        public bool IsModified()
        {
            // Returns false when the DataContext is not a ReportColumnCustomizationVm.
            bool modified = false;
            ReportColumnCustomizationVm reportColumnCustomizationVm = DataContext as ReportColumnCustomizationVm;
            if (reportColumnCustomizationVm != null)
            {
                modified = reportColumnCustomizationVm.IsModified();
            } 
            return modified;
        } 

        private void CloseOnCancel(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape )
            {
                this.Close();
            }
        }
    }
}
