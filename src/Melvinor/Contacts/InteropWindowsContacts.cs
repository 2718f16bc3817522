using System.Collections.Generic;
using WindowsContacts;
using static Melvinor.Data.Format.Versit;

namespace Melvinor.Contacts
{
    /// <summary>
    /// Direct calls into Windows Contacts for the caller lookup: the vCard of the contact with a phone number.
    /// </summary>
    internal class InteropWindowsContacts
    {
        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// The vCard text of the best matching contact; null if none matches.
        /// </summary>
        public string FindContactByPhone(string phone)
        {
            List<string> cards = new List<string>();
            foreach (string id in ContactStore.GetIds()) {
                cards.Add(ContactStore.Read(id));
            }
            return PhoneMatch.Best(cards, Numbers, phone);
        }

        private static IEnumerable<string> Numbers(string card)
        {
            foreach (vObject tel in Utils2.vCardFromString(card).GetExistingFields("TEL")) {
                yield return tel.V;
            }
        }
    }
}
