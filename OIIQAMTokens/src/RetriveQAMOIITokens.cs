/*
 * Builds one authorization client per identity slot, all sharing the same server URLs, app token,
 * offering and client credentials. Callers look up the slot holding a username, then read that
 * slot's request authorization header value. The returned slot is a list position, which matches
 * the client's slot number because clients are added in slot order.
 */
using System;
using System.Net;
using System.Collections.Generic;
using FENVARIO.Authorization;

namespace OIIQAMTokens
{
   public class RetriveQAMOIITokens
   {
      private List<FENVARIO.Authorization.AuthorizationClient> _AuthClientList;
      /// <summary>
      /// Used as an inclusive upper bound, so 4 yields five slots, 0 through 4.
      /// </summary>
      private int maxSlots = 4;

      public RetriveQAMOIITokens(Uri authorizationServerBaseUrl, Uri sOAuth2RedirectUri, Uri IUSBaseServerURL, string appToken, string client_id, string client_secret, string offeringID)
      {
         _AuthClientList = new List<FENVARIO.Authorization.AuthorizationClient>();
         // The <= runs the loop maxSlots + 1 times.
         for (int i = 0; i <= maxSlots; i++)
         {
            QuickenAuthorizationData quickenAuthorizationData = new QuickenAuthorizationData();
            quickenAuthorizationData.dataStorageScope = DataStorageScope.SingleTransientSession;
            quickenAuthorizationData.authorizationServerBaseUrl = authorizationServerBaseUrl;
            quickenAuthorizationData.redirectURL = sOAuth2RedirectUri;
            quickenAuthorizationData.IUSRedirectURL = IUSBaseServerURL;
            quickenAuthorizationData.appToken = appToken;
            quickenAuthorizationData.offeringId = offeringID;
            quickenAuthorizationData.authorizedIdentitySlot = i;
            quickenAuthorizationData.ClientId = client_id;
            quickenAuthorizationData.ClientSecret = client_secret;

            FENVARIO.Authorization.AuthorizationClient myClientAuth = new FENVARIO.Authorization.AuthorizationClient(quickenAuthorizationData);
            _AuthClientList.Add(myClientAuth);
         }
      }

      public int GetTheFENVARIOUserSlot(string username)
      {
         int userSlot = -1;
         // String.Equals here is ordinal and case-sensitive; with duplicate usernames the lowest
         // slot wins.
         for (int i = 0; i < _AuthClientList.Count; i++)
         {
            if (_AuthClientList[i].HasUsername)
            {
               if (String.Equals(_AuthClientList[i].Username, username))
               {
                  return i;
               }

            }
         }
         // -1 when no slot holds a matching username.
         return userSlot;
      }

      public string GetRefreshToken(int authslot)
      {
         string RefreshTokenString = string.Empty;

         return RefreshTokenString;
      }

      public string GetAccessToken(int authslot)
      {
         string AcessTokenString = string.Empty;
         // Throws ArgumentOutOfRangeException for a slot outside 0 to 4, including the -1 returned
         // by GetTheFENVARIOUserSlot.
         FENVARIO.Authorization.AuthorizationClient myClientAuth = _AuthClientList[authslot];
         WebHeaderCollection headerCollection = myClientAuth.WebRequestAuthorizationHeaders;
         // Each header overwrites the previous value, so the last header's value is returned; with
         // no headers the result stays empty.
         foreach (string header in headerCollection)
         {
            AcessTokenString = headerCollection.Get(header);
         }

         return AcessTokenString;
      }
   }
}
