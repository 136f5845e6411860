/*
 * Names three text box input modes, with None as the default value 0.
 */
namespace Garmevo.Interface.Behaviors
{
    public enum TextBoxInputMode
    {
        None,
        DecimalInput,
        DigitInput
    }
}
