using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace ObviLio.Converters
{
	/// <summary>
	/// Put this Converter temporarily in your visual bindings to see
	/// how your binding values are coming accross
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class DebugConverter : IValueConverter
	{
		#region IValueConverter Members
		/// <summary>
		/// Passes the value through unchanged; a breakpoint here shows what a binding delivers.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		/// <summary>
		/// Passes the value back unchanged, so two-way bindings behave as if no converter were
		/// present.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
		#endregion //IValueConverter Members
	}
}
