/*
 * Chooses the program's text culture and its number and date format culture, either from a
 * "Culture" string value under a local-machine registry subkey or from a code the caller passes
 * in. ForceConfiguration normalizes the code through validateCulture, assigns it to
 * CommonWording.Culture, and maps it through the paired tables to a specific culture for
 * FormatProvider. FormatProvider stays null until AutoConfiguration or ForceConfiguration has run.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Oblenia.Wording
{
    public class Settings
    {
        #region Constants
        public const String RegistryPath = "Software\\Contoso Telecom\\QuickSync";
        #endregion

        #region Private Fields
        static private CultureInfo _formatProvider = null;
        #endregion

        #region Private Constants
        /// <summary>
        /// CULTURES and CULTURE_FORMATS are read by shared index, so entry i of one pairs with
        /// entry i of the other; add or remove entries in both together.
        /// </summary>
        static private String[] CULTURES         = new String[] { "", "ky", "ka", "en", "de", "hr", "cs", "da", "nl", "fi", "fr", "el", "it", "no", "pl", "ru", "sk", "sl", "es", "sv", "tr", "pt", "zh" };
        static private String[] CULTURE_FORMATS  = new String[] { "en-US", "en-US", "en-US", "en-GB", "de-DE", "hr-HR", "cs-CZ", "da-DK", "nl-NL", "fi-FI", "fr-FR", "el-GR", "it-IT", "nb-NO", "pl-PL", "ru-RU", "sk-SK", "sl-SI", "es-ES", "sv-SE", "tr-TR", "pt-BR", "zh-CHS" };

        private const String CULTURE_DEVELOPER = "dev";
        private const String CULTURE_KEYS      = "key";
        private const String CULTURE_DEFAULT = "en";
        private const String CULTURE_FORMAT_DEFAULT = "en-GB";
        #endregion

        #region Private Methods
        /// <summary>
        /// Null, empty and "dev" become "", which is the invariant culture. "zh" becomes "zh-CHS"
        /// and returns at once. Any other code not listed, for example "ja" or "key", becomes "en".
        /// </summary>
        static private void validateCulture(ref String culture)
        {
            if (String.IsNullOrEmpty(culture))
            {
                culture = "";
            }
            if (culture == CULTURE_DEVELOPER)
            {
                culture = "";
            }
            if (culture == "zh")
            {
                culture = "zh-CHS";
                return;
            }

            foreach (String c in CULTURES)
            {
                if (c == culture)
                {
                    return;
                }
            }
            culture = CULTURE_DEFAULT;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Example: "de" sits at index 4, so the result is "de-DE"; an unlisted code gives "en-GB".
        /// </summary>
        static public String GetNonNeutralCultureFromCulture(String culture)
        {
            for (Int32 i = 0; i < CULTURES.Length; i++)
            {
                if (CULTURES[i] == culture)
                {
                    return CULTURE_FORMATS[i];
                }
            }
            return CULTURE_FORMAT_DEFAULT;
        }
        #endregion

        #region Static Public Methods
        static public void AutoConfiguration()
        {
            RegistryKey regQS = Registry.LocalMachine.OpenSubKey(RegistryPath);
            // A missing subkey or value gives null, which validateCulture turns into "".
            String confCulture = (regQS != null) ? (String)regQS.GetValue("Culture") : null;
            ForceConfiguration(confCulture);
        }

        static public void ForceConfiguration(String confCulture)
        {
            validateCulture(ref confCulture);

            CommonWording.Culture = new CultureInfo(confCulture);
            // "zh-CHS" is used as it stands because, after validation, it no longer matches "zh"
            // in CULTURES, and the lookup would return "en-GB".
            FormatProvider = new CultureInfo(confCulture == "zh-CHS" ? confCulture : GetNonNeutralCultureFromCulture(confCulture));
        }
        #endregion

        #region Properties
        static public CultureInfo FormatProvider
        {
            get { return _formatProvider; }
            set { _formatProvider = value; }
        }

        static public String[] GetSupportedCultures()
        {
            // The list includes "" for the invariant culture.
            return Settings.CULTURES;
        }
        #endregion
    }
}
