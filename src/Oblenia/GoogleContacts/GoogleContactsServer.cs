/*
 * Exposes a Google contacts store through the ContactsServer command interface, where each command
 * takes a NameValueCollection and returns a string: a vCard, a folder list, "OK" or a formatted
 * error. Several commands run inside AuthenticatedRequestHandler.Use, which hands over request
 * settings that are passed to the shared contacts service before it loads, adds, updates or reads
 * photos. Settings live in a cached copy that is replaced whenever the provider raises
 * SettingsSaved, and is written back when the refresh token or the Melvinor folder id changes.
 * Contacts are read with a cursor: GetContactsCount loads the entities, GetNextContact steps
 * through them until it returns an empty string, and ResetCursor rewinds.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading;
using Melvinor.Contacts;
using static Melvinor.Data.Format.Versit;
using Melvinor.DependencyInjection;
using Melvinor.Runtime;
using Melvinor.Threading;
using Google.Contacts;
using Google.GData.Extensions;
using Oblenia.GoogleContacts.Authorization;
using Oblenia.GoogleContacts.Helpers;
using Oblenia.GoogleContacts.Services;
using Oblenia.GoogleContacts.Utils.Extensions;
using Melvinor.Diagnostics;

namespace Oblenia.GoogleContacts
{
    public class GoogleContactsServer : ContactsServer
    {
        private static readonly Logger _log = new Logger("GoogleContactsServer");

        private readonly IGoogleContactsService _googleContactsService;
        private readonly ISettingsProvider _settingsProvider;

        /// <summary>
        /// In-memory settings shared by the token delegates and GetFolders; both change fields on
        /// this object and then save the whole object.
        /// </summary>
        private Settings _cachedSettings;

        /// <summary>
        /// Minus one means "before the first contact"; GetNextContact increments before reading, so
        /// its first call reads index 0.
        /// </summary>
        private int _currentPosition = -1;

        /// <summary>
        /// Set only after a new Melvinor group is created, so that the next GetFolders pauses once
        /// before it reloads the groups.
        /// </summary>
        private bool _isMelvinorGroupCreated;

        public GoogleContactsServer() : base("melvinor.gds.contactsource.googlecontacts")
        {
            _googleContactsService = IoC.Current.Resolve<IGoogleContactsService>();
            _settingsProvider = IoC.Current.Resolve<ISettingsProvider>();

            // Loaded before the handler is initialized, so GetRefreshToken already has a value to
            // return on the first request.
            _cachedSettings = _settingsProvider.Load();

            _settingsProvider.SettingsSaved += SettingsProviderSettingsSaved;

            // The handler gets delegates that read and store the refresh token through the cached
            // settings, so a new token is persisted via the provider.
            AuthenticatedRequestHandler.Initialize(GetRefreshToken, SetRefreshToken,
                IoC.Current.Resolve<IGoogleProviderStatusChecker>());
        }

        private void SettingsProviderSettingsSaved(object sender, SettingsChangedEventArgs e)
        {
            _cachedSettings = e.Settings;
        }

        /// <summary>
        /// Saves the entire cached settings object, so any other changed fields are written along
        /// with the token.
        /// </summary>
        private void SetRefreshToken(string refreshToken)
        {
            _cachedSettings.RefreshToken = refreshToken;
            _settingsProvider.Save(_cachedSettings);
        }

        private string GetRefreshToken()
        {
            return _cachedSettings.RefreshToken;
        }

        public override string GetId(NameValueCollection args)
        {
            return "id-GoogleContacts";
        }

        public override string GetName(NameValueCollection args)
        {
            return "Google";
        }

        public override string GetPrio(NameValueCollection args)
        {
            return "9";
        }

        public override string GetStatus(NameValueCollection args)
        {
            return "OK";
        }

        public override string GetSourceVersion(NameValueCollection args)
        {
            return "1.0.0.0";
        }

        /// <summary>
        /// GetNextContact does not reload by itself; it reads the entities loaded here, so this
        /// call fixes the set the cursor walks over.
        /// </summary>
        public override string GetContactsCount(NameValueCollection args)
        {
            AuthenticatedRequestHandler.Use(requestSettings =>
            {
                _googleContactsService.SetRequestSettings(requestSettings);
                _googleContactsService.LoadAll();
            });

            return _googleContactsService.EntitiesCount.ToString();
        }

        public override string GetNextContact(NameValueCollection args)
        {
            return AuthenticatedRequestHandler.Use(requestSettings =>
            {
                _googleContactsService.SetRequestSettings(requestSettings);
                // Example with a count of 3: calls at positions 0, 1 and 2 return vCards, and the
                // fourth call (position 3) returns empty, as does every later call until
                // ResetCursor.
                _currentPosition++;

                if (_googleContactsService.EntitiesCount <= _currentPosition)
                {
                    return string.Empty;
                }

                // Skip walks the sequence from its start on every call rather than keeping an
                // enumerator.
                var contact = _googleContactsService.Entities.Skip(_currentPosition).FirstOrDefault();
                var photo = _googleContactsService.GetPhoto(contact);
                string output = ContactHelper.TovCard(contact, photo);
                return output;
            });
        }

        public override string ResetCursor(NameValueCollection args)
        {
            _currentPosition = -1;
            return "OK";
        }

        public override string AddContact(NameValueCollection args)
        {
            return AuthenticatedRequestHandler.Use(requestSettings =>
            {
                _googleContactsService.SetRequestSettings(requestSettings);
                var parser = new vParser();
                // The payload argument holds vCard text; it is parsed into a tree and wrapped as a
                // vCard before conversion to a Google contact.
                var root = parser.ParseStreamReader(new StringReader(args["payload"]), null);
                var card = new vCard(root);

                Google.Contacts.Contact addedContact = ContactHelper.ToContact(card);
               _googleContactsService.Add(addedContact, card.Picture);

               // Only the id is kept and the object is cleared, so the value returned later is the
               // copy found by reloading, not the local one passed to Add.
               string contactId = addedContact.Id;
               addedContact = null;

               var waitStartTime = DateTime.Now;
               // Loops while less than 30 seconds have passed since the start, sleeping 100 ms and
               // reloading all entities on each pass until the id appears.
               while(waitStartTime > DateTime.Now.AddSeconds(-30))
               {
                   Thread.Sleep(100);
                   _googleContactsService.LoadAll();
                   addedContact = _googleContactsService.Entities.FirstOrDefault(c => c.Id == contactId);
                   if (addedContact == null)
                   {
                        _log.WriteInfo("Added contact not refreshed. Waiting...");                      
                   }
                   if (addedContact != null)
                   {
                       break;
                   }
               }

               var time = DateTime.Now - waitStartTime;
                _log.WriteInfo("Waited: {0} ms", time.TotalMilliseconds);

                return ContactHelper.TovCard(addedContact, _googleContactsService.GetPhoto(addedContact));
            }, true);
        }

        public override string ModContact(NameValueCollection args)
        {
            return AuthenticatedRequestHandler.Use(requestSettings =>
            {
                _googleContactsService.SetRequestSettings(requestSettings);
                var parser = new vParser();
                var root = parser.ParseStreamReader(new StringReader(args["payload"]), null);
                var card = new vCard(root);
                var contact = ContactHelper.ToContact(card);
                // The id is captured before Update because the contact variable is reassigned
                // inside the polling predicate.
                string contactId = contact.Id;

                var updatedContact = _googleContactsService.Update(contact, card.Picture);
                if (updatedContact == null)
                    return CommandDispatcher.FormatError("Contact not found");
                // The timestamp from the copy returned by Update sets the bar: polling continues
                // until a reloaded copy with the same id is at least this recent.
                var updatedAt = updatedContact.Updated;
                // The predicate reloads all entities on each call and leaves the last match in the
                // contact variable for use after the wait.
                ThreadUtils.BusyWait(
                    () =>
                    {
                        _googleContactsService.LoadAll();
                        contact = _googleContactsService.Entities.FirstOrDefault(c => c.Id == contactId);

                        return contact != null && contact.Updated >= updatedAt;
                    }, 30000, 100);

                // Only null is checked, so a contact that was found but is still older than
                // updatedAt when the wait ends is returned as well.
                if (contact != null)
                {
                    string result = ContactHelper.TovCard(contact, _googleContactsService.GetPhoto(contact));
                    _log.WriteInfo("Contact after modification: " + result);
                    return result;
                }

                _log.WriteError("Contact after modification is null");
                return CommandDispatcher.FormatError("Contact is null");
            }, true);
        }

        public override string DelContact(NameValueCollection args)
        {
            return CommandDispatcher.FormatError("Not implemented.");
        }

        public override string GetFolders(NameValueCollection args)
        {
            // Only the first call after a group creation waits 5 seconds, because the flag is
            // cleared right after the sleep.
            if (_isMelvinorGroupCreated)
            {
                Thread.Sleep(5000);
                _isMelvinorGroupCreated = false;
            }
            return AuthenticatedRequestHandler.Use(requestSettings =>
            {
                _googleContactsService.SetRequestSettings(requestSettings);
                _googleContactsService.LoadAllGroups();

                var sb = new StringBuilder();

                if (_googleContactsService.Groups == null)
                {
                    return string.Empty;
                }

                bool foundMelvinor = false;
                // The group is looked up in this order: the stored id, then the title "Melvinor",
                // then a new group is created. Each path saves the id to settings, even when it is
                // unchanged.
                if (_googleContactsService.Groups.Any(group => group.Id == _cachedSettings.MelvinorFolderID))
                {
                    _log.WriteInfo("Melvinor folder ID found.");
                    var melvinorGroup =
                    _googleContactsService.Groups.SingleOrDefault(group => group.Id == _cachedSettings.MelvinorFolderID);
                    _cachedSettings.MelvinorFolderID = melvinorGroup.Id;
                    _settingsProvider.Save(_cachedSettings);    
                    foundMelvinor = true;
                }
                else if(_googleContactsService.Groups.Any(group => group.Title.Equals("Melvinor")))
                {
                    _log.WriteInfo("Melvinor folder name found.");
                    var melvinorGroup =_googleContactsService.Groups.FirstOrDefault(group => group.Title.Equals("Melvinor"));
                    _cachedSettings.MelvinorFolderID = melvinorGroup.Id;
                    _settingsProvider.Save(_cachedSettings);  
                    foundMelvinor = true;
                }

                if (!foundMelvinor)
                {
                    _log.WriteInfo("Melvinor folder not found. Creating Melvinor folder");
                    // The new id is stored and the flag is set, so the next GetFolders call pauses
                    // before it lists the groups again.
                    var createdGroup = _googleContactsService.AddGroup("Melvinor");
                    _cachedSettings.MelvinorFolderID = createdGroup.Id;
                    _settingsProvider.Save(_cachedSettings);  
                    _isMelvinorGroupCreated = true;
                }

                var melvinorFolderId = _cachedSettings.MelvinorFolderID;
                var melvinorFolder =
                    _googleContactsService.Groups.FirstOrDefault(group => group.Id == melvinorFolderId);

                // Each folder takes two CRLF-terminated lines, id then translated name, and the
                // Melvinor folder is always listed first.
                sb.AppendFormat("{0}\r\n{1}\r\n", melvinorFolder.Id, GroupsTranslatorHelper.Translate(melvinorFolder));

                // The remaining groups follow in the service's order, skipping the Melvinor id so
                // that it appears only once.
                foreach (var group in _googleContactsService.Groups)
                {
                    if (group.Id == melvinorFolder.Id)
                    {
                        continue;
                    }

                    sb.AppendFormat("{0}\r\n{1}\r\n", group.Id, GroupsTranslatorHelper.Translate(group));
                }

                string result = sb.ToString();
                // Removes the final CRLF; for example "a\r\nA\r\n" becomes "a\r\nA".
                return result.Substring(0, result.Length - 2);
            });
        }

        public override string SetFolder(NameValueCollection args)
        {
            // Reads the first value by index rather than by name, and does not go through the
            // authenticated request handler.
            bool result = _googleContactsService.SetGroup(args[0]);
            
            if (!result)
            {
                return CommandDispatcher.FormatError("folder not set");
            }

            return "OK";
        }

        public override string FindByPhone(NameValueCollection args)
        {
            // Strips leading zeros and plus signs before matching; for example "+00491234567"
            // becomes "491234567".
            string phoneOrig = (args["phone"] ?? string.Empty).TrimStart('0', '+');
            if (string.IsNullOrEmpty(phoneOrig))
            {
                return CommandDispatcher.FormatError("'phone' arg is missing");
            }

            // Searches by at most the last four digits; "491234567" gives "4567", while a
            // two-digit input such as "12" is used whole because Math.Max keeps the start at 0.
            string phoneCropped = phoneOrig.Substring(Math.Max(phoneOrig.Length - 4, 0));
            var contactsFound = _googleContactsService.FindByPhone(phoneCropped);

            if (contactsFound.Count == 0)
            {
                return CommandDispatcher.FormatError("Contact not found!");
            }

            int bestFitCountryCodeScore = -1;
            Google.Contacts.Contact bestMatch = null;
            string testPhone = string.Empty;

            foreach (Google.Contacts.Contact contact in contactsFound)
            {
                foreach (PhoneNumber phone in contact.Phonenumbers)
                {
                    string testValue = phone.Value;
                    // Only numbers that end with the cropped digits are scored; other numbers on a
                    // found contact are ignored.
                    if (!testValue.EndsWith(phoneCropped))
                    {
                        continue;
                    }

                    // The score compares the full stripped input with the stored number, and the
                    // contact owning the highest-scoring number becomes the match.
                    int evaluation = Melvinor.Contacts.Utils.EvaluateSimilarity(phoneOrig, testValue);

                    if (evaluation == bestFitCountryCodeScore)
                    {
                        if (testPhone.Length < testValue.Length)
                        {
                            bestMatch = contact;
                            bestFitCountryCodeScore = evaluation;
                        }
                    }
                    else if (evaluation > bestFitCountryCodeScore)
                    {
                        bestMatch = contact;
                        bestFitCountryCodeScore = evaluation;
                    }

                    Melvinor.Contacts.Utils.EvaluateSimilarity(phoneOrig, testValue);
                }
            }

            return FormatVCardWithPicture(bestMatch);
        }

        /// <summary>
        /// Builds a small vCard with only the given name, family name, full display name and photo,
        /// unlike the full conversion used by GetNextContact.
        /// </summary>
        private string FormatVCardWithPicture(Google.Contacts.Contact contact)
        {
            return AuthenticatedRequestHandler.Use(requestSettings =>
            {
                _googleContactsService.SetRequestSettings(requestSettings);
                var card = new vCard();
                card.FirstName = contact.Name.GivenName;
                card.Surname = contact.Name.FamilyName;
                card["DisplayName"].V = contact.Name.FullName;
                var photo = _googleContactsService.GetPhoto(contact);
                // The picture is set only when the service returns a non-empty photo, so contacts
                // without one produce a vCard with no picture.
                if (photo != null && photo.Length > 0)
                {
                    card.Picture = photo;
                }

                return card.ToString();
            });

        }

        /// <summary>
        /// Reports that access can be revoked and names the authenticator and status-checker types
        /// by assembly-qualified name, returned as an "OK" line followed by JSON.
        /// </summary>
        public override string GetProviderInfo(NameValueCollection args)
        {
            var providerInfo = new ProviderInfo();
            providerInfo.CanBeRevoked = true;
            providerInfo.AuthenticatorTypeName = typeof (GoogleAuthenticator).AssemblyQualifiedName;
            providerInfo.StatusCheckerTypeName = typeof (IGoogleProviderStatusChecker).AssemblyQualifiedName;
            return "OK\r\n" + Newtonsoft.Json.JsonConvert.SerializeObject(providerInfo);
        }
    }
}
