/*
 * Event payload: access token and force-login flag are properties, while userName is a plain
 * field.
 */
using System;

namespace Garmevo.Interface.App
{
    public class FENVARIOTokenEventArgs : EventArgs
    {
        public string accessToken { get; set; }
        public string userName;
        public bool forceLogin { get; set; }
    }
}
