using System;
using Melvinor.Contacts;
using WindowsContacts;
using static Melvinor.Data.Format.Versit;

namespace Melvinor.Managed
{
    /// <summary>
    /// The Windows address book (WAB, Windows Contacts) as vCards: one folder, read with a cursor, added and
    /// modified by the contact's id (the card's X-MUID).
    /// </summary>
    public class OutlookExpress
    {
        private string[] _ids = new string[0];
        private int _cursor;

        public bool IsValid()
        {
            return true;
        }

        public string GetSharedContactsFolderName()
        {
            return ContactStore.SharedFolderName;
        }

        public int GetCount()
        {
            return ContactStore.GetIds().Length;
        }

        public void ResetCursor()
        {
            _ids = ContactStore.GetIds();
            _cursor = 0;
        }

        /// <summary>
        /// The next contact; null after the last.
        /// </summary>
        public vCard GetNextContact()
        {
            if (_cursor >= _ids.Length) {
                return null;
            }
            string id = _ids[_cursor++];
            vCard vc = Utils2.vCardFromString(ContactStore.Read(id));
            // a card saved the plain way (TEL;HOME:...) gets the numbers the program reads (TEL;HOME;N=1, N=2, ...)
            foreach (string kind in new[] { "HOME", "WORK", "CELL" }) {
                int n = 0;
                foreach (vObject tel in vc.GetExistingFields("TEL").Filter(kind)) {
                    if (tel.A["FAX"] != null || tel.A["PAGER"] != null) {
                        continue;
                    }
                    n++;
                    if (tel.A["N"] == null) {
                        tel.A["N"] = n.ToString();
                    }
                }
            }
            vc.MUID = id;
            return vc;
        }

        public vCard AddContact(vCard vc)
        {
            vc.MUID = ContactStore.Add(vc.ToString());
            return vc;
        }

        public vCard ModContact(vCard vc)
        {
            ContactStore.Replace(vc.MUID, vc.ToString());
            return vc;
        }

        public void Release()
        {
            _ids = new string[0];
        }
    }
}
