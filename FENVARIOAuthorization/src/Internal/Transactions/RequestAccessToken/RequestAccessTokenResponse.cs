/*
 * Data contract for the JSON reply to an access token request, where each DataMember name is the
 * JSON key read. expires_in is read as a number, while the refresh token's lifetime arrives as a
 * string under "refreshTokenExpired".
 */
using System.Runtime.Serialization;
namespace FENVARIO.Authorization.Internal.Transactions.RequestAccessToken
{
    [DataContract]
    internal class RequestAccessTokenResponse
    {
        [DataMember(Name = "access_token")]
        public string AccessToken { get; set; }

        [DataMember(Name = "token_type")]
        public string TokenType { get; set; }

        [DataMember(Name = "expires_in")]
        public long ExpiresIn { get; set; }

        [DataMember(Name = "refresh_token")]
        public string RefreshToken { get; set; }

        [DataMember(Name = "refreshTokenExpired")]
        public string RefreshTokenExpiresIn { get; set; }

        [DataMember(Name = "scope")]
        public string Scope { get; set; }
    }
}
