/*
 * Loads and saves the provider's Settings as indented JSON in one file, locking each read and
 * write, and raises SettingsSaved after every save.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Oblenia.GoogleContacts.Services
{
    /// <summary>
    /// Keeps the settings in a JSON file, by default googlecontacts.json in the user's Melvinor QuickSync folder.
    /// </summary>
    public class SettingsProvider : ISettingsProvider
    {
        /// <summary>
        /// Static, so every instance uses the same path; while it is null, FilePath falls back to
        /// the roaming application data folder.
        /// </summary>
        private static string _filePath;

        public static string FilePath
        {
            get
            {
                return _filePath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Melvinor", "QuickSync", "googlecontacts.json");
            }
            set { _filePath = value; }
        }

        public event EventHandler<SettingsChangedEventArgs> SettingsSaved = delegate { };

        public Settings Load()
        {
            lock (this) {
                // A missing file gives a new Settings with every value null rather than an error.
                return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(FilePath)) : new Settings();
            }
        }

        public void Save(Settings settings)
        {
            lock (this) {
                // Creates the folder before the first write; CreateDirectory does nothing when the
                // folder exists.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
            // Raised outside the lock on the saving thread; the empty default handler means the
            // event is never null.
            SettingsSaved(this, new SettingsChangedEventArgs(settings));
        }
    }
}
