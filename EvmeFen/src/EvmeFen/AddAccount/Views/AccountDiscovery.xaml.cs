using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Interaction logic for AccountDiscovery.xaml
    /// </summary>
    public partial class AccountDiscovery : UserControl
    {
        private static readonly FieldInfo MenuDropAlignmentField;
        private static readonly FieldInfo MenuShowDelayField;

        /// <summary>
        /// Looks up the private backing fields of SystemParameters once; either may be null, and
        /// every use checks for that.
        /// </summary>
        static AccountDiscovery()
        {
            // Workaround to avoid application crashes when MenuShowDelay is set to a negative value
            MenuDropAlignmentField = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
            MenuShowDelayField = typeof(SystemParameters).GetField("_menuShowDelay", BindingFlags.NonPublic | BindingFlags.Static);
            // Keeps the menu delay repaired when the system value changes later, not only when a
            // menu opens.
            SystemParameters.StaticPropertyChanged += OnSystemParameterChanged;
        }

        public AccountDiscovery(string accountDiscoveryData)
        {
            InitializeComponent();
            var viewModel = new AccountDiscoveryVm(accountDiscoveryData);
            DataContext = viewModel;
        }

        public string RetrieveAccountListData()
        {
            // Throws if DataContext no longer holds an AccountDiscoveryVm.
            return (DataContext as AccountDiscoveryVm).RetrieveAccountListData();
        }

        public void HideAccountDiscovery()
        {
            mainGrid.Visibility = Visibility.Collapsed;
        }

        public void ShowAccountDiscovery()
        {
            mainGrid.Visibility = Visibility.Visible;
        }

        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button actionButton && actionButton.ContextMenu != null)
            {
                var alignmentWasReset = false;

                //Make sure the drop menu is opened in the proper place
                if (SystemParameters.MenuDropAlignment)
                {
                    alignmentWasReset = TrySetMenuDropAlignment(false);
                }

                actionButton.ContextMenu.FlowDirection = FlowDirection.LeftToRight;
                actionButton.ContextMenu.PlacementTarget = actionButton;
                actionButton.ContextMenu.Placement = PlacementMode.Bottom;

                // Alignment is put back only when it was changed here, and the handler removes
                // itself so it runs once per opening.
                if (alignmentWasReset)
                {
                    RoutedEventHandler closeHandler = null;

                    closeHandler = (_, __) =>
                    {
                        TrySetMenuDropAlignment(true);
                        actionButton.ContextMenu.Closed -= closeHandler;
                    };

                    actionButton.ContextMenu.Closed += closeHandler;
                }

                // A negative menu delay can crash the app when the menu opens, so it is repaired
                // just before opening.
                EnsureSafeMenuShowDelay();

                //We should avoid using Windows' default menu popup behavior here since that approach would cover
                //the entire screen even the app doesn't take up the full screen. Therefore let WPF set the popup
                //to be a sibling of the element it is set to be its PlacementTarget (so the popup will be contained
                //within the same window) can avoid this problem.
                actionButton.ContextMenu.IsOpen = true;
            }
        }

        private static void OnSystemParameterChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SystemParameters.MenuShowDelay))
            {
                EnsureSafeMenuShowDelay();
            }
        }

        private static void EnsureSafeMenuShowDelay()
        {
            if (SystemParameters.MenuShowDelay < 0 && MenuShowDelayField != null)
            {
                try
                {
                    // Replaces a negative delay with 400 ms.
                    MenuShowDelayField.SetValue(null, 400);
                }
                catch
                {
                    // Static access on this system parameter internals is not guaranteed.
                }
            }
        }

        /// <summary>
        /// Writes the private alignment field directly; returns false when the field is missing or
        /// the write fails, so callers know nothing changed.
        /// </summary>
        private static bool TrySetMenuDropAlignment(bool value)
        {
            if (MenuDropAlignmentField == null)
            {
                return false;
            }

            try
            {
                MenuDropAlignmentField.SetValue(null, value);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
