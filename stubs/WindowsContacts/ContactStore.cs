// Stand-in for the Windows address book as the Windows Address Book (wab32) and Windows Contacts (the Vista
// contacts API) keep it: each contact one vCard file, <id>.vcf, in the folder that ContactStore.Folder names (by
// default the environment variable QUICKSYNC_CONTACTS_FOLDER, else <user profile>/Contacts). A run can put .vcf
// files there before it starts and read what the sync wrote.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WindowsContacts
{
    public static class ContactStore
    {
        private static string _folder;

        public static string Folder
        {
            get
            {
                return _folder
                    ?? Environment.GetEnvironmentVariable("QUICKSYNC_CONTACTS_FOLDER")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Contacts");
            }
            set { _folder = value; }
        }

        public static string SharedFolderName
        {
            get { return "Shared Contacts"; }
        }

        /// <summary>
        /// The ids of the contacts, in the order of their ids.
        /// </summary>
        public static string[] GetIds()
        {
            if (!Directory.Exists(Folder))
                return new string[0];
            List<string> ids = new List<string>();
            foreach (string file in Directory.GetFiles(Folder, "*.vcf"))
                ids.Add(Path.GetFileNameWithoutExtension(file));
            ids.Sort(StringComparer.Ordinal);
            return ids.ToArray();
        }

        public static string Read(string id)
        {
            return File.ReadAllText(FileOf(id), Encoding.UTF8);
        }

        /// <summary>
        /// Stores a new contact and returns its id.
        /// </summary>
        public static string Add(string vCard)
        {
            string id = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FileOf(id), vCard, Encoding.UTF8);
            return id;
        }

        public static void Replace(string id, string vCard)
        {
            if (!File.Exists(FileOf(id)))
                throw new FileNotFoundException("No contact " + id);
            File.WriteAllText(FileOf(id), vCard, Encoding.UTF8);
        }

        private static string FileOf(string id)
        {
            return Path.Combine(Folder, id + ".vcf");
        }
    }
}
