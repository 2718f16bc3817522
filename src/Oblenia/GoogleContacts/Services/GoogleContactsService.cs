/*
 * Wraps a GData contacts request to load, look up, add and update the account's contacts, narrowed
 * to one chosen group. The calls that reach the account all go through _request, so
 * SetRequestSettings must come first. SetGroup picks the group and loads the group list if needed.
 * From then on, LoadAll keeps only that group's members and Add puts new contacts into it. While
 * no group is set, every contact passes. _entities is a cache that LoadAll replaces, and Update
 * and FindByPhone refill it when needed.
 */
using System.Collections.Generic;
using System.IO;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using Melvinor.Diagnostics;
using Oblenia.GoogleContacts.Helpers;

namespace Oblenia.GoogleContacts.Services
{
    /// <summary>
    /// The account's contacts through the GData contacts request; new contacts join the chosen group.
    /// </summary>
    public class GoogleContactsService : IGoogleContactsService
    {
        private static readonly Logger Log = new Logger("GoogleContactsService");

        private ContactsRequest _request;
        /// <summary>
        /// Starts empty, so Entities and EntitiesCount give an empty list and 0 before the first
        /// LoadAll.
        /// </summary>
        private List<Contact> _entities = new List<Contact>();
        /// <summary>
        /// Stays null until LoadAllGroups or SetGroup runs, so Groups returns null before then.
        /// </summary>
        private List<Group> _groups;
        /// <summary>
        /// Null means no filter; otherwise it is compared with each membership's HRef.
        /// </summary>
        private string _groupId;

        public void SetRequestSettings(RequestSettings settings)
        {
            _request = new ContactsRequest(settings);
        }

        #region contacts

        public void LoadAll()
        {
            List<Contact> entities = new List<Contact>();
            foreach (Contact contact in _request.GetContacts().Entries) {
                if (IsInGroup(contact)) {
                    entities.Add(contact);
                }
            }
            // Swapped in only after the whole loop, so a request that fails midway leaves the
            // previous list in place.
            _entities = entities;
        }

        private bool IsInGroup(Contact contact)
        {
            if (_groupId == null) {
                return true;
            }
            foreach (GroupMembership membership in contact.GroupMembership) {
                if (membership.HRef == _groupId) {
                    return true;
                }
            }
            return false;
        }

        public int EntitiesCount
        {
            get { return _entities.Count; }
        }

        public IList<Contact> Entities
        {
            get { return _entities; }
        }

        public byte[] GetPhoto(Contact contact)
        {
            using (Stream photo = _request.GetPhoto(contact)) {
                if (photo == null) {
                    return null;
                }
                MemoryStream ms = new MemoryStream();
                photo.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Adds the contact to the chosen group; the contact gets the Id it was given.
        /// </summary>
        public void Add(Contact contact, byte[] photo)
        {
            if (_groupId != null) {
                contact.GroupMembership.Add(new GroupMembership { HRef = _groupId });
            }
            Contact inserted = _request.Insert(ContactsQuery.CreateContactsUri("default"), contact);
            // Copied back onto the caller's object so a later Update can find the stored contact
            // by this Id.
            contact.Id = inserted.Id;
            if (photo != null && photo.Length > 0) {
                _request.SetPhoto(inserted, new MemoryStream(photo));
            }
            Log.WriteInfo("added {0}", contact.Id);
        }

        /// <summary>
        /// Writes the fields the handset knows into the stored contact of the same Id and sets its photo.
        /// </summary>
        public Contact Update(Contact contact, byte[] photo)
        {
            // Add does not put contacts into the cache, so updating a contact added since the last
            // LoadAll misses here and triggers one full reload.
            Contact stored = _entities.Find(c => c.Id == contact.Id);
            if (stored == null) {
                LoadAll();
                stored = _entities.Find(c => c.Id == contact.Id);
            }
            // Still missing after the reload (for example, not in the chosen group): returns null
            // instead of throwing.
            if (stored == null) {
                Log.WriteInfo("not found {0}", contact.Id);
                return null;
            }
            // The handset's fields are written into the stored entry, and that entry is what gets
            // sent.
            ContactHelper.UpdateFrom(stored, contact);
            Contact updated = _request.Update(stored);
            if (photo != null && photo.Length > 0) {
                _request.SetPhoto(updated, new MemoryStream(photo));
            }
            return updated;
        }

        /// <summary>
        /// The contacts of the group with a number ending in these digits.
        /// </summary>
        public IList<Contact> FindByPhone(string digits)
        {
            LoadAll();
            return _entities.FindAll(contact => {
                foreach (PhoneNumber number in contact.Phonenumbers) {
                    // Example: "+49 (30) 1234-567" becomes "49301234567", which ends with
                    // "1234567". Empty digits match any contact that has a number.
                    if (DigitsOf(number.Value).EndsWith(digits)) {
                        return true;
                    }
                }
                return false;
            });
        }

        private static string DigitsOf(string number)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // A null number counts as empty and matches only empty digits.
            foreach (char c in number ?? string.Empty) {
                if (char.IsDigit(c)) {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        #endregion

        #region groups

        public void LoadAllGroups()
        {
            _groups = new List<Group>(_request.GetGroups().Entries);
        }

        public IList<Group> Groups
        {
            get { return _groups; }
        }

        public Group AddGroup(string title)
        {
            Group group = _request.Insert(GroupsQuery.CreateGroupsUri("default"), new Group { Title = title });
            // Appended only when the list is already loaded; otherwise the next LoadAllGroups
            // fetches the new group.
            if (_groups != null) {
                _groups.Add(group);
            }
            return group;
        }

        public bool SetGroup(string groupId)
        {
            if (_groups == null) {
                LoadAllGroups();
            }
            // An unknown Id keeps the previously chosen group and returns false.
            if (_groups.Find(g => g.Id == groupId) == null) {
                return false;
            }
            _groupId = groupId;
            return true;
        }

        #endregion
    }
}
