using System;

namespace Oblenia.GoogleContacts.Services
{
    /// <summary>
    /// What the Google provider keeps between runs: the sign-in and the "Melvinor" group.
    /// </summary>
    public class Settings
    {
        public string RefreshToken { get; set; }
        public string AccountName { get; set; }
        public string MelvinorFolderID { get; set; }
    }

    public class SettingsChangedEventArgs : EventArgs
    {
        public SettingsChangedEventArgs(Settings settings)
        {
            Settings = settings;
        }

        public Settings Settings { get; private set; }
    }

    public interface ISettingsProvider
    {
        event EventHandler<SettingsChangedEventArgs> SettingsSaved;
        Settings Load();
        void Save(Settings settings);
    }
}
