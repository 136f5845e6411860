/*
 * Builds a UserFeedbackWindow around the given user data string and shows it through
 * UtilityClass.ShowDialog, passing true as the second argument.
 */
using System.Windows;
using Garmevo.Capabilities.Helper;
using EvmeFen.Common.Resources;

namespace EvmeFen.UserFeedback.View
{
    public class UserFeedbackHelper
    {
        public static void ShowUserFeedbackWindow(string userData)
        {
            var userfeedbackWindow = new UserFeedbackWindow(userData);
            UtilityClass.ShowDialog(userfeedbackWindow, true);
        }
    }
}
