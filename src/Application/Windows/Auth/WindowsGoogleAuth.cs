/*
 * Supplies Google OAuth access tokens for the requested scopes through
 * GoogleWebAuthorizationBroker, caching tokens in a FileDataStore. The constructor subscribes to
 * ClearAuthTokensEvent and then clears the store itself, so each instance starts without cached
 * tokens. The first GetAccessToken call therefore goes through interactive authorization. The
 * clear runs in an async void handler and is not awaited.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.Application.Windows.Auth
{
    [DYMOExport(typeof(IGoogleAuth), true)]
    public class WindowsGoogleAuth : IGoogleAuth
    {
        private FileDataStore _dataStore;

        public WindowsGoogleAuth()
        {
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<AllPlatforms.Events.ClearAuthTokensEvent>().Subscribe(this.OnClearAuthTokens);
            // A false second argument makes the library treat the name as a folder under the
            // user's application data instead of a full path.
            _dataStore = new Google.Apis.Util.Store.FileDataStore("DYMO.ContactsAuth", false);
            OnClearAuthTokens(null);

        }

        public async Task<string> GetAccessToken(IEnumerable<string> authScopes)
        {
            UserCredential credential =
                await GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets
                    {
                        ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com",
                        ClientSecret = "YOUR_CLIENT_SECRET"
                    },
                    authScopes,
                    "default",
                    System.Threading.CancellationToken.None,
                    _dataStore);

            // A stored token may have expired; refreshing it with its refresh token makes the
            // returned access token current.
            if (credential.Token.IsExpired(Google.Apis.Util.SystemClock.Default))
            {
                await credential.RefreshTokenAsync(System.Threading.CancellationToken.None);
            }

            return credential.Token.AccessToken;
        }

        private async void OnClearAuthTokens(object obj)
        {
            await _dataStore.ClearAsync();
        }
    }
}
