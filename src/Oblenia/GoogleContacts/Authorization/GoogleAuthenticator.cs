/*
 * Runs the OAuth 2 sign-in and revocation for the Google provider: Authenticate turns the code
 * from the sign-in page into authorization, reads the account's email from its groups feed, stores
 * it as AccountName in the settings and then refreshes the provider status, while Revoke drops the
 * authorization, clears AccountName and marks the provider Unauthorized.
 */
using Google.Contacts;
using Google.GData.Client;
using Melvinor.Contacts;
using Melvinor.Runtime;
using Oblenia.GoogleContacts.Services;

namespace Oblenia.GoogleContacts.Authorization
{
    /// <summary>
    /// Signs the user in on Google's sign-in page and lets the provider use the account; revoking forgets it.
    /// </summary>
    public class GoogleAuthenticator : IAuthenticator
    {
        private readonly ISettingsProvider _settingsProvider;
        private readonly IGoogleProviderStatusChecker _statusChecker;

        public GoogleAuthenticator(ISettingsProvider settingsProvider, IGoogleProviderStatusChecker statusChecker)
        {
            _settingsProvider = settingsProvider;
            _statusChecker = statusChecker;
        }

        public void Authenticate()
        {
            string accessCode = SignInPage.Show(OAuthUtil.CreateOAuth2AuthorizationUrl(AuthenticatedRequestHandler.CreateParameters()));
            // A cancelled sign-in returns before any change, so the settings and the provider
            // status stay as they were.
            if (accessCode == null) {
                return;
            }
            AuthenticatedRequestHandler.Authorize(accessCode);
            Settings settings = _settingsProvider.Load();
            // The email comes from the author of the groups feed, fetched with the request just
            // authorized.
            settings.AccountName = AuthenticatedRequestHandler.Use(request => new ContactsRequest(request).GetGroups().AtomFeed.Authors[0].Email);
            _settingsProvider.Save(settings);
            _statusChecker.RefreshStatus();
        }

        public void Revoke(Action onCompleted)
        {
            AuthenticatedRequestHandler.Revoke();
            Settings settings = _settingsProvider.Load();
            settings.AccountName = null;
            _settingsProvider.Save(settings);
            _statusChecker.SetState(ProviderState.Unauthorized);
            onCompleted();
        }
    }
}
