namespace FENVARIO.Authorization
{
    /// <summary>
    /// Explicit values start at 1, with Unknown as -1, so a default of 0 matches no named error.
    /// </summary>
    public enum AuthorizationServerError
    {
        Unknown = -1,
        AccessDenied = 1,
        InsufficientScope = 2,
        InvalidClient = 3,
        InvalidGrant = 4,
        InvalidRequest = 5,
        InvalidScope = 6,
        InvalidToken = 7,
        ServerError = 8,
        TemporarilyUnavailable = 9,
        UnauthorizedClient = 10,
        UnsupportedGrantType = 11,
        UnsupportedResponseType = 12,
    }

    public enum AuthorizationState
    {
        Unknown = 0,

        SignedOut = 1,

        SignedIn = 2,

        /// <summary>
        /// A state that needs a new access token obtained through the refresh token before signing
        /// in again.
        /// </summary>
        RefreshAccessTokenRequired = 3,
    }

    public enum DataStorageScope
    {
        User = 0,

        Machine = 1,
    }
}
