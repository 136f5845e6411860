using System.Windows;
using System.Windows.Input;

namespace EvmeFen.Reports.Helpers
{
    /// <summary>
    /// Moves the focus, logical and keyboard, to a control of the report dialogs.
    /// </summary>
    public static class KeyboardHelper
    {
        public static void Focus(UIElement element)
        {
            if (element == null)
            {
                return;
            }

            element.Focus();
            Keyboard.Focus(element);
        }
    }
}
