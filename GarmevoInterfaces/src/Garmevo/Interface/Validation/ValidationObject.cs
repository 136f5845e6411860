/*
 * Defines an attached boolean ValidationError property that any UI element can carry, defaulting
 * to false, with static setter and getter wrappers.
 */
using System.Windows;

namespace Garmevo.Interface.Validation
{
	public class ValidationObject : DependencyObject
	{
		public static void SetValidationError(UIElement element, bool value)
		{
			element.SetValue(ValidationErrorProperty, value);
		}
		/// <summary>
		/// Elements that never had the value set return the registered default false.
		/// </summary>
		public static bool GetValidationError(UIElement element)
		{
			return (bool)element.GetValue(ValidationErrorProperty);
		}

        /// <summary>
        /// Attached Dependency Property - ValidationError
        /// </summary>  
        public static readonly DependencyProperty ValidationErrorProperty =
            DependencyProperty.RegisterAttached("ValidationError",
			typeof(bool),
            typeof(ValidationObject), 
            new PropertyMetadata(false));

    }
}
