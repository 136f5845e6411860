using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace ObviLio.Extensions
{
	[ExcludeFromCodeCoverage]
	public static class FrameworkElementExtensions
	{
		/// <summary>
		/// Returns true if the control is in design mode.
		/// Useful for methods and properties in a view model that may fire commands or settings properties during initialization.
		/// <remarks>
		/// This method is an extension, so it can be called on itself. 
		/// Example ->		Element.IsInDesignMode()
		/// </remarks>
		/// </summary>
		public static bool IsInDesignMode(this FrameworkElement element)
		{
			// Reads the property's default value instead of the element's own value, so the answer
			// is the same for any element.
			var prop = System.ComponentModel.DesignerProperties.IsInDesignModeProperty;
			var isInDesignMode = (bool)System.ComponentModel.DependencyPropertyDescriptor.FromProperty(prop, typeof(FrameworkElement)).Metadata.DefaultValue;
			return isInDesignMode;
		}

		/// <summary>
		/// Returns true if the control is in design mode.
		/// Useful for methods and properties in a view model that may fire commands or settings properties during initialization.
		/// <remarks>
		/// This method is not an extension method and can therefore be called statically.
		/// Example ->		FrameworkElementExtensions.IsInDesignMode()
		/// </remarks>
		/// </summary>
		public static bool IsInDesignMode()
		{
			var prop = System.ComponentModel.DesignerProperties.IsInDesignModeProperty;
			// Same check as the extension overload, usable without an element instance.
			var isInDesignMode = (bool)System.ComponentModel.DependencyPropertyDescriptor.FromProperty(prop, typeof(FrameworkElement)).Metadata.DefaultValue;
			return isInDesignMode;
		}
	}
}
