/*
 * Code-behind for a retailer list that moves keyboard focus to the first focusable element once
 * the list has loaded, and turns a row click into the view model's expand toggle. Focus is
 * deferred through the dispatcher at ApplicationIdle priority, and then a depth-first walk of the
 * visual tree under retailersList picks the target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.RetailOrderCategorization.ViewModel;

namespace EvmeFen.RetailOrderCategorization.Views.Dashboard
{
    public partial class ROCRetailerCardList : UserControl
    {
        public ROCRetailerCardList()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ApplicationIdle priority runs FocusFirstCard after pending layout and rendering
            // work, by which time the list's visual children exist.
            Dispatcher.BeginInvoke(new Action(FocusFirstCard), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void FocusFirstCard()
        {
            IInputElement first = FindFirstFocusable(retailersList);
            if (first != null)
            {
                Keyboard.Focus(first);
            }
        }

        /// <summary>
        /// Pre-order depth-first search: a parent is checked before its children, and children are
        /// checked in index order; only the Focusable flag is tested, and null is returned for a
        /// null root or when no element qualifies.
        /// </summary>
        private static IInputElement FindFirstFocusable(DependencyObject root)
        {
            if (root == null)
                return null;

            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is UIElement uiElement && uiElement.Focusable)
                    return uiElement;

                IInputElement found = FindFirstFocusable(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void RetailerRow_Click(object sender, MouseButtonEventArgs e)
        {
            // Uses the clicked row's data context as the command parameter; nothing happens if
            // that is not a RetailerInfo or if the control's DataContext is not an
            // ROCDashboardViewModel.
            if ((sender as FrameworkElement)?.DataContext is RetailerInfo retailer)
            {
                (DataContext as ROCDashboardViewModel)?.ToggleExpandCommand.Execute(retailer);
            }
        }
    }
}
