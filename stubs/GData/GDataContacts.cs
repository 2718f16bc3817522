// Stand-in for Google's GData contacts library (Google.Contacts, Google.GData.Contacts, Google.GData.Extensions):
// the members the program calls, with each account's contacts, photos and groups kept locally in
// <ContactsRequest.DataFolder>/<account>/contacts.json (by default the folder the environment variable
// QUICKSYNC_GOOGLE_FOLDER names, else <local application data>/GoogleContacts). A new account has Google's
// system groups.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using Newtonsoft.Json;

namespace Google.GData.Extensions
{
    public class ExtensionCollection<T> : Collection<T>
    {
    }

    public class PhoneNumber
    {
        public PhoneNumber() { }
        public PhoneNumber(string value) { Value = value; }

        public string Value { get; set; }
        public string Rel { get; set; }
        public bool Primary { get; set; }
        [JsonIgnore] public bool Home { get { return Rel == ContactsRelationships.IsHome; } }
        [JsonIgnore] public bool Work { get { return Rel == ContactsRelationships.IsWork; } }
    }

    public class StructuredPostalAddress
    {
        public bool Primary { get; set; }
        public string Rel { get; set; }
        public string Street { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }
        public string FormattedAddress { get; set; }
    }

    public class Organization
    {
        public bool Primary { get; set; }
        public string Rel { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
    }

    public class EMail
    {
        public EMail() { }
        public EMail(string address) { Address = address; }

        public bool Primary { get; set; }
        public string Rel { get; set; }
        public string Address { get; set; }
    }

    public class Name
    {
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string FullName { get; set; }
    }

    public class When
    {
        public When() { }
        public When(DateTime start, DateTime end, bool allDay)
        {
            StartTime = start;
            EndTime = end;
            AllDay = allDay;
        }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool AllDay { get; set; }
    }

    public class GroupMembership
    {
        public string HRef { get; set; }
    }
}

namespace Google.GData.Contacts
{
    public static class ContactsRelationships
    {
        private const string G = "http://schemas.google.com/g/2005#";
        public const string IsHome = G + "home";
        public const string IsWork = G + "work";
        public const string IsMobile = G + "mobile";
        public const string IsOther = G + "other";
        public const string IsCar = G + "car";
        public const string IsRadio = G + "radio";
        public const string IsWorkMobile = G + "work_mobile";
        public const string IsFax = G + "fax";
        public const string IsWorkFax = G + "work_fax";
        public const string IsGeneral = G + "general";
        public const string IsMain = G + "main";
        public const string IsCompanyMain = G + "company_main";
        public const string IsIsdn = G + "isdn";
        public const string IsAssistant = G + "assistant";
    }

    public class Website
    {
        public string Href { get; set; }
        public string Rel { get; set; }
        public bool Primary { get; set; }
    }

    public class Event
    {
        public When When { get; set; }
        public string Relation { get; set; }
    }

    public class ContactEntry
    {
        public ExtensionCollection<Website> Websites { get; set; } = new ExtensionCollection<Website>();
        public ExtensionCollection<Event> Events { get; set; } = new ExtensionCollection<Event>();
        public string Birthday { get; set; }
    }

    public static class ContactsQuery
    {
        public static string CreateContactsUri(string user)
        {
            return "https://www.google.com/m8/feeds/contacts/" + user + "/full";
        }
    }

    public static class GroupsQuery
    {
        public static string CreateGroupsUri(string user)
        {
            return "https://www.google.com/m8/feeds/groups/" + user + "/full";
        }
    }
}

namespace Google.Contacts
{
    public class Contact
    {
        public string Id { get; set; }
        public DateTime Updated { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public Name Name { get; set; }
        public ExtensionCollection<PhoneNumber> Phonenumbers { get; set; } = new ExtensionCollection<PhoneNumber>();
        public ExtensionCollection<EMail> Emails { get; set; } = new ExtensionCollection<EMail>();
        public ExtensionCollection<StructuredPostalAddress> PostalAddresses { get; set; } = new ExtensionCollection<StructuredPostalAddress>();
        public ExtensionCollection<Organization> Organizations { get; set; } = new ExtensionCollection<Organization>();
        public ExtensionCollection<GroupMembership> GroupMembership { get; set; } = new ExtensionCollection<GroupMembership>();
        public ContactEntry ContactEntry { get; set; } = new ContactEntry();
        [JsonProperty] internal byte[] Photo;

        [JsonIgnore]
        public StructuredPostalAddress PrimaryPostalAddress
        {
            get { foreach (var a in PostalAddresses) if (a.Primary) return a; return null; }
        }

        [JsonIgnore]
        public EMail PrimaryEmail
        {
            get { foreach (var e in Emails) if (e.Primary) return e; return null; }
        }
    }

    public class Group
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }

    public class Feed<T>
    {
        internal Feed(List<T> entries, string account)
        {
            Entries = entries;
            AtomFeed = new AtomFeed();
            AtomFeed.Authors.Add(new AtomPerson { Email = account });
        }

        public IEnumerable<T> Entries { get; private set; }

        /// <summary>The feed's header; its author is the account the feed belongs to.</summary>
        public AtomFeed AtomFeed { get; private set; }
    }

    /// <summary>
    /// The contacts and groups of the account the request settings were signed in for.
    /// </summary>
    public class ContactsRequest
    {
        private class AccountData
        {
            public List<Contact> Contacts = new List<Contact>();
            public List<Group> Groups = new List<Group>();
        }

        private static readonly object _sync = new object();
        private static string _dataFolder;
        private readonly string _account;

        public ContactsRequest(RequestSettings settings)
        {
            // In this stub a missing or malformed access token already throws a 401 here, whereas
            // the library's ContactsRequest only fails once a call reaches the service.
            _account = OAuthUtil.AccountOf(settings.OAuth2Parameters);
        }

        public static string DataFolder
        {
            get
            {
                return _dataFolder
                    ?? Environment.GetEnvironmentVariable("QUICKSYNC_GOOGLE_FOLDER")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GoogleContacts");
            }
            set { _dataFolder = value; }
        }

        public Feed<Contact> GetContacts()
        {
            return new Feed<Contact>(Load().Contacts, _account);
        }

        public Feed<Group> GetGroups()
        {
            return new Feed<Group>(Load().Groups, _account);
        }

        /// <summary>
        /// The feed URI is ignored in this stub and the contact is stored for the signed-in
        /// account, while the library posts the entry to the feed the URI names.
        /// </summary>
        public Contact Insert(string feedUri, Contact contact)
        {
            return Change(data => {
                Contact stored = Copy(contact);
                stored.Id = "http://www.google.com/m8/feeds/contacts/" + _account + "/base/" + Guid.NewGuid().ToString("N");
                stored.Updated = DateTime.UtcNow;
                stored.Photo = null;
                data.Contacts.Add(stored);
                return Copy(stored);
            });
        }

        /// <summary>
        /// The feed URI is ignored here too, unlike the library, which posts the group to that
        /// feed.
        /// </summary>
        public Group Insert(string feedUri, Group group)
        {
            return Change(data => {
                Group stored = new Group { Id = "http://www.google.com/m8/feeds/groups/" + _account + "/base/" + Guid.NewGuid().ToString("N"), Title = group.Title };
                data.Groups.Add(stored);
                return new Group { Id = stored.Id, Title = stored.Title };
            });
        }

        public Contact Update(Contact contact)
        {
            return Change(data => {
                int i = data.Contacts.FindIndex(c => c.Id == contact.Id);
                if (i < 0)
                    throw new GDataRequestException("Not found", 404);
                Contact stored = Copy(contact);
                stored.Photo = data.Contacts[i].Photo;
                stored.Updated = DateTime.UtcNow;
                data.Contacts[i] = stored;
                return Copy(stored);
            });
        }

        /// <summary>
        /// The contact's photo; null if it has none.
        /// </summary>
        public Stream GetPhoto(Contact contact)
        {
            Contact stored = Load().Contacts.Find(c => c.Id == contact.Id);
            return stored == null || stored.Photo == null ? null : new MemoryStream(stored.Photo);
        }

        public void SetPhoto(Contact contact, Stream photo)
        {
            Change(data => {
                Contact stored = data.Contacts.Find(c => c.Id == contact.Id);
                MemoryStream ms = new MemoryStream();
                photo.CopyTo(ms);
                stored.Photo = ms.Length > 0 ? ms.ToArray() : null;
                return stored;
            });
        }

        private string FileOf()
        {
            return Path.Combine(DataFolder, _account, "contacts.json");
        }

        private AccountData Load()
        {
            lock (_sync) {
                string file = FileOf();
                if (File.Exists(file))
                    return JsonConvert.DeserializeObject<AccountData>(File.ReadAllText(file));
                AccountData data = new AccountData();
                foreach (string[] g in new[] { new[] { "6", "System Group: My Contacts" }, new[] { "d", "System Group: Friends" },
                                               new[] { "e", "System Group: Family" }, new[] { "f", "System Group: Coworkers" } })
                    data.Groups.Add(new Group { Id = "http://www.google.com/m8/feeds/groups/" + _account + "/base/" + g[0], Title = g[1] });
                return data;
            }
        }

        private T Change<T>(Func<AccountData, T> change)
        {
            lock (_sync) {
                AccountData data = Load();
                T result = change(data);
                Directory.CreateDirectory(Path.GetDirectoryName(FileOf()));
                File.WriteAllText(FileOf(), JsonConvert.SerializeObject(data, Formatting.Indented));
                return result;
            }
        }

        private static Contact Copy(Contact contact)
        {
            return JsonConvert.DeserializeObject<Contact>(JsonConvert.SerializeObject(contact));
        }
    }
}
