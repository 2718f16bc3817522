// Stand-in for Outlook's COM interop (Microsoft.Office.Interop.Outlook): the members the program's Outlook wrappers
// call, with Outlook's contact folders kept in one file, outlook.json, in the folder that Application.DataFolder
// names (by default the environment variable QUICKSYNC_OUTLOOK_FOLDER, else <local application data>/Outlook).
// A run can put contacts there before it starts and read what the sync wrote; every Save() writes the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Keeps a contact folder tree in one JSON file: Application resolves the file, Store opens it
    /// once per full path and shares it, and NameSpace, MAPIFolder, Folders and Items wrap its
    /// FolderData nodes. Items attaches each ContactItem to the store and folder. Save gives a new
    /// item an EntryID, adds it to its folder and rewrites the whole file under the store lock.
    /// </summary>
    public enum OlDefaultFolders
    {
        olFolderContacts = 10,
    }

    public enum OlItemType
    {
        olContactItem = 2,
    }

    public class Application
    {
        private static string _dataFolder;

        /// <summary>
        /// The folder of outlook.json.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                return _dataFolder
                    ?? Environment.GetEnvironmentVariable("QUICKSYNC_OUTLOOK_FOLDER")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Outlook");
            }
            set { _dataFolder = value; }
        }

        public string Version
        {
            // This stub returns a fixed value, whereas Outlook reports the version of the
            // installed application.
            get { return "12.0.0.6680"; }
        }

        public NameSpace GetNamespace(string type)
        {
            // The namespace type is ignored here, whereas Outlook supports only "MAPI".
            return new NameSpace(Store.Open(Path.Combine(DataFolder, "outlook.json")));
        }
    }

    public class NameSpace
    {
        private readonly Store _store;

        internal NameSpace(Store store)
        {
            _store = store;
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            // The argument is ignored and the contacts root comes back, whereas Outlook returns
            // the default folder that was asked for.
            return new MAPIFolder(_store, _store.Root);
        }

        public MAPIFolder GetFolderFromID(string entryID)
        {
            FolderData data = _store.FindFolder(_store.Root, entryID);
            if (data == null)
                throw new System.Runtime.InteropServices.COMException("The folder is not found.");
            return new MAPIFolder(_store, data);
        }
    }

    public class MAPIFolder
    {
        private readonly Store _store;
        private readonly FolderData _data;

        internal MAPIFolder(Store store, FolderData data)
        {
            _store = store;
            _data = data;
        }

        public string EntryID
        {
            get { return _data.EntryID; }
        }

        public string Name
        {
            get { return _data.Name; }
        }

        public Items Items
        {
            get { return new Items(_store, _data); }
        }

        public Folders Folders
        {
            get { return new Folders(_store, _data); }
        }
    }

    public class Folders : IEnumerable
    {
        private readonly Store _store;
        private readonly FolderData _data;

        internal Folders(Store store, FolderData data)
        {
            _store = store;
            _data = data;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (FolderData f in _data.Folders)
                yield return new MAPIFolder(_store, f);
        }
    }

    /// <summary>
    /// The items of a folder; indexed from 1 as in Outlook.
    /// </summary>
    public class Items : IEnumerable
    {
        private readonly Store _store;
        private readonly FolderData _data;

        internal Items(Store store, FolderData data)
        {
            _store = store;
            _data = data;
        }

        public int Count
        {
            get { lock (_store) return _data.Contacts.Count; }
        }

        public object this[int index]
        {
            get { lock (_store) return Attach(_data.Contacts[index - 1]); }
        }

        /// <summary>
        /// The item type is ignored and a contact comes back for any value, whereas Outlook creates
        /// an item of the given type.
        /// </summary>
        public object Add(OlItemType type)
        {
            return Attach(new ContactItem { Folder = _data });
        }

        public IEnumerator GetEnumerator()
        {
            List<ContactItem> items;
            lock (_store) items = new List<ContactItem>(_data.Contacts);
            foreach (ContactItem ci in items)
                yield return Attach(ci);
        }

        private ContactItem Attach(ContactItem ci)
        {
            ci.Store = _store;
            ci.Folder = _data;
            return ci;
        }
    }

    public class ContactItem
    {
        [JsonIgnore] internal Store Store;
        [JsonIgnore] internal FolderData Folder;

        [JsonProperty] internal byte[] PictureData;

        public string EntryID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string Email1Address { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressCountry { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string WebPage { get; set; }
        public string Body { get; set; }
        /// <summary>4501-01-01 stands for no date, as in Outlook.</summary>
        public DateTime Birthday { get; set; } = new DateTime(4501, 1, 1);
        public DateTime Anniversary { get; set; } = new DateTime(4501, 1, 1);

        [JsonIgnore]
        public bool HasPicture
        {
            get { return PictureData != null; }
        }

        public void AddPicture(string path)
        {
            PictureData = File.ReadAllBytes(path);
        }

        public void RemovePicture()
        {
            PictureData = null;
        }

        [JsonIgnore]
        public Attachments Attachments
        {
            get { return new Attachments(this); }
        }

        /// <summary>
        /// Stores the item in its folder (a new item gets its EntryID) and writes the file.
        /// </summary>
        public void Save()
        {
            lock (Store) {
                if (EntryID == null) {
                    EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
                    Folder.Contacts.Add(this);
                }
                Store.Save();
            }
        }
    }

    /// <summary>
    /// The attachments of a contact: its picture, "ContactPicture.jpg", if it has one; indexed from 1.
    /// </summary>
    public class Attachments : IEnumerable
    {
        private readonly ContactItem _item;

        internal Attachments(ContactItem item)
        {
            _item = item;
        }

        public int Count
        {
            get { return _item.HasPicture ? 1 : 0; }
        }

        public IEnumerator GetEnumerator()
        {
            if (_item.HasPicture)
                yield return new Attachment(_item.PictureData);
        }
    }

    public class Attachment
    {
        private readonly byte[] _data;

        internal Attachment(byte[] data)
        {
            _data = data;
        }

        public string FileName
        {
            get { return "ContactPicture.jpg"; }
        }

        public void SaveAsFile(string path)
        {
            File.WriteAllBytes(path, _data);
        }
    }

    internal class FolderData
    {
        public string EntryID;
        public string Name;
        public List<ContactItem> Contacts = new List<ContactItem>();
        public List<FolderData> Folders = new List<FolderData>();
    }

    /// <summary>
    /// One outlook.json: the Contacts folder and its sub folders, shared by every Application on the same file.
    /// </summary>
    internal class Store
    {
        private static readonly Dictionary<string, Store> _open = new Dictionary<string, Store>();

        private readonly string _file;
        public FolderData Root;

        private Store(string file)
        {
            _file = file;
            Root = File.Exists(file)
                ? JsonConvert.DeserializeObject<FolderData>(File.ReadAllText(file))
                : new FolderData { EntryID = "CONTACTS", Name = "Contacts" };
        }

        public static Store Open(string file)
        {
            file = Path.GetFullPath(file);
            lock (_open) {
                Store store;
                if (!_open.TryGetValue(file, out store))
                    _open[file] = store = new Store(file);
                return store;
            }
        }

        public FolderData FindFolder(FolderData folder, string entryID)
        {
            if (folder.EntryID == entryID)
                return folder;
            foreach (FolderData sub in folder.Folders) {
                FolderData found = FindFolder(sub, entryID);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonConvert.SerializeObject(Root, Formatting.Indented));
        }
    }
}
