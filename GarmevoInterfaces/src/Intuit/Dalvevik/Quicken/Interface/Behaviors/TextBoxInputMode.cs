using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Intuit.Dalvevik.Quicken.Interface.Behaviors
{
	/// <summary>
	/// The input behavior of TextBox
	/// </summary>
	public enum TextBoxInputMode
	{
		/// <summary>
		/// None is 0, the default value of the enum.
		/// </summary>
		None,
		DecimalInput,
		DigitInput
	}
}
