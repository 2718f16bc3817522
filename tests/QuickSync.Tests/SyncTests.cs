using System;
using System.IO;
using System.Linq;
using System.Threading;
using InternalDB;
using InternalDB.Interfaces;
using Melvinor.Contacts;
using Melvinor.Devices;
using OBLENIA.Synchronization;
using Oblenia.Middleware.Contacts;
using Xunit;
using static Melvinor.Data.Format.Versit;

namespace QuickSync.Tests
{
    /// <summary>
    /// The contact sync between the handset stand-in (HandsetContactManager) and the Outlook stand-in source
    /// (OutlookContactManager over the contacts-server protocol), run by the Synchronizer as FormContactSynch runs it.
    /// </summary>
    [Collection("Outlook sources")]
    public class SyncTests
    {
        private const string OutlookSource = "melvinor.gds.contactsource.outlook";
        private const string SyncFolder = "SYNC";

        private static readonly ConversionNumbers.AreaCodesConf Munich = new ConversionNumbers.AreaCodesConf {
            InternationalAccessCode = "00", CountryCode = "49", LocalAccessCode = "0", AreaCode = "89", RemoveCountryCode = true
        };

        private static UserHelpContext Sync(Synchronizer sync, ConflictResolveType resolving, Handset h, string dataRoot)
        {
            var pc = new OutlookContactManager(OutlookSource);
            Assert.True(pc.SetCurrentFolderID(SyncFolder));
            var hs = new HandsetContactManager(h, dataRoot, null);
            var done = new ManualResetEvent(false);
            FinishResult result = FinishResult.Unknown;
            UserHelpContext context = UserHelpContext.None;
            sync.SynchronizeContacts(new SynchronizationParameters(true, true, resolving, Munich), pc, hs,
                new ProgressNotificationDelegated(p => { }, (m, t, c) => { }, (r, c) => { result = r; context = c; done.Set(); }));
            Assert.True(done.WaitOne(60000));
            Assert.Equal(FinishResult.Success, result);
            return context;
        }

        /// <summary>The source serves one client at a time: each call has its own.</summary>
        private static string Pc(string command)
        {
            using (var client = new RemoteStringClient(OutlookSource)) {
                client.Invoke("set-folder n=" + SyncFolder);
                return client.Invoke(command);
            }
        }

        private static vCard[] PcCards()
        {
            using (var client = new RemoteStringClient(OutlookSource)) {
                client.Invoke("set-folder n=" + SyncFolder);
                client.Invoke("reset-cursor");
                int count = int.Parse(client.Invoke("get-count"));
                return Enumerable.Range(0, count).Select(i => Utils2.vCardFromString(client.Invoke("get-next-contact"))).ToArray();
            }
        }

        private static vCard PcCard(string surname)
        {
            return PcCards().Single(c => c.Surname == surname);
        }

        [Fact]
        public void ContactsTravelBothWaysEditsFollowAndConflictsAreAskedOrResolvedAsSet()
        {
            DeviceTests.LoadProducts();
            string dataRoot = Path.Combine(Path.GetTempPath(), "qs-sync-" + Guid.NewGuid().ToString("N"));
            using (var stand = new HandsetStandIn())
            using (var h = new Handset(stand.Url))
            {
                string pcMuid = Utils2.vCardFromString(Pc(
                    "add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Pcside;Paula\r\nTEL;CELL;N=1:+49 172 1000\r\nEND:VCARD\r\n")).MUID;
                var caps = h.PhoneBook.GetCaps();
                string hsLuid = h.PhoneBook.PutContact(new vCard { Surname = "Hsside", FirstName = "Hanna", PhoneNumberHome = "089 2000" }.ToString(caps.CharsetAsEncoding));
                var sync = new Synchronizer(dataRoot, null);

                Assert.Equal(UserHelpContext.None, Sync(sync, ConflictResolveType.LetMeResolveConflict, h, dataRoot));
                vCardCollection onHs = h.PhoneBook.GetAllContactsWithProgress(null);
                Assert.Contains("1721000", onHs.Single(c => c.Surname == "Pcside").PhoneNumberCell.Replace(" ", ""));
                Assert.Equal("Hanna", PcCard("Hsside").FirstName);
                Assert.Equal(onHs.Count, PcCards().Length);
                var pairs = sync.InteralDataBase.GetContacts(new ContactsManagerID(ContactsManagerType.Outlook2007, SyncFolder),
                    new ContactsManagerID(ContactsManagerType.Handset, h.Caps.Serial.ToString()));
                Assert.Contains(pairs, p => p.PCID == pcMuid && p.HandsetID != null);
                Assert.Contains(pairs, p => p.HandsetID == hsLuid && p.PCID != null);

                // an edit on the PC reaches the handset, nothing is added twice
                vCard paula = PcCard("Pcside");
                paula.PhoneNumberCell1 = "+49 172 1001";
                Pc("mod-contact\r\n" + paula);
                Sync(sync, ConflictResolveType.LetMeResolveConflict, h, dataRoot);
                onHs = h.PhoneBook.GetAllContactsWithProgress(null);
                Assert.Contains("1721001", onHs.Single(c => c.Surname == "Pcside").PhoneNumberCell.Replace(" ", ""));
                Assert.Equal(onHs.Count, PcCards().Length);

                // both sides edited: asked under manual resolving, the PC wins when the setting says so
                vCard hanna = onHs.FindByLuid(hsLuid);
                hanna.PhoneNumberHome = "089 2001";
                h.PhoneBook.ModContact(hsLuid, hanna.ToString(caps.CharsetAsEncoding));
                hanna = PcCard("Hsside");
                hanna.PhoneNumberHome = "089 2002";
                Pc("mod-contact\r\n" + hanna);
                Assert.Equal(UserHelpContext.ConflictResolution, Sync(sync, ConflictResolveType.LetMeResolveConflict, h, dataRoot));
                ContactWithMetaData conflict = sync.GetContactsForConflictResolving().Single();
                Assert.Equal(hsLuid, conflict.HandsetID);
                Assert.Contains("PhoneNumberHome", conflict.ConflictingFields);
                Assert.Contains("2001", h.PhoneBook.GetAllContactsWithProgress(null).FindByLuid(hsLuid).PhoneNumberHome);

                Assert.Equal(UserHelpContext.None, Sync(sync, ConflictResolveType.UsePC, h, dataRoot));
                Assert.Contains("2002", h.PhoneBook.GetAllContactsWithProgress(null).FindByLuid(hsLuid).PhoneNumberHome);
                Assert.Contains("2002", PcCard("Hsside").PhoneNumberHome);
            }
            Directory.Delete(dataRoot, true);
        }
    }
}
