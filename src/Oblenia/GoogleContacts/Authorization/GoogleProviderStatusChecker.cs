/*
 * Checks the Google sign-in by turning the stored refresh token into an access token and listing
 * the account's contact groups. Success reports the stored account name, a refused request marks
 * the provider unauthorized, and a network failure marks the internet unavailable. Requests that
 * fail elsewhere set the state directly through SetState.
 */
using System;
using System.Net;
using Google.Contacts;
using Google.GData.Client;
using Melvinor.Contacts;
using Oblenia.GoogleContacts.Services;

namespace Oblenia.GoogleContacts.Authorization
{
    /// <summary>
    /// Authorized with the account name when the stored sign-in still opens the account's contacts.
    /// </summary>
    public class GoogleProviderStatusChecker : ProviderStatusChecker, IGoogleProviderStatusChecker
    {
        private readonly ISettingsProvider _settingsProvider;

        public GoogleProviderStatusChecker(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        public void SetState(ProviderState state)
        {
            State = state;
        }

        public override ProviderStatus RefreshStatus()
        {
            Settings settings = _settingsProvider.Load();
            try {
                OAuth2Parameters parameters = AuthenticatedRequestHandler.CreateParameters();
                // Uses the token from the saved settings, not the handler's cached parameters, so
                // every check gets a fresh access token.
                parameters.RefreshToken = settings.RefreshToken;
                OAuthUtil.RefreshAccessToken(parameters);
                // The groups only probe the account; the result is discarded.
                new ContactsRequest(new RequestSettings(AuthenticatedRequestHandler.APPLICATION_NAME, parameters)).GetGroups();
                AccountName = settings.AccountName;
            } catch (GDataRequestException) {
                State = ProviderState.Unauthorized;
                AccountName = null;
            } catch (WebException) {
                // A network failure leaves AccountName as it was, unlike the refused case.
                State = ProviderState.InternetNotAvailable;
            }
            return GetProviderStatus();
        }
    }
}
