/*
 * Const lookup name for the menu interface; consumers compile its value in.
 */
namespace Garmevo.Interface.App
{
    public class IMenu_Field
    {
        public const string name = "Garmevo.Interface.Menu.IMenu";

    }
}
