using System.Windows.Controls;

namespace Garmevo.Interface.Controls
{
    /// <summary>
    /// Button whose main part runs its Click/Command.
    /// </summary>
    public class SplitButton : Button
    {
    }
}
