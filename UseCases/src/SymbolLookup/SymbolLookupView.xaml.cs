/*
 * Symbol lookup window that creates a SymbolLookupViewModel from the security name and
 * selection-mode flag, then sets it as its DataContext. On load, focus moves to the next element
 * in tab order. Double-clicking a selected result runs the model's NextCommand. Callers read the
 * chosen value through GetUserSelection.
 */
using Garmevo.Interface.GarmevoConfig;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace UseCases.SymbolLookup
{
    public partial class SymbolLookupView : Window
    {
        SymbolLookupViewModel symbolLookupViewModel;

        public SymbolLookupView(string securityName, bool isInSelectionMode = false)
        {
            InitializeComponent();
            symbolLookupViewModel = new SymbolLookupViewModel(securityName, isInSelectionMode);
            DataContext = symbolLookupViewModel;
            // When ConfigInfo.IsCanadaVersion() is true, the crypto-and-metal check is hidden but
            // keeps its layout space.
            CryptoAndMetalCheck.Visibility = ConfigInfo.IsCanadaVersion() ? Visibility.Hidden : Visibility.Visible;
        }

        private void OnSymbolLookupWindowLoaded(object sender, RoutedEventArgs e)
        {
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        public string GetUserSelection()
        {
            return symbolLookupViewModel.GetUserSelection();
        }

        private void OnResultsListDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var list = sender as ListBox;

            // Double-clicking with no item selected, or while CanExecute is false, does nothing.
            if (list != null &&  list.SelectedItem != null && symbolLookupViewModel.NextCommand.CanExecute(this))
            {
                symbolLookupViewModel.NextCommand.Execute(this);
            }
        }
    }
}
