// Stands in for the native host program: the event args it raises with CQWAppManager.SignInEvent and SignInCommonEvent.
using System;
using Garmevo.Interface.App;

namespace QuickenInteropNS
{
    /// <summary>
    /// The host asks to sign a user in. CurrentUsername/CurrentPassword carry what the user typed,
    /// WindowTitle the title of the sign-in window; the handler answers with bStatus, response
    /// and, after a sign-in with the window, the password in UserInfoData.
    /// </summary>
    public class UpdateUserInfoEventArgs : EventArgs
    {
        public string CurrentUsername { get; set; } = string.Empty;

        public string CurrentPassword { get; set; } = string.Empty;

        public string WindowTitle { get; set; } = string.Empty;

        public SignUpRequest UserInfoData { get; set; } = new SignUpRequest();

        public bool bStatus { get; set; }

        public SignUpResponse response { get; set; }
    }
}
