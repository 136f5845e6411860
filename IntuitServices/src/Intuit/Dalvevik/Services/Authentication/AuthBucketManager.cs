using System;
using System.Collections.Generic;
using FENVARIO.Authorization;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using OIIQAMTokens;

namespace Intuit.Dalvevik.Services.Authentication
{
    /// <summary>
    /// The token store keeps one identity per slot (0 to 4), each with its own tokens and username.
    /// OAuth2Service asks which slot the host's user signs in with: the slot that already holds that
    /// username (012's slot search), else the first slot holding no username, else slot 0. After a
    /// sign-in the slot is given the signed-in username, so the next search finds it.
    /// </summary>
    internal class AuthBucketManager
    {
        private const int maxSlots = 4;

        private readonly RetriveQAMOIITokens _slotSearch;
        private readonly List<AuthorizationClient> _slotClients = new List<AuthorizationClient>();

        public AuthBucketManager(Uri authorizationServerBaseUrl, Uri redirectUrl, Uri IUSBaseServerURL, string appToken, string offeringId, string clientId, string clientSecret)
        {
            _slotSearch = new RetriveQAMOIITokens(authorizationServerBaseUrl, redirectUrl, IUSBaseServerURL, appToken, clientId, clientSecret, offeringId);

            for (int slot = 0; slot <= maxSlots; slot++)
            {
                QuickenAuthorizationData data = new QuickenAuthorizationData();
                data.dataStorageScope = DataStorageScope.User;
                data.authorizationServerBaseUrl = authorizationServerBaseUrl;
                data.redirectURL = redirectUrl;
                data.IUSRedirectURL = IUSBaseServerURL;
                data.appToken = appToken;
                data.offeringId = offeringId;
                data.authorizedIdentitySlot = slot;
                data.ClientId = clientId;
                data.ClientSecret = clientSecret;
                _slotClients.Add(new AuthorizationClient(data));
            }
        }

        public int GetAuthBucketForUser()
        {
            string username = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetAuthUserName();
            int slot = string.IsNullOrEmpty(username) ? -1 : _slotSearch.GetTheFENVARIOUserSlot(username);
            if (slot < 0)
            {
                slot = _slotClients.FindIndex(client => !client.HasUsername);
            }

            return slot < 0 ? 0 : slot;
        }

        public void ResetAuthSlotWithUserName(int slot, string username)
        {
            _slotClients[slot].SetUserName(username);
        }
    }
}
