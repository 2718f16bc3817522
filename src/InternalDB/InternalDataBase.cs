/*
 * Remembers, for each pair of a PC contacts folder and a handset, the contact pairs and time of
 * their last synchronisation in one binary-serialized file. GetInstance hands out one shared
 * object per full data path. Each public method takes that object's lock and goes through Load and
 * Save, which map the two IDs to a file under a per-handset folder. Writing the contacts or the
 * time first loads the existing record, so saving one keeps the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using InternalDB.Interfaces;
using Melvinor.Diagnostics;

namespace InternalDB
{
    /// <summary>
    /// The synchronisation memory: per pair of a PC contacts folder and a handset, the contact pairs of the last
    /// synchronisation (<see cref="ContactWithMetaDataCollection"/>) and its time. Kept under
    /// <c>&lt;data root&gt;/InternalDB/&lt;handset&gt;/&lt;PC folder&gt;.db</c>; one instance per data root, safe to use
    /// from several threads.
    /// </summary>
    public class InternalDataBase
    {
        #region nested

        /// <summary>
        /// Serializable because BinaryFormatter writes the whole record, including the collection
        /// it holds.
        /// </summary>
        [Serializable]
        private class Record
        {
            public ContactWithMetaDataCollection Contacts;
            public DateTime? SynchronizationTime;
        }

        #endregion

        #region fields

        /// <summary>
        /// Stamped on new and saved collections; GetContacts replaces it with the stored version
        /// when a file exists.
        /// </summary>
        private const int CURRENT_VERSION = 6;

        private static readonly Logger Log = new Logger("InternalDB");
        /// <summary>
        /// Keyed by full path and guarded by locking the dictionary itself, so two calls that name
        /// the same root by different relative paths get the same object.
        /// </summary>
        private static readonly Dictionary<string, InternalDataBase> _instances = new Dictionary<string, InternalDataBase>();

        private readonly string _folder;
        /// <summary>
        /// The lock is per instance: work on different data roots does not block each other, while
        /// all pairs under one root are serialised.
        /// </summary>
        private readonly object _lock = new object();

        #endregion

        #region construction

        private InternalDataBase(string folder)
        {
            _folder = folder;
        }

        public static InternalDataBase GetInstance(string dataRoot, IExternalDataProvider edp)
        {
            string folder = Path.GetFullPath(Path.Combine(dataRoot, "InternalDB"));
            lock (_instances) {
                InternalDataBase db;
                if (!_instances.TryGetValue(folder, out db)) {
                    db = new InternalDataBase(folder);
                    _instances[folder] = db;
                }
                return db;
            }
        }

        #endregion

        #region contacts

        /// <summary>
        /// The contact pairs stored for the PC folder and the handset, carrying the given (live) IDs;
        /// an empty collection when the two were never synchronised.
        /// </summary>
        public ContactWithMetaDataCollection GetContacts(ContactsManagerID pcID, ContactsManagerID hsID)
        {
            ContactWithMetaDataCollection result = new ContactWithMetaDataCollection(hsID, pcID);
            result.Version = CURRENT_VERSION;
            lock (_lock) {
                Record record = Load(pcID, hsID);
                if (record != null && record.Contacts != null) {
                    // Upgrades run on the loaded collection before its Version is copied, so the
                    // result reports whatever version the upgrade leaves.
                    record.Contacts.PerformUpgrades();
                    result.Version = record.Contacts.Version;
                    result.AddRange(record.Contacts);
                }
            }
            return result;
        }

        public void SaveContacts(ContactWithMetaDataCollection contacts)
        {
            contacts.Version = CURRENT_VERSION;
            lock (_lock) {
                // Loading first keeps a stored synchronisation time; a first save starts from an
                // empty record.
                Record record = Load(contacts.PCID, contacts.HSID) ?? new Record();
                record.Contacts = contacts;
                Save(contacts.PCID, contacts.HSID, record);
            }
            Log.WriteInfo("{0} contact pairs saved for {1}/{2}", contacts.Count, contacts.PCID.Identifier, contacts.HSID.Identifier);
        }

        #endregion

        #region synchronization time

        public void SetSynchronizationTime(ContactsManagerID pcID, ContactsManagerID hsID, DateTime time)
        {
            lock (_lock) {
                Record record = Load(pcID, hsID) ?? new Record();
                record.SynchronizationTime = time;
                Save(pcID, hsID, record);
            }
        }

        /// <summary>
        /// The time of the last successful synchronisation of the pair; null if there was none.
        /// </summary>
        public DateTime? GetSynchronizationTime(ContactsManagerID pcID, ContactsManagerID hsID)
        {
            lock (_lock) {
                Record record = Load(pcID, hsID);
                return record == null ? null : record.SynchronizationTime;
            }
        }

        #endregion

        #region handsets

        /// <summary>
        /// Forgets every pair of the handset with this serial number (or Bluetooth address).
        /// </summary>
        public void RemoveHandset(string serialOrBthAddr)
        {
            lock (_lock) {
                string folder = HandsetFolder(serialOrBthAddr);
                if (Directory.Exists(folder)) {
                    // The delete is recursive, and every PC folder file of the handset lives in
                    // this folder, so all its pairs go at once.
                    Directory.Delete(folder, true);
                    Log.WriteInfo("handset {0} removed", serialOrBthAddr);
                }
            }
        }

        #endregion

        #region files

        private string HandsetFolder(string hsIdentifier)
        {
            StringBuilder name = new StringBuilder();
            foreach (char c in hsIdentifier ?? string.Empty) {
                // Any character that is not a letter or digit becomes an underscore, e.g. 00:1A:2B
                // becomes 00_1A_2B, so identifiers differing only in such characters share one
                // folder.
                name.Append(char.IsLetterOrDigit(c) ? c : '_');
            }
            return Path.Combine(_folder, name.ToString());
        }

        private string FileOf(ContactsManagerID pcID, ContactsManagerID hsID)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create()) {
                // The file name is an MD5 hash of type and identifier joined by a bar. A PC folder
                // path with any characters therefore gives a fixed-length name, and the same
                // identifier under two manager types gives two files.
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(pcID.Type + "|" + pcID.Identifier));
            }
            // BitConverter writes hex pairs split by dashes; removing them leaves 32 hex
            // characters.
            return Path.Combine(HandsetFolder(hsID.Identifier), BitConverter.ToString(hash).Replace("-", "") + ".db");
        }

        private Record Load(ContactsManagerID pcID, ContactsManagerID hsID)
        {
            string file = FileOf(pcID, hsID);
            if (!File.Exists(file)) {
                return null;
            }
            using (FileStream fs = File.OpenRead(file)) {
                return (Record)new BinaryFormatter().Deserialize(fs);
            }
        }

        private void Save(ContactsManagerID pcID, ContactsManagerID hsID, Record record)
        {
            string file = FileOf(pcID, hsID);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Serializing to a temporary file first leaves the old .db intact if writing fails.
            // The old file is deleted before the move because File.Move does not overwrite an
            // existing target.
            string temp = file + ".tmp";
            using (FileStream fs = File.Create(temp)) {
                new BinaryFormatter().Serialize(fs, record);
            }
            if (File.Exists(file)) {
                File.Delete(file);
            }
            File.Move(temp, file);
        }

        #endregion
    }
}
