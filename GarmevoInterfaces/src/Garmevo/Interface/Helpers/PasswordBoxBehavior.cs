/*
 * Exposes a PasswordBox's current password as a bindable SecureString dependency property, because
 * the box's own password properties can't be data-bound. Attaching subscribes to PasswordChanged
 * and detaching unsubscribes. Each change writes the box's SecurePassword into the property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Security;

namespace Garmevo.Interface.Helpers
{
    public class PasswordBoxBehavior : System.Windows.Interactivity.Behavior<PasswordBox>
    {
        public static readonly DependencyProperty SecurePasswordValueProperty = DependencyProperty.Register("SecurePasswordValue", typeof(System.Security.SecureString), typeof(PasswordBoxBehavior), new PropertyMetadata(null));

        protected override void OnAttached()
        {
            AssociatedObject.PasswordChanged += OnPasswordChanged;

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PasswordChanged -= OnPasswordChanged;
                
            base.OnDetaching();
        }

        public SecureString SecurePasswordValue
        {
            get { return (SecureString)GetValue(SecurePasswordValueProperty); }
            set { SetValue(SecurePasswordValueProperty, value); }
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The property stays null until the first change; after that, every keystroke replaces
            // the bound value.
            SecurePasswordValue = AssociatedObject.SecurePassword;
        }
    }
}
