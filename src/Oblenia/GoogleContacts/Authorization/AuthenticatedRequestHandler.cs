using System;
using System.Net;
using Google.GData.Client;
using Melvinor.Contacts;
using Melvinor.Diagnostics;

namespace Oblenia.GoogleContacts.Authorization
{
    /// <summary>
    /// Runs requests to Google with the signed-in account: turns the stored refresh token into an access token,
    /// keeps a new refresh token after a sign-in, and tells the status checker when the account or the internet
    /// is not there.
    /// </summary>
    public static class AuthenticatedRequestHandler
    {
        #region fields

        public const string APPLICATION_NAME = "Melvinor-QuickSync";
        private const string CLIENT_ID = "quicksync.apps.googleusercontent.com";
        private const string SCOPE = "https://www.google.com/m8/feeds/";

        private static readonly Logger Log = new Logger("GoogleAuth");
        private static readonly object _sync = new object();

        private static Func<string> _getRefreshToken;
        private static Action<string> _setRefreshToken;
        private static IGoogleProviderStatusChecker _statusChecker;
        private static OAuth2Parameters _parameters;

        #endregion

        public static void Initialize(Func<string> getRefreshToken, Action<string> setRefreshToken, IGoogleProviderStatusChecker statusChecker)
        {
            lock (_sync) {
                _getRefreshToken = getRefreshToken;
                _setRefreshToken = setRefreshToken;
                _statusChecker = statusChecker;
                _parameters = null;
            }
        }

        public static OAuth2Parameters CreateParameters()
        {
            return new OAuth2Parameters { ClientId = CLIENT_ID, Scope = SCOPE, RedirectUri = "urn:ietf:wg:oauth:2.0:oob" };
        }

        #region sign-in

        /// <summary>
        /// Trades the access code of a sign-in for the tokens and keeps the refresh token.
        /// </summary>
        public static void Authorize(string accessCode)
        {
            lock (_sync) {
                OAuth2Parameters parameters = CreateParameters();
                parameters.AccessCode = accessCode;
                OAuthUtil.GetAccessToken(parameters);
                _parameters = parameters;
                _setRefreshToken(parameters.RefreshToken);
            }
        }

        public static void Revoke()
        {
            lock (_sync) {
                _parameters = null;
                _setRefreshToken(null);
            }
        }

        #endregion

        #region requests

        public static void Use(Action<RequestSettings> request)
        {
            Use(settings => {
                request(settings);
                return null;
            });
        }

        /// <summary>
        /// Runs the request; <paramref name="renewAccessToken"/> takes a fresh access token first, for requests that
        /// wait long for their result.
        /// </summary>
        public static string Use(Func<RequestSettings, string> request, bool renewAccessToken = false)
        {
            try {
                OAuth2Parameters parameters;
                lock (_sync) {
                    if (_parameters == null || renewAccessToken) {
                        parameters = CreateParameters();
                        parameters.RefreshToken = _getRefreshToken();
                        OAuthUtil.RefreshAccessToken(parameters);
                        _parameters = parameters;
                    }
                    parameters = _parameters;
                }
                return request(new RequestSettings(APPLICATION_NAME, parameters));
            } catch (GDataRequestException ex) {
                Log.WriteError("request refused: {0}", ex.Message);
                if (ex.StatusCode == 401) {
                    lock (_sync) {
                        _parameters = null;
                    }
                    _statusChecker.SetState(ProviderState.Unauthorized);
                }
                throw;
            } catch (WebException ex) {
                Log.WriteError("no connection: {0}", ex.Message);
                _statusChecker.SetState(ProviderState.InternetNotAvailable);
                throw;
            }
        }

        #endregion
    }
}
