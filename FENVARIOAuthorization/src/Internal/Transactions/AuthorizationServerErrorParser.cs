using System;

namespace FENVARIO.Authorization.Internal.Transactions
{
    internal class AuthorizationServerErrorParser
    {
        /// <summary>
        /// Parses an error string as specified in HTTP OAuth draft.
        /// </summary>
        /// <param name="errorText">Value from HTTP error response.</param>
        /// <returns>Enumerated value of the error or AuthorizationServerError.Unknown if no matches are found.</returns>
        public static AuthorizationServerError Parse(string errorText)
        {
            if (String.IsNullOrWhiteSpace(errorText))
                return AuthorizationServerError.Unknown;

            // Underscores are removed so that wire names map to enum names, for example
            // "invalid_grant" becomes "invalidgrant" and parses case-insensitively as
            // InvalidGrant.
            errorText = errorText.Replace("_", "");
            AuthorizationServerError error;
            if (Enum.TryParse(errorText, true, out error))
                return error;
            return AuthorizationServerError.Unknown;
        }
    }
}
