using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    ///     Helper function for showing the Sign-out and Register for a new account messages
    /// </summary>
    public class NewUserSwitchMessageHelper
    {
        /// <summary>
        /// Blocks until the notice is closed; the dialog returns nothing to the caller.
        /// </summary>
        public static void ShowNewUserSwitchMessage(bool newUserFlag, bool userUpdated)
        {
            NewUserSwitchMessage win = new NewUserSwitchMessage(newUserFlag, userUpdated);
            UtilityClass.ShowDialog(win);
        }
    }
}
