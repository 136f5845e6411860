/*
 * Signup result holder: cancelled and status flags plus an opaque native pointer.
 */
using System;

namespace Garmevo.Interface.App
{
    public class CSignupResponseObj
    {
        public bool _bCancelled;
        public bool _bStatus;
        public IntPtr _userObject;
    }
}
