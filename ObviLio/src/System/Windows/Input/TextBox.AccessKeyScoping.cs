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

            // Walks up from the focused element looking for the sender as an ancestor.
            DependencyObject parent = currentFocus;
            while (parent != null)
            {
                // We're in a child of the sending element, do not change the scope.
                if (object.Equals(parent, sender))
                {
                    return;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            // The focus is outside the sender, so the access key is confined to the sender.
            e.Scope = sender;
        }
    }
}
