namespace Intuit.Dalvevik.Quicken.Interface.Helpers
{
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    /// <summary>
    /// The password box behavior.
    /// </summary>
    public class PasswordBoxBehavior : Behavior<PasswordBox>
    {
        /// <summary>
        /// The secure password value property.
        /// </summary>
        public static readonly DependencyProperty SecurePasswordValueProperty =
            DependencyProperty.Register("SecurePasswordValue", typeof(SecureString), typeof(PasswordBoxBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The on attached.
        /// </summary>
        protected override void OnAttached()
        {
            // The handler is added on attach and removed on detach so the behavior does not keep
            // the PasswordBox alive.
            AssociatedObject.PasswordChanged += this.OnPasswordChanged;
            base.OnAttached();
        }

        /// <summary>
        /// The on detaching.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.PasswordChanged -= this.OnPasswordChanged;
            base.OnDetaching();
        }

        /// <summary>
        /// Gets or sets the secure password value.
        /// </summary>
        public SecureString SecurePasswordValue
        {
            get 
            {
                return (SecureString)GetValue(SecurePasswordValueProperty); 
            }
            set 
            {
                SetValue(SecurePasswordValueProperty, value);
            }
        }

        /// <summary>
        /// The on password changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The bound property gets the box's SecurePassword on every change, so the view model
            // never sees the password as a plain string.
            this.SecurePasswordValue = this.AssociatedObject.SecurePassword;
        }
    }
}
