using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using InternalDB.Interfaces;
using Melvinor.Devices;
using Melvinor.Threading;
using Oblenia.Middleware;
using Oblenia.Wording;
using Xunit;
using ZALRIRO.Structs;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    /// <summary>
    /// The contact sync window of a handset profile (FormContactSynch, as the device window opens it) and its settings
    /// pages, against the handset stand-in and the Outlook stand-in source.
    /// </summary>
    [Collection("Outlook sources")]
    public class ContactSyncWindowTests
    {
        private const string OutlookSource = "melvinor.gds.contactsource.outlook";

        /// <summary>
        /// A profile of a handset stand-in with a serial of its own, synchronized with the Outlook stand-in's Sync folder,
        /// with valid area codes; the UI context is the program's.
        /// </summary>
        private static Device Profile(HandsetStandIn stand)
        {
            DeviceTests.LoadProducts();
            Oblenia.Wording.Settings.ForceConfiguration("en");
            ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();
            AppSettings s = AppSettings.Default;
            s.AreaCodesUseObleniaSettings = true;
            s.AreaCodesInternationalAccessCode = "00";
            s.AreaCodesCountryCode = "49";
            s.AreaCodesLocalAccessCode = "0";
            // The same area codes as the data tests: country 49, area 89, national numbers with
            // the area code kept. Conflicts are resolved manually, and the progress window closes
            // itself.
            s.AreaCodesAreaCode = "89";
            s.AreaCodesRemoveCountryCode = true;
            s.AreaCodesRemoveAreaCode = false;
            s.ConflictResolving = "LetMeResolveConflict";
            s.CloseProgressWindowOnSuccess = true;
            // the program's profiles, which a connection updates
            typeof(FormContactSynch).Assembly.GetType("ZALRIRO.Program").GetField("Devices", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new UniqueDevices());
            Device d = DeviceFinderTcp.FastGetDeviceSafe("127.0.0.1:" + stand.Port, null);
            // the profile's own address counts only with a network besides loopback
            new UserActionConfig.Connection(d.SerialNumber).AddAdditionalConnectionPoint(d.Url);
            var source = new UserActionConfig.ContactSource(d.SerialNumber);
            source.Provider = OutlookSource;
            source.Folder = "SYNC";
            return d;
        }

        private static HandsetStandIn NewHandset()
        {
            // A fresh 10-character uppercase serial per test, taken from a GUID, so pairings saved
            // for earlier handsets never apply.
            return new HandsetStandIn("serial=" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant());
        }

        private static string HsCard(HandsetStandIn stand, string surname)
        {
            return Directory.GetFiles(Path.Combine(stand.StateDir, "pb")).Select(File.ReadAllText).Single(c => c.Contains("N:" + surname + ";"));
        }

        [Fact]
        public void SynchronizeMergesBothSidesAndWritesThePcSideOfAConflictChosenInItsDialog()
        {
            using (var stand = NewHandset())
            using (var form = new FormContactSynch(Profile(stand)))
            {
                string hsCard = Path.Combine(stand.StateDir, "pb", "1.vcf");
                // One contact only on the handset and one only on the PC, so the first sync must
                // copy each to the other side.
                File.WriteAllText(hsCard, "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Winhs;Hedi\r\nTEL;HOME:089 3000\r\nEND:VCARD\r\n");
                SyncTests.Pc("add-contact\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nN:Winpc;Pia\r\nTEL;CELL;N=1:+49 172 3000\r\nEND:VCARD\r\n");
                form.Show();
                Button synchronize = Ui.Find<Button>(form, "_btnSynchronize");

                // the progress window closes itself on success; the window shows the time of the sync
                Label lastSynch = Ui.Find<Label>(form, "_lblLastSynchValue");
                Assert.Equal("-", lastSynch.Text);
                synchronize.PerformClick();
                // The label leaves - once a sync time is stored; the PC cell number reaches the
                // handset in dialable form, which contains 1723000.
                Assert.NotEqual("-", lastSynch.Text);
                Assert.Contains("1723000", HsCard(stand, "Winpc"));
                Assert.Equal("Hedi", SyncTests.PcCard("Winhs").FirstName);

                // both sides edited: the progress window's link opens the conflict dialog, the PC's version is chosen
                File.WriteAllText(hsCard, File.ReadAllText(hsCard).Replace("3000", "3001"));
                var pc = SyncTests.PcCard("Winhs");
                pc.PhoneNumberHome = "089 3002";
                SyncTests.Pc("mod-contact\r\n" + pc);
                // The wording up to its first placeholder, the fixed start of every last-sync log
                // line.
                string lastSynchLine = CommonWording.UI_TEXT_LAST_SYNCH.Split('{')[0];
                Ui.WhenShown<FormProgress>(progress =>
                {
                    var log = Ui.Find<LogListView>(progress);
                    // Waits, pumping messages, up to 60000 for a log line starting with that text.
                    Ui.PumpUntil(() => log.Items.Cast<ListViewItem>().Any(i => i.Text.StartsWith(lastSynchLine)), 60000);
                    // The dialog handler is registered before the hint click below, which is what
                    // opens the dialog.
                    Ui.WhenShown<FormContactConflictResolving>(dialog =>
                    {
                        // From PC on the context menu, then the dialog's own synchronize button,
                        // applies the PC's version.
                        Ui.Find<ListView>(dialog).ContextMenuStrip.Items["tsmiFromPC"].PerformClick();
                        Ui.Find<Button>(dialog, "_btnSynchronize").PerformClick();
                    });
                    log.HandleClickHint(UserHelpContext.UserChoiceContactsToResolve);
                });
                synchronize.PerformClick();
                // The PC's 089 3002 reaches the handset in dialable form 0893002, and the PC keeps
                // its own spelling.
                Assert.Contains("0893002", HsCard(stand, "Winhs"));
                Assert.Contains("089 3002", SyncTests.PcCard("Winhs").PhoneNumberHome);
            }
            // Cleared so later tests do not post to a context whose forms are already disposed.
            ThreadUtils.SynchronizationContext = null;
        }

        [Fact]
        public void AreaCodesPageRefusesAnInvalidConfigurationWithItsHintAndNoSyncRuns()
        {
            using (var stand = NewHandset())
            using (var form = new FormContactSynch(Profile(stand)))
            {
                // An empty country code makes the configuration invalid; the next Profile call
                // sets it again.
                AppSettings.Default.AreaCodesCountryCode = "";
                form.Show();
                bool hinted = false;
                Ui.WhenShown<FormSettings>(settings =>
                {
                    // the page shows the hint at the wrong field until its timer hides it
                    var page = Ui.Find<ViewSettAreaCodes>(settings);
                    // The hint's hide timer is private; it runs while the hint is up, so an
                    // enabled timer on a visible page shows the hint was given.
                    var hintTimer = (Timer)typeof(ViewSettAreaCodes).GetField("_timerTooltipHide", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                    hinted = page.Visible && hintTimer.Enabled;
                    settings.Close();
                });
                Ui.Find<Button>(form, "_btnSynchronize").PerformClick();

                Assert.True(hinted);
                Assert.Empty(Directory.GetFiles(Path.Combine(stand.StateDir, "pb")));
            }
            ThreadUtils.SynchronizationContext = null;
        }

        [Fact]
        public void ContactSourcePageListsTheRunningSourcesAndKeepsTheChoicePerHandset()
        {
            Oblenia.Wording.Settings.ForceConfiguration("en");
            var device = new Device { SerialNumber = "SOURCE1" };
            // Resetting the choice for this serial first keeps a previous run from preselecting a
            // source.
            new UserActionConfig.ContactSource(device.SerialNumber).ResetToDefault();
            ContactsSourceInfoCollection.Enumerate(true, false); // the list as the program's start leaves it
            using (var form = new FormSettings(device))
            {
                form.Select(typeof(ViewSettContactSource));
                form.Show();
                var page = Ui.Find<ViewSettContactSource>(form);
                Assert.True(Ui.PumpUntil(() => page.Visible));
                ComboBox sources = Ui.Find<ComboBox>(page, "_cbContactSource"), folders = Ui.Find<ComboBox>(page, "_cbSourceFolder");
                string[] names = sources.Items.Cast<object>().Select(sources.GetItemText).ToArray();
                Assert.Contains("Microsoft Outlook", names);
                Assert.Contains(Environment.OSVersion.Version.Major >= 6 ? "Windows Contacts" : "Windows Address Book", names);

                sources.SelectedIndex = Array.IndexOf(names, "Microsoft Outlook");
                // The folder is picked by its display name Sync; the value stored below is the
                // EntryID SYNC.
                folders.SelectedIndex = folders.Items.Cast<object>().Select(folders.GetItemText).ToList().IndexOf("Sync");
            }
            // Once the form is closed, the choice is stored under SOURCE1 only; SOURCE2, never
            // set, still gives the default provider.
            Assert.Equal(OutlookSource, new UserActionConfig.ContactSource("SOURCE1").Provider);
            Assert.Equal("SYNC", new UserActionConfig.ContactSource("SOURCE1").Folder);
            Assert.Equal(UserActionConfig.ContactSource.DefaultProvider, new UserActionConfig.ContactSource("SOURCE2").Provider);
        }

        [Fact]
        public void SyncBehaviourPageOpensOnTheDefaultSettings()
        {
            Oblenia.Wording.Settings.ForceConfiguration("en");
            foreach (string key in new[] { "ConflictResolving", "SpecialDateMapping" })
                AppSettings.Default[key] = AppSettings.Default.Properties[key].DefaultValue;
            using (var form = new FormSettings(new Device { SerialNumber = "SOURCE2" }))
            {
                form.Select(typeof(ViewSettContactSynch));
                form.Show();
                var page = Ui.Find<ViewSettContactSynch>(form);
                Assert.True(Ui.PumpUntil(() => page.Visible));
                Assert.True(Ui.Find<RadioButton>(page, "_rbConflictManual").Checked);
                Assert.True(Ui.Find<RadioButton>(page, "_rbAsAnniversary").Checked);
            }
        }
    }
}
