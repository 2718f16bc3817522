/*
 * Tests the contact source hosts over their named pipes with RemoteStringClient, one text command
 * per call and a text or vCard reply. A shared fixture writes a small Outlook store, points the
 * Windows Contacts store into the same temp folder and starts the Outlook host once for the whole
 * collection. The Google source gets a data folder of its own.
 */
using System;
using System.IO;
using Melvinor.Contacts;
using Oblenia.Middleware;
using Xunit;
using static Melvinor.Data.Format.Versit;

namespace QuickSync.Tests
{
    /// <summary>
    /// The Outlook-family sources, run once for the tests of the collection on stand-in stores in a temp folder.
    /// A source serves one client at a time, so the tests that use sources run one after the other.
    /// </summary>
    public class OutlookSources : IDisposable
    {
        /// <summary>
        /// One GUID-named folder per fixture, shared by every class of the collection and removed
        /// in Dispose.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "qs-sources-" + Guid.NewGuid().ToString("N"));

        public OutlookSources()
        {
            Microsoft.Office.Interop.Outlook.Application.DataFolder = Path.Combine(Folder, "outlook");
            // sub folders of Contacts for the sync test and for the telephony window's caller lookup
            Directory.CreateDirectory(Path.Combine(Folder, "outlook"));
            // The root Contacts folder holds two sub folders: SYNC, empty, for the sync tests, and
            // CTI, with one contact whose business number serves the caller lookup.
            File.WriteAllText(Path.Combine(Folder, "outlook", "outlook.json"),
                "{\"EntryID\":\"CONTACTS\",\"Name\":\"Contacts\",\"Folders\":[{\"EntryID\":\"SYNC\",\"Name\":\"Sync\"},{\"EntryID\":\"CTI\",\"Name\":\"Callers\"," +
                "\"Contacts\":[{\"EntryID\":\"anna\",\"FirstName\":\"Anna\",\"LastName\":\"Berger\",\"FullName\":\"Anna Berger\",\"BusinessTelephoneNumber\":\"+49 89 1234567\"}]}]}");
            WindowsContacts.ContactStore.Folder = Path.Combine(Folder, "contacts");
            Oblenia.Outlook.Program.RunApplicationAsync(null);
            // The host starts asynchronously; the fixture waits for its control pipe and fails
            // before any test runs if it never appears.
            Assert.True(Melvinor.Threading.ThreadUtils.BusyWait(
                () => FuzzTec.NamedPipes20.NamedPipeClient.NamedPipeExists("melvinor.gds.outlookcontrol"), 15000, 100));
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// xUnit shares one fixture instance among all classes marked with this collection and runs
    /// their tests one after another, as one-client-at-a-time sources need.
    /// </summary>
    [CollectionDefinition("Outlook sources")]
    public class OutlookSourcesCollection : ICollectionFixture<OutlookSources>
    {
    }

    [Collection("Outlook sources")]
    public class ContactSourcesTests
    {
        private readonly OutlookSources _sources;

        public ContactSourcesTests(OutlookSources sources)
        {
            _sources = sources;
        }

        private static vCard Card(string text)
        {
            return Utils2.vCardFromString(text);
        }

        [Fact]
        public void OutlookSourceReadsAddsAndModifiesContactsOverItsProtocol()
        {
            Assert.Contains(ContactsSourceInfoCollection.Enumerate(true, false), s => s.Path == "melvinor.gds.contactsource.outlook");

            using (var client = new RemoteStringClient("melvinor.gds.contactsource.outlook")) {
                Assert.Equal("id-Outlook", client.Invoke("get-id"));
                Assert.StartsWith("12.", client.Invoke("get-source-version"));
                // get-folders answers one folder per CRLF line; the first is chosen, and the test
                // expects it to hold no contact yet.
                string folder = client.Invoke("get-folders").Split(new[] { "\r\n" }, StringSplitOptions.None)[0];
                Assert.Equal("OK", client.Invoke("set-folder n=" + folder));
                Assert.Equal("0", client.Invoke("get-count"));

                // add-contact carries the card after a CRLF and answers with the stored card,
                // which now has the MUID later commands address it by.
                var added = Card(client.Invoke("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Roe;Jane\r\nTEL;CELL;N=1:+49 172 555\r\nEND:VCARD\r\n"));
                Assert.Equal("Jane", added.FirstName);
                Assert.False(string.IsNullOrEmpty(added.MUID));

                // The cursor runs over the chosen folder: after a reset, get-next-contact gives
                // one card per call and an empty reply at the end.
                Assert.Equal("OK", client.Invoke("reset-cursor"));
                Assert.Equal("1", client.Invoke("get-count"));
                var read = Card(client.Invoke("get-next-contact"));
                Assert.Equal(added.MUID, read.MUID);
                Assert.Equal("+49 172 555", read.PhoneNumberCell1);
                Assert.Equal("", client.Invoke("get-next-contact"));

                read.PhoneNumberCell1 = "+49 172 666";
                // mod-contact finds the contact by the MUID in the card; find-by-phone matches the
                // stored +49 172 666 when asked for the national form 0172666.
                Assert.Equal("+49 172 666", Card(client.Invoke("mod-contact\r\n" + read)).PhoneNumberCell1);
                Assert.Equal("Roe", Card(client.Invoke("find-by-phone phone=0172666")).Surname);

                // An unknown MUID and an unknown command both answer with a reply starting with
                // ERROR.
                Assert.StartsWith("ERROR", client.Invoke("mod-contact\r\nBEGIN:VCARD\r\nX-MUID:nobody\r\nEND:VCARD\r\n"));
                Assert.StartsWith("ERROR", client.Invoke("no-such-command"));
            }
            Assert.Contains("+49 172 666", File.ReadAllText(Path.Combine(_sources.Folder, "outlook", "outlook.json")));
        }

        [Fact]
        public void WindowsAddressBookSourceKeepsContactsAsCardFiles()
        {
            // the host serves Windows Contacts from Windows Vista on, else the Windows Address Book
            string path = "melvinor.gds.contactsource." + (Environment.OSVersion.Version.Major >= 6 ? "windowscontacts" : "outlookexpress");

            using (var client = new RemoteStringClient(path)) {
                Assert.Equal("id-WAB", client.Invoke("get-id"));
                var added = Card(client.Invoke("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Doe;John\r\nTEL;HOME;FAX:089 9999\r\nTEL;HOME:089 1234\r\nTEL;HOME:089 5678\r\nEND:VCARD\r\n"));
                // Each contact is kept as a card file named by its MUID in the contacts folder the
                // fixture set.
                Assert.True(File.Exists(Path.Combine(_sources.Folder, "contacts", added.MUID + ".vcf")));
                Assert.Equal("OK", client.Invoke("reset-cursor"));
                var read = Card(client.Invoke("get-next-contact"));
                Assert.Equal("Doe", read.Surname);
                Assert.Equal(added.MUID, read.MUID);
                // Input order is fax, then two home numbers; the home numbers fill the home slots
                // in order, and HOME;FAX goes to the fax slot.
                Assert.Equal(new[] { "089 1234", "089 5678", "089 9999" }, new[] { read.PhoneNumberHome1, read.PhoneNumberHome2, read.PhoneNumberFax }); // the fax is no home number
            }
        }
        [Fact]
        public void KillProviderClosesTheSourcesUntilTheNextLaunch()
        {
            // Stops the host the fixture started and waits for its run to end; the relaunch at the
            // end brings it back for the other tests of the collection.
            Oblenia.Middleware.Contacts.OutlookContactManager.KillProvider();
            Oblenia.Outlook.Program.WaitForFinish();
            using (var client = new RemoteStringClient("melvinor.gds.contactsource.outlook"))
                Assert.StartsWith("ERROR", client.Invoke("get-status"));

            // a pipe that a killed run left behind is no source, so the program's start launches the host again
            string left = Path.Combine(Path.GetTempPath(), "CoreFxPipe_melvinor.gds.contactsource.killed");
            // An empty file where .NET on Unix keeps a named pipe's socket looks like a leftover
            // pipe, and Enumerate must skip it.
            File.WriteAllText(left, "");
            Assert.False(ContactsSourceInfoCollection.Enumerate(false, false).ContainsPath("melvinor.gds.contactsource.killed"));
            File.Delete(left);

            Oblenia.Middleware.Contacts.OutlookContactManager.LaunchProvider(true);
            using (var client = new RemoteStringClient("melvinor.gds.contactsource.outlook"))
                Assert.Equal("OK", client.Invoke("get-status"));
        }
    }

    [Collection("Outlook sources")]
    public class GoogleSourceTests
    {
        [Fact]
        public void ContactAddedThroughTheGoogleServerIsFoundByPhone()
        {
            string folder = Path.Combine(Path.GetTempPath(), "qs-google-" + Guid.NewGuid().ToString("N"));
            // Both paths are set before the bootstrapper runs, so the Google source keeps its data
            // and settings in this temp folder, removed in finally.
            Google.Contacts.ContactsRequest.DataFolder = folder;
            Oblenia.GoogleContacts.Services.SettingsProvider.FilePath = Path.Combine(folder, "settings.json");
            var bootstrapper = new ZALRIRO.UI.DependencyInjectionBootstrapper();
            bootstrapper.Run();
            try {
                Oblenia.Middleware.Contacts.GoogleContactManager.LaunchProvider();
                // An account is authorized after the provider is launched and before the first
                // command.
                Oblenia.GoogleContacts.Authorization.AuthenticatedRequestHandler.Authorize("jane@example.com");

                using (var client = new RemoteStringClient("melvinor.gds.contactsource.googlecontacts")) {
                    Assert.Equal("id-GoogleContacts", client.Invoke("get-id"));
                    Assert.StartsWith("OK\r\n{", client.Invoke("get-provider-info"));
                    string[] folders = client.Invoke("get-folders").Split(new[] { "\r\n" }, StringSplitOptions.None);
                    // The test expects the second folder to be the Melvinor group and My Contacts
                    // among the list; contacts go to the first folder.
                    Assert.Equal("Melvinor", folders[1]);
                    Assert.Contains("My Contacts", folders);
                    Assert.Equal("OK", client.Invoke("set-folder n=" + folders[0]));

                    var photo = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 };
                    var added = Utils2.vCardFromString(client.Invoke("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Roe;Jane\r\nTEL;CELL;N=1:+49 172 5551234\r\nPHOTO;ENCODING=BASE64;TYPE=JPEG:" + Convert.ToBase64String(photo) + "\r\nEND:VCARD\r\n"));
                    Assert.Equal("+49 172 5551234", added.PhoneNumberCell1);
                    Assert.Equal("1", client.Invoke("get-count"));

                    // Asked by the national form 01725551234, the source finds the contact stored
                    // as +49 172 5551234; a number that matches nothing answers ERROR.
                    var found = Utils2.vCardFromString(client.Invoke("find-by-phone phone=01725551234"));
                    Assert.Equal("Jane", found.FirstName);
                    Assert.Equal("Roe", found.Surname);
                    Assert.StartsWith("ERROR", client.Invoke("find-by-phone phone=0899999"));

                    // a card from the handset carries no photo: the one stored stays
                    var modified = Utils2.vCardFromString(client.Invoke("mod-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nX-MUID:" + added.MUID + "\r\nN:Roe;Janet\r\nTEL;CELL;N=1:+49 172 5551234\r\nEND:VCARD\r\n"));
                    Assert.Equal("Janet", modified.FirstName);
                    Assert.Equal(photo, modified.Picture);
                }
            } finally {
                bootstrapper.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
