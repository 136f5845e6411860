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
        AccountLocked = 13,
        AccountBlocked = 14,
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

        // The services layer names the same states from its side.
        InitialState = Unknown,
        NoToken = SignedOut,
        NotAuthorized = SignedOut,
        AuthenticatedWithAccessToken = SignedIn,
        Authorized = SignedIn,
        AccessTokenExpired = RefreshAccessTokenRequired,
        TemporarilyUnavailable = RefreshAccessTokenRequired,
    }

    public enum DataStorageScope
    {
        User = 0,

        Machine = 1,

        CurrentUser = User,

        /// <summary>
        /// Reads the tokens a signed-in client keeps for the current user, slot by slot.
        /// </summary>
        SingleTransientSession = User,
    }
}
