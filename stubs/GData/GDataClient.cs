// Stand-in for Google's GData client library (Google.GData.Client) and Google's sign-in: the request settings and
// the OAuth 2 calls the program makes. Sign-in always succeeds for the account typed in on the sign-in page (a small
// dialog standing in for Google's web page); the tokens only carry that account to the contacts stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Google.GData.Client
{
    public class OAuth2Parameters
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RedirectUri { get; set; }
        public string Scope { get; set; }
        public string AccessCode { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }

    public class AtomFeed
    {
        public List<AtomPerson> Authors { get; } = new List<AtomPerson>();
    }

    public class AtomPerson
    {
        public string Email { get; set; }
    }

    public class RequestSettings
    {
        public RequestSettings(string applicationName, OAuth2Parameters parameters)
        {
            ApplicationName = applicationName;
            OAuth2Parameters = parameters;
        }

        public string ApplicationName { get; private set; }
        public OAuth2Parameters OAuth2Parameters { get; private set; }
    }

    /// <summary>
    /// An answer of the service other than success; 401 when the tokens are not valid.
    /// </summary>
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message, int statusCode) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; private set; }
    }

    public static class OAuthUtil
    {
        private const string REFRESH = "refresh:";
        private const string ACCESS = "access:";

        public static string CreateOAuth2AuthorizationUrl(OAuth2Parameters parameters)
        {
            return "https://accounts.google.com/o/oauth2/auth?client_id=" + Uri.EscapeDataString(parameters.ClientId ?? "")
                + "&scope=" + Uri.EscapeDataString(parameters.Scope ?? "") + "&response_type=code";
        }

        /// <summary>
        /// Trades the access code (here: the account signed in) for the tokens.
        /// </summary>
        public static void GetAccessToken(OAuth2Parameters parameters)
        {
            if (string.IsNullOrEmpty(parameters.AccessCode))
                throw new GDataRequestException("invalid_grant", 400);
            parameters.RefreshToken = REFRESH + parameters.AccessCode;
            parameters.AccessToken = ACCESS + parameters.AccessCode;
        }

        public static void RefreshAccessToken(OAuth2Parameters parameters)
        {
            if (parameters.RefreshToken == null || !parameters.RefreshToken.StartsWith(REFRESH))
                throw new GDataRequestException("invalid_grant", 401);
            parameters.AccessToken = ACCESS + parameters.RefreshToken.Substring(REFRESH.Length);
        }

        /// <summary>
        /// The account an access token was given for.
        /// </summary>
        internal static string AccountOf(OAuth2Parameters parameters)
        {
            if (parameters == null || parameters.AccessToken == null || !parameters.AccessToken.StartsWith(ACCESS))
                throw new GDataRequestException("Unauthorized", 401);
            return parameters.AccessToken.Substring(ACCESS.Length);
        }
    }

    /// <summary>
    /// Google's sign-in page: asks for the account and gives back the access code; null if the user cancels.
    /// </summary>
    public static class SignInPage
    {
        public static string Show(string authorizationUrl)
        {
            using (Form form = new Form())
            using (TextBox account = new TextBox())
            using (Button ok = new Button()) {
                form.Text = "Sign in - Google Accounts";
                form.ClientSize = new Size(320, 70);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                account.SetBounds(10, 10, 300, 20);
                ok.Text = "Allow";
                ok.SetBounds(235, 40, 75, 23);
                ok.DialogResult = DialogResult.OK;
                form.Controls.AddRange(new Control[] { account, ok });
                form.AcceptButton = ok;
                return form.ShowDialog() == DialogResult.OK && account.Text.Trim().Length > 0 ? account.Text.Trim() : null;
            }
        }
    }
}
