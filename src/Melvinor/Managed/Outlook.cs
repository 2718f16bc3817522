/*
 * Moves contacts between Outlook and vCards through the Outlook object model. The constructor
 * starts the application, opens its MAPI namespace and selects the default Contacts folder.
 * SetFolder switches folders by EntryID and, like ResetCursor, rewinds the cursor that
 * GetNextContact advances. ToVCard and FromVCard copy the fields one to one. AddContact and
 * ModContact write a card into an item, save it and return it read back, and ModContact first
 * finds the item by scanning the folder for the card's MUID. Pictures pass through temporary
 * files.
 */
using System;
using System.IO;
using System.Text;
using Melvinor.Diagnostics;
using Microsoft.Office.Interop.Outlook;
using static Melvinor.Data.Format.Versit;

namespace Melvinor.Managed
{
    /// <summary>
    /// Outlook's contacts as vCards: one folder at a time (the default Contacts folder first), read with a cursor,
    /// added and modified by their EntryID (the card's X-MUID). Its calls go to Outlook on the thread that made it.
    /// </summary>
    public class Outlook
    {
        #region fields

        private static readonly Logger Log = new Logger("Managed.Outlook");

        private const string PICTURE_NAME = "ContactPicture.jpg";
        /// <summary>
        /// Dates equal to this stand for no date: ToVCard leaves such a date unset, and FromVCard
        /// writes it for a card that has none.
        /// </summary>
        private static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        private Application _app;
        private NameSpace _ns;
        private MAPIFolder _folder;
        /// <summary>
        /// The position of the last item GetNextContact read; 0 means nothing has been read yet.
        /// </summary>
        private int _cursor;

        #endregion

        public Outlook()
        {
            _app = new Application();
            _ns = _app.GetNamespace("MAPI");
            _folder = _ns.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
        }

        #region provider

        public bool IsValid()
        {
            return _folder != null;
        }

        public string GetVersion()
        {
            return _app.Version;
        }

        public void Release()
        {
            // Only drops the references; IsValid reports false afterwards.
            _folder = null;
            _ns = null;
            _app = null;
        }

        #endregion

        #region folders

        /// <summary>
        /// The contact folders as lines of id and name: the default Contacts folder, then its sub folders.
        /// </summary>
        public string GetFolders()
        {
            StringBuilder sb = new StringBuilder();
            AppendFolder(sb, _ns.GetDefaultFolder(OlDefaultFolders.olFolderContacts));
            // Drops the trailing line break. At least the default folder is appended, so the text
            // is never shorter than the two characters cut.
            return sb.ToString(0, sb.Length - 2);
        }

        private static void AppendFolder(StringBuilder sb, MAPIFolder folder)
        {
            sb.Append(folder.EntryID).Append("\r\n").Append(folder.Name).Append("\r\n");
            // Recurses depth first, so each folder is followed by its whole subtree before its
            // next sibling.
            foreach (MAPIFolder sub in folder.Folders) {
                AppendFolder(sb, sub);
            }
        }

        public bool SetFolder(string entryID)
        {
            try {
                // When the lookup throws a COMException, it is logged and false is returned, and
                // the folder and cursor stay unchanged.
                _folder = _ns.GetFolderFromID(entryID);
                _cursor = 0;
                return true;
            } catch (System.Runtime.InteropServices.COMException ex) {
                Log.WriteError("folder {0}: {1}", entryID, ex.Message);
                return false;
            }
        }

        #endregion

        #region contacts

        public int GetCount()
        {
            return _folder.Items.Count;
        }

        public void ResetCursor()
        {
            _cursor = 0;
        }

        /// <summary>
        /// The next contact of the folder; null after the last.
        /// </summary>
        public vCard GetNextContact()
        {
            Items items = _folder.Items;
            while (_cursor < items.Count) {
                // Outlook item indexes start at 1, so incrementing first reads items 1 to Count.
                // With 3 items and the cursor at 0, the calls return items 1, 2, 3 and then null.
                // Items that aren't contacts are skipped and the loop moves on.
                ContactItem ci = items[++_cursor] as ContactItem;
                if (ci != null) {
                    return ToVCard(ci);
                }
            }
            return null;
        }

        public vCard AddContact(vCard vc)
        {
            ContactItem ci = (ContactItem)_folder.Items.Add(OlItemType.olContactItem);
            FromVCard(ci, vc);
            ci.Save();
            // Read back after Save so the returned card holds the stored values, including the
            // item's EntryID as MUID.
            return ToVCard(ci);
        }

        public vCard ModContact(vCard vc)
        {
            ContactItem ci = Find(vc.MUID);
            // A card whose MUID matches no contact in the current folder throws ArgumentException.
            if (ci == null) {
                throw new ArgumentException("No contact " + vc.MUID);
            }
            FromVCard(ci, vc);
            ci.Save();
            return ToVCard(ci);
        }

        private ContactItem Find(string entryID)
        {
            // A linear scan that compares each contact's EntryID; items that aren't contacts are
            // passed over.
            foreach (object item in _folder.Items) {
                ContactItem ci = item as ContactItem;
                if (ci != null && ci.EntryID == entryID) {
                    return ci;
                }
            }
            return null;
        }

        #endregion

        #region conversion

        public static byte[] GetPictureData(ContactItem ci)
        {
            if (!ci.HasPicture) {
                return null;
            }
            foreach (Attachment a in ci.Attachments) {
                if (a.FileName == PICTURE_NAME) {
                    string temp = Path.GetTempFileName();
                    try {
                        // Saved to a temporary file and read back; finally deletes the file even
                        // when saving or reading fails.
                        a.SaveAsFile(temp);
                        return File.ReadAllBytes(temp);
                    } finally {
                        File.Delete(temp);
                    }
                }
            }
            return null;
        }

        private static vCard ToVCard(ContactItem ci)
        {
            vCard vc = new vCard();
            vc.MUID = ci.EntryID;
            vc.FirstName = ci.FirstName;
            vc.Surname = ci.LastName;
            vc.PhoneNumberHome1 = ci.HomeTelephoneNumber;
            vc.PhoneNumberHome2 = ci.Home2TelephoneNumber;
            vc.PhoneNumberWork1 = ci.BusinessTelephoneNumber;
            vc.PhoneNumberWork2 = ci.Business2TelephoneNumber;
            vc.PhoneNumberCell1 = ci.MobileTelephoneNumber;
            vc.PhoneNumberCell2 = ci.CarTelephoneNumber;
            vc.PhoneNumberFax = ci.BusinessFaxNumber;
            vc.EMailAddress = ci.Email1Address;
            vc.AddressStreet = ci.HomeAddressStreet;
            vc.AddressCity = ci.HomeAddressCity;
            vc.AddressState = ci.HomeAddressState;
            vc.AddressPostalCode = ci.HomeAddressPostalCode;
            vc.AddressCountry = ci.HomeAddressCountry;
            vc.JobTitle = ci.JobTitle;
            vc.Company = ci.CompanyName;
            vc.WebPage = ci.WebPage;
            vc.Note = ci.Body;
            if (ci.Birthday != NoDate) {
                vc.BirthdayDate = ci.Birthday;
            }
            if (ci.Anniversary != NoDate) {
                vc.AnniversaryDate = ci.Anniversary;
            }
            // Null when the contact has no picture or no attachment named PICTURE_NAME.
            vc.Picture = GetPictureData(ci);
            return vc;
        }

        private static void FromVCard(ContactItem ci, vCard vc)
        {
            ci.FirstName = vc.FirstName;
            ci.LastName = vc.Surname;
            // Trimming drops the space when a part is missing: "Ann" with no surname gives "Ann".
            ci.FullName = (vc.FirstName + " " + vc.Surname).Trim();
            ci.HomeTelephoneNumber = vc.PhoneNumberHome1;
            ci.Home2TelephoneNumber = vc.PhoneNumberHome2;
            ci.BusinessTelephoneNumber = vc.PhoneNumberWork1;
            ci.Business2TelephoneNumber = vc.PhoneNumberWork2;
            ci.MobileTelephoneNumber = vc.PhoneNumberCell1;
            ci.CarTelephoneNumber = vc.PhoneNumberCell2;
            ci.BusinessFaxNumber = vc.PhoneNumberFax;
            ci.Email1Address = vc.EMailAddress;
            ci.HomeAddressStreet = vc.AddressStreet;
            ci.HomeAddressCity = vc.AddressCity;
            ci.HomeAddressState = vc.AddressState;
            ci.HomeAddressPostalCode = vc.AddressPostalCode;
            ci.HomeAddressCountry = vc.AddressCountry;
            ci.JobTitle = vc.JobTitle;
            ci.CompanyName = vc.Company;
            ci.WebPage = vc.WebPage;
            ci.Body = vc.Note;
            ci.Birthday = vc.BirthdayDate ?? NoDate;
            ci.Anniversary = vc.AnniversaryDate ?? NoDate;

            byte[] picture = vc.Picture;
            if (picture == null || picture.Length == 0) {
                // A card without picture data removes any picture the contact had, so the item
                // matches the card.
                ci.RemovePicture();
            } else {
                string temp = Path.GetTempFileName();
                try {
                    File.WriteAllBytes(temp, picture);
                    ci.AddPicture(temp);
                } finally {
                    File.Delete(temp);
                }
            }
        }

        #endregion
    }
}
