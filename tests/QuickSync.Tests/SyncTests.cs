/*
 * Runs end-to-end contact sync tests between a handset reached through HandsetStandIn and the PC
 * contact source named by OutlookSource, driving the Synchronizer, its internal pairing database
 * and the conflict and selection views. Each test seeds both sides and runs a sync step through
 * Run, which blocks until the progress receiver reports the finish. It then reads the handset
 * phone book and the source's SYNC folder back to check the outcome. Raw source access goes
 * through short-lived RemoteStringClient connections that select the folder first. Each test that
 * builds a Synchronizer keeps its state under a fresh temporary data root, deleted once its
 * assertions pass.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InternalDB;
using InternalDB.Interfaces;
using Melvinor.Contacts;
using Melvinor.Devices;
using OBLENIA.Synchronization;
using Oblenia.Middleware.Contacts;
using Xunit;
using ZALRIRO.UI;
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
        /// <summary>
        /// Name under which the PC contact source is reached; OutlookContactManager,
        /// RemoteStringClient and PhoneBook all use it in these tests.
        /// </summary>
        private const string OutlookSource = "melvinor.gds.contactsource.outlook";
        /// <summary>
        /// The source folder every test works in; PcManager and each raw client connection select
        /// it before any other command.
        /// </summary>
        private const string SyncFolder = "SYNC";

        /// <summary>
        /// Number conversion settings handed to every sync. The first test compares only the digits
        /// after the country code, such as 1721000 from +49 172 1000 with spaces removed, so its
        /// checks hold whether or not the prefix was rewritten.
        /// </summary>
        private static readonly ConversionNumbers.AreaCodesConf Munich = new ConversionNumbers.AreaCodesConf {
            InternationalAccessCode = "00", CountryCode = "49", LocalAccessCode = "0", AreaCode = "89", RemoveCountryCode = true
        };

        private static SynchronizationParameters Parameters(ConflictResolveType resolving)
        {
            // Both boolean flags are passed as true for every sync in this class; only the
            // conflict setting varies between calls.
            return new SynchronizationParameters(true, true, resolving, Munich);
        }

        private static OutlookContactManager PcManager()
        {
            var pc = new OutlookContactManager(OutlookSource);
            // Fails at once if the SYNC folder cannot be selected, so no sync runs against another
            // folder.
            Assert.True(pc.SetCurrentFolderID(SyncFolder));
            return pc;
        }

        /// <summary>Starts a sync step with a progress receiver and waits for its successful end; gives its context.</summary>
        private static UserHelpContext Run(Action<IProgressNotification> start)
        {
            // The finish callback may arrive on another thread, so the result and context are
            // handed over through this event; the progress and message callbacks are ignored.
            var done = new ManualResetEvent(false);
            FinishResult result = FinishResult.Unknown;
            UserHelpContext context = UserHelpContext.None;
            start(new ProgressNotificationDelegated(p => { }, (m, t, c) => { }, (r, c) => { result = r; context = c; done.Set(); }));
            // Waits up to 60 seconds; a sync that never finishes fails here instead of hanging the
            // test run.
            Assert.True(done.WaitOne(60000));
            // Any finish other than Success fails the test, so callers see only the context of a
            // successful run, which tells whether user help such as conflict resolution is needed.
            Assert.Equal(FinishResult.Success, result);
            return context;
        }

        private static UserHelpContext Sync(Synchronizer sync, ConflictResolveType resolving, Handset h, string dataRoot)
        {
            // Each run builds new managers over the same handset and data root, so only the
            // Synchronizer and what it stores under dataRoot carry pairing state from one run to
            // the next.
            return Run(p => sync.SynchronizeContacts(Parameters(resolving), PcManager(), new HandsetContactManager(h, dataRoot, null), p));
        }

        /// <summary>The source serves one client at a time: each call has its own.</summary>
        internal static string Pc(string command)
        {
            // The connection is disposed after its one command, which frees the source for
            // OutlookContactManager and for the next call; the folder is set again on every
            // connection.
            using (var client = new RemoteStringClient(OutlookSource)) {
                client.Invoke("set-folder n=" + SyncFolder);
                return client.Invoke(command);
            }
        }

        private static vCard[] PcCards()
        {
            using (var client = new RemoteStringClient(OutlookSource)) {
                client.Invoke("set-folder n=" + SyncFolder);
                // Resets the read position so the loop below starts at the first contact; the
                // count read next bounds how many get-next-contact calls are made.
                client.Invoke("reset-cursor");
                int count = int.Parse(client.Invoke("get-count"));
                return Enumerable.Range(0, count).Select(i => Utils2.vCardFromString(client.Invoke("get-next-contact"))).ToArray();
            }
        }

        internal static vCard PcCard(string surname)
        {
            // Single throws if the surname is missing or appears twice, so this also checks that a
            // sync added no duplicate.
            return PcCards().Single(c => c.Surname == surname);
        }

        [Fact]
        public void ContactsTravelBothWaysEditsFollowAndConflictsAreAskedOrResolvedAsSet()
        {
            DeviceTests.LoadProducts();
            // A unique directory per run keeps pairing data from earlier runs or other tests from
            // matching these contacts.
            string dataRoot = Path.Combine(Path.GetTempPath(), "qs-sync-" + Guid.NewGuid().ToString("N"));
            using (var stand = new HandsetStandIn())
            using (var h = new Handset(stand.Url))
            {
                // The source answers add-contact with the stored card; its MUID is kept so this
                // contact's pair can be found later.
                string pcMuid = Utils2.vCardFromString(Pc(
                    "add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Pcside;Paula\r\nTEL;CELL;N=1:+49 172 1000\r\nEND:VCARD\r\n")).MUID;
                var caps = h.PhoneBook.GetCaps();
                // PutContact returns the handset's LUID for the new entry, and the card is encoded
                // in the charset the phone book reports.
                string hsLuid = h.PhoneBook.PutContact(new vCard { Surname = "Hsside", FirstName = "Hanna", PhoneNumberHome = "089 2000" }.ToString(caps.CharsetAsEncoding));
                // One Synchronizer serves every run of this test, so its internal database
                // remembers which PC and handset entries belong together.
                var sync = new Synchronizer(dataRoot, null);

                // The first run has no earlier state to conflict with, so even manual resolving
                // asks for no user help.
                Assert.Equal(UserHelpContext.None, Sync(sync, ConflictResolveType.LetMeResolveConflict, h, dataRoot));
                vCardCollection onHs = h.PhoneBook.GetAllContactsWithProgress(null);
                Assert.Contains("1721000", onHs.Single(c => c.Surname == "Pcside").PhoneNumberCell.Replace(" ", ""));
                Assert.Equal("Hanna", PcCard("Hsside").FirstName);
                // Equal counts on both sides show each contact was copied once and nothing else
                // was added.
                Assert.Equal(onHs.Count, PcCards().Length);
                // Pairs are keyed by the source folder and the handset serial; each seeded contact
                // must now have a partner ID on the other side.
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
                // The counts are still equal, so the edit updated the paired entry instead of
                // adding a second one.
                Assert.Equal(onHs.Count, PcCards().Length);

                // both sides edited: asked under manual resolving, written as chosen in the conflict view on the next run
                vCard hanna = onHs.FindByLuid(hsLuid);
                // The handset gets 2001 and the PC gets 2002 for the same paired contact, which
                // makes a conflict on PhoneNumberHome.
                hanna.PhoneNumberHome = "089 2001";
                h.PhoneBook.ModContact(hsLuid, hanna.ToString(caps.CharsetAsEncoding));
                hanna = PcCard("Hsside");
                hanna.PhoneNumberHome = "089 2002";
                Pc("mod-contact\r\n" + hanna);
                Assert.Equal(UserHelpContext.ConflictResolution, Sync(sync, ConflictResolveType.LetMeResolveConflict, h, dataRoot));
                ContactWithMetaData conflict = sync.GetContactsForConflictResolving().Single();
                Assert.Equal(hsLuid, conflict.HandsetID);
                Assert.Contains("PhoneNumberHome", conflict.ConflictingFields);
                // While the conflict is open, the handset keeps its own value, 2001.
                Assert.Contains("2001", h.PhoneBook.GetAllContactsWithProgress(null).FindByLuid(hsLuid).PhoneNumberHome);
                using (var form = new Form()) {
                    var view = new ViewContactConflictResolving { Dock = DockStyle.Fill };
                    form.Controls.Add(view);
                    view.Initialize(sync.GetContactsForConflictResolving(), ViewContact.VisibleFieldsSet.ContactMultiFields);
                    form.Show();
                    // the right arrow key takes the PC's version for the selected (first) conflict
                    Assert.NotNull(Ui.Find<ListView>(view)); Assert.NotNull(Ui.Find<Button>(view, "_btnSynchronize"));
                    // OnKeyDown is protected on Control, so reflection raises the key press as if
                    // it were typed on the list.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(Ui.Find<ListView>(view), new object[] { new KeyEventArgs(Keys.Right) });
                    Ui.Find<Button>(view, "_btnSynchronize").PerformClick();
                }
                // The choice is read from the conflict object fetched before the view opened, so
                // the view writes into the same instances the Synchronizer handed out.
                Assert.Equal(ConflictResolveType.UsePC, conflict.ConflictResolvePreference);
                // The next run applies the stored choice: the PC's 2002 overwrites the handset,
                // and no further help is asked for.
                Assert.Equal(UserHelpContext.None, Sync(sync, ConflictResolveType.LetMeResolveConflict, h, dataRoot));
                Assert.Contains("2002", h.PhoneBook.GetAllContactsWithProgress(null).FindByLuid(hsLuid).PhoneNumberHome);

                // under automatic resolving the setting decides: here the handset wins
                hanna = h.PhoneBook.GetAllContactsWithProgress(null).FindByLuid(hsLuid);
                hanna.PhoneNumberHome = "089 2003";
                h.PhoneBook.ModContact(hsLuid, hanna.ToString(caps.CharsetAsEncoding));
                hanna = PcCard("Hsside");
                hanna.PhoneNumberHome = "089 2004";
                Pc("mod-contact\r\n" + hanna);
                // With UseHS the same kind of conflict, 2003 against 2004, is settled without
                // asking, and the handset's value is written to both sides.
                Assert.Equal(UserHelpContext.None, Sync(sync, ConflictResolveType.UseHS, h, dataRoot));
                Assert.Contains("2003", PcCard("Hsside").PhoneNumberHome);
                Assert.Contains("2003", h.PhoneBook.GetAllContactsWithProgress(null).FindByLuid(hsLuid).PhoneNumberHome);
            }
            // Reached only if every assertion passed; a failing run leaves the directory behind.
            Directory.Delete(dataRoot, true);
        }

        [Fact]
        public void CallerPicturesReachTheHandsetScaledToItsClipSizeAndStoredOnceWhenShared()
        {
            DeviceTests.LoadProducts();
            string dataRoot = Path.Combine(Path.GetTempPath(), "qs-sync-" + Guid.NewGuid().ToString("N"));
            byte[] jpeg;
            // A 300 by 200 JPEG filled with one color becomes the caller picture of both contacts
            // added below.
            using (var bmp = new Bitmap(300, 200))
            using (var ms = new MemoryStream()) {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.SteelBlue);
                bmp.Save(ms, ImageFormat.Jpeg);
                jpeg = ms.ToArray();
            }
            Pc("add-contact\r\n" + new vCard { Surname = "Pica", FirstName = "Pia", PhoneNumberCell1 = "+49 172 5000", Picture = jpeg });
            Pc("add-contact\r\n" + new vCard { Surname = "Pico", FirstName = "Pio", PhoneNumberCell1 = "+49 172 5001", Picture = jpeg });
            // The product and firmware given here decide the handset's clip size that the checks
            // below expect.
            using (var stand = new HandsetStandIn("product=SL910H", "firmware=02.10"))
            using (var h = new Handset(stand.Url))
            {
                var parameters = Parameters(ConflictResolveType.LetMeResolveConflict);
                // Picture transfer is switched on only for this run's parameters.
                parameters.ClipPictureSync = true;
                Run(p => new Synchronizer(dataRoot, null).SynchronizeContacts(parameters, PcManager(), new HandsetContactManager(h, dataRoot, null), p));

                var cards = h.PhoneBook.GetAllContactsWithProgress(null).Where(c => c.Surname == "Pica" || c.Surname == "Pico").ToList();
                Assert.Equal(2, cards.Count);
                string fid = cards[0].PictureFileId;
                Assert.False(string.IsNullOrEmpty(fid));
                // Both contacts point at one file ID, and the handset's clip folder holds a single
                // file, so a shared picture is stored once.
                Assert.Equal(fid, cards[1].PictureFileId);
                string clip = Assert.Single(Directory.GetFiles(Path.Combine(stand.StateDir, "files", "Clip Pictures")));
                using (Image img = Image.FromFile(clip))
                    Assert.Equal(new Size(128, 128), img.Size);
                // The local cache path is dataRoot/cache/clip/<serial>/<fileId>.clip, and it holds
                // the same bytes as the file on the handset.
                Assert.Equal(File.ReadAllBytes(clip), File.ReadAllBytes(Path.Combine(dataRoot, "cache", "clip", h.Caps.Serial.ToString(), fid + ".clip")));
            }
            Directory.Delete(dataRoot, true);
        }

        [Fact]
        public void CallerLookupFindsTheNameOfAStoredNumberThroughTheSource()
        {
            // The number is stored in international form with spaces, while the lookup below uses
            // the national digits 08947110815 and must still find it; an unknown number yields
            // null. This test needs no handset and no data root.
            Pc("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Caller;Carla\r\nTEL;WORK;N=1:+49 89 4711 0815\r\nEND:VCARD\r\n");
            var phoneBook = new PhoneBook(OutlookSource);
            Assert.Equal("Carla", phoneBook.FindContactByPhone("08947110815", SyncFolder).FirstName);
            Assert.Null(phoneBook.FindContactByPhone("08955556666", SyncFolder));
        }

        [Fact]
        public void AdvancedSyncKeepsAnUntickedContactOffTheHandsetAndDeletesOneMarkedSo()
        {
            DeviceTests.LoadProducts();
            string dataRoot = Path.Combine(Path.GetTempPath(), "qs-sync-" + Guid.NewGuid().ToString("N"));
            using (var stand = new HandsetStandIn())
            using (var h = new Handset(stand.Url))
            using (var form = new Form())
            {
                Pc("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Unticked;Una\r\nTEL;CELL;N=1:+49 172 3000\r\nEND:VCARD\r\n");
                Pc("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Ticked;Tim\r\nTEL;CELL;N=1:+49 172 3001\r\nEND:VCARD\r\n");
                h.PhoneBook.PutContact(new vCard { Surname = "Dropped", FirstName = "Dora", PhoneNumberHome = "089 3002" }.ToString(h.PhoneBook.GetCaps().CharsetAsEncoding));
                var sync = new Synchronizer(dataRoot, null);
                var parameters = Parameters(ConflictResolveType.LetMeResolveConflict);
                var pc = PcManager();
                var hs = new HandsetContactManager(h, dataRoot, null);
                // The first step matches contacts for the selection view; the second step, run
                // after the view's choices, writes the outcome.
                Run(p => sync.SynchronizeContactsEx1o2(parameters, pc, hs, p));

                var view = new ViewContactSynchPro { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                view.Initalize(sync.GetMatchedContacts(), "Outlook", "Handset", ViewContact.VisibleFieldsSet.ContactMultiFields);
                form.Show();
                var list = Ui.Find<ListView>(view);
                Assert.NotNull(list); Assert.NotNull(list.ContextMenuStrip); Assert.NotNull(list.ContextMenuStrip.Items["_miDeleteFromHs"]); Assert.NotNull(Ui.Find<Button>(view, "_btnSynchronize"));
                // Finds a row by the text of its second column, which holds the contact name here;
                // Single fails if there is no match or more than one.
                Func<string, ListViewItem> item = name => list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text.Contains(name));
                // Unchecking the row keeps that contact off the handset but leaves it on the PC.
                // Selecting the handset-only row and using the delete menu item marks that entry
                // for deletion from the handset.
                item("Unticked").Checked = false;
                item("Dropped").Selected = true;
                list.ContextMenuStrip.Items["_miDeleteFromHs"].PerformClick();
                bool synchronize = false;
                // NtSynchronize is how the view asks for the second step; the test only records
                // the request and then runs that step itself.
                view.NtSynchronize += delegate { synchronize = true; };
                Ui.Find<Button>(view, "_btnSynchronize").PerformClick();
                Assert.True(synchronize);
                // The second step gets a new handset manager built with the first one, together
                // with the same parameters and Synchronizer.
                Run(p => sync.SynchronizeContactsEx2o2(parameters, PcManager(), new HandsetContactManager(h, dataRoot, hs), p));

                vCardCollection onHs = h.PhoneBook.GetAllContactsWithProgress(null);
                Assert.Contains(onHs, c => c.Surname == "Ticked");
                Assert.DoesNotContain(onHs, c => c.Surname == "Unticked" || c.Surname == "Dropped");
                Assert.Contains(PcCards(), c => c.Surname == "Unticked");
                // The deleted entry existed only on the handset, so after the second step it is on
                // neither side.
                Assert.DoesNotContain(PcCards(), c => c.Surname == "Dropped");
            }
            Directory.Delete(dataRoot, true);
        }
    }
}
