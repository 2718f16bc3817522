using System.Collections.Generic;
using Google.Contacts;
using Google.GData.Client;

namespace Oblenia.GoogleContacts.Services
{
    /// <summary>
    /// The account's contacts of the chosen group (all contacts while none is chosen), and its groups.
    /// </summary>
    public interface IGoogleContactsService
    {
        void SetRequestSettings(RequestSettings settings);

        void LoadAll();
        int EntitiesCount { get; }
        IList<Contact> Entities { get; }
        byte[] GetPhoto(Contact contact);
        void Add(Contact contact, byte[] photo);
        Contact Update(Contact contact, byte[] photo);
        IList<Contact> FindByPhone(string digits);

        void LoadAllGroups();
        IList<Group> Groups { get; }
        Group AddGroup(string title);
        bool SetGroup(string groupId);
    }
}
