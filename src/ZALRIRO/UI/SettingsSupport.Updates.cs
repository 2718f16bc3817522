using System;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    static partial class SettingsSupport
    {
        /// <summary>How often the web is asked for new firmware and software, and the handset for a needed update.</summary>
        public static class TimeSpans
        {
            public static readonly TimeSpan FirmwareCheck = TimeSpan.FromDays(1);
            public static readonly TimeSpan SoftwareCheck = TimeSpan.FromDays(1);
            public static readonly TimeSpan QueryUpdateCheck = TimeSpan.FromDays(1);
        }

        /// <summary>The version file of the program on the web (setting PCSW_VER_URL).</summary>
        public static string SoftwareUrl
        {
            get { return Settings.Default.PCSW_VER_URL; }
        }

        /// <summary>The firmware address the handset reports, if it is a web address; else empty (no update).</summary>
        public static string PrepareFirmwareUrl(string url, string product)
        {
            string u = (url ?? string.Empty).Trim();
            Uri uri;
            return Uri.TryCreate(u, UriKind.Absolute, out uri) && uri.Scheme.StartsWith(Uri.UriSchemeHttp) ? u : string.Empty;
        }
    }
}
