/*
 * Const lookup name for the auth interface; consumers compile its value in.
 */
namespace Garmevo.Interface.App
{
    public class IAuth_Field
    {
        public const string name = "Garmevo.Interface.Auth.IAuth";

    }
}
