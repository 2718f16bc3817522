using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace Melvinor.Contacts
{
    /// <summary>
    /// Direct calls into Outlook for the caller lookup: the contact of a phone number in a folder, and its picture.
    /// </summary>
    internal class InteropOutlook
    {
        private readonly NameSpace _ns;
        private MAPIFolder _folder;

        public InteropOutlook()
        {
            _ns = new Application().GetNamespace("MAPI");
            _folder = _ns.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
        }

        /// <summary>
        /// Searches the folder with this EntryID from now on; the default Contacts folder if empty.
        /// </summary>
        public void SetFolderById(string folderId)
        {
            _folder = string.IsNullOrEmpty(folderId)
                ? _ns.GetDefaultFolder(OlDefaultFolders.olFolderContacts)
                : _ns.GetFolderFromID(folderId);
        }

        public ContactItem FindContactByPhone(string phone)
        {
            List<ContactItem> contacts = new List<ContactItem>();
            foreach (object item in _folder.Items) {
                ContactItem ci = item as ContactItem;
                if (ci != null) {
                    contacts.Add(ci);
                }
            }
            return PhoneMatch.Best(contacts, ci => new string[] {
                ci.HomeTelephoneNumber, ci.Home2TelephoneNumber, ci.BusinessTelephoneNumber, ci.Business2TelephoneNumber,
                ci.MobileTelephoneNumber, ci.CarTelephoneNumber }, phone);
        }

        public byte[] GetPictureData(ContactItem ci)
        {
            return Melvinor.Managed.Outlook.GetPictureData(ci);
        }
    }
}
