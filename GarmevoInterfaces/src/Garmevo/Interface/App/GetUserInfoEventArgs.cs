/*
 * Event payload for a user-info exchange: name, status and session flags, a caller pointer, a
 * profile date, and request and response objects that start null.
 */
using System;

namespace Garmevo.Interface.App
{
    public class GetUserInfoEventArgs : EventArgs
    {
        public string UserName {get; set;}
        public bool bStatus { get; set; }
        public bool bMaintainSession { get; set; } = false;
        public SignUpRequest UserInfoData { get; set; } = null;
        public SignUpResponse response { get; set; } = null;
        public IntPtr CallerStruct { get; set; }
        public string ProfileCreatedAt { get; set; }
    }
}
