// Stands in for the native host program: the event args it raises with CQWAppManager.ValidateFieldEvent.
using System;
using Garmevo.Interface.App;

namespace QuickenInteropNS
{
    /// <summary>
    /// The host asks to check one sign-up field: FieldToCheck names it, StrToCheck holds the text.
    /// The handler answers with bStatus (handled), bValid, ErrorMsg and ValidatedString.
    /// </summary>
    public class ValidateFieldEventArgs : EventArgs
    {
        public eValidateField FieldToCheck { get; set; }

        public string StrToCheck { get; set; } = string.Empty;

        public string ValidatedString { get; set; } = string.Empty;

        public bool bStatus { get; set; }

        public bool bValid { get; set; }

        public string ErrorMsg { get; set; } = string.Empty;
    }
}
