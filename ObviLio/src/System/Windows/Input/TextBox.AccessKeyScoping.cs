using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;

namespace System.Windows.Input
{
    public static class AccessKeysManagerScoping
    {
        /// <summary>
        /// <see cref="AccessKeyManager"/> will consider any actions by the user
        /// to be with the current scope when the value of <c>IsEnabled</c> is
        /// <c>false</c>. If it is <c>true</c> then it will consider a scope to
        /// only be when two or more elements with the same <code>ElementAccessKey</code>
        /// are children of this element. This scoping does not affect any elements with
        /// <code>AccessText</code> elements on them.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled",
                typeof(bool), typeof(AccessKeysManagerScoping),
                new PropertyMetadata(false, OnIsEnabledChanged));

        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetIsEnabled(DependencyObject d)
        {
            return (bool)d.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject d, bool value)
        {
            d.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
            {
                return;
            }

            // Attaching true adds the handler and false removes it, so setting true twice would
            // subscribe twice.
            if ((bool)e.NewValue)
            {
                AccessKeyManager.AddAccessKeyPressedHandler(d, HandleAccessKeyPressed);
            }
            else
            {
                AccessKeyManager.RemoveAccessKeyPressedHandler(d, HandleAccessKeyPressed);
            }
        }

        private static void HandleAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            // Without a keyboard-focused FrameworkElement the scope is left as AccessKeyManager
            // chose it.
            FrameworkElement currentFocus = Keyboard.FocusedElement as FrameworkElement;
            if (currentFocus == null)
            {
                return;
            }

            if (object.Equals(sender, currentFocus))
            {
                // The current focus has requested an access key, so it should be considered in scope
                return;
            }

            // Walks down from the focused element through single-child chains looking for the
            // sender as a direct child.
            DependencyObject parent = currentFocus;
            while (parent != null)
            {
                int childSize = VisualTreeHelper.GetChildrenCount(parent);
                for (int ib = 0; ib < childSize; ib++)
                {
                    // We're in a child of the sending element, do not change the scope.
                    if (object.Equals(VisualTreeHelper.GetChild(parent, ib), sender))
                    {
                        return;
                    }
                }

                // A branch point without the sender ends the walk and confines the access key to
                // the sender.
                if (childSize > 1)
                {
                    e.Scope = sender;
                    return;
                }
                else if (childSize == 1)
                {
                    // With exactly one child the search continues one level deeper.
                    parent = VisualTreeHelper.GetChild(parent, 0);
                }
                else
                {
                    // if the child size is zero we just ignore this handler and let it pass through
                    e.Scope = sender;
                    return;
                }
            }
        }
    }
}
