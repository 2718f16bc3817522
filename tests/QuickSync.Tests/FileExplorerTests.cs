using System.Linq;
using System.Windows.Forms;
using InternalDB.Interfaces;
using Melvinor.Devices;
using Oblenia.Wording;
using Xunit;
using ZALRIRO;
using ZALRIRO.UI;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class FileExplorerTests
    {
        [Fact]
        public void FolderAndMemoryViewsFollowTheHandsetsFiles()
        {
            using (var hs = new HandsetStandIn())
            using (var h = new Handset(hs.Url))
            using (var stats = new ViewStats())
            using (var folder = new ViewFolder(FolderPath.ScreenSavers, "Screensavers"))
            using (var form = new Form())
            {
                form.Controls.Add(folder);
                form.Show();
                h.FileSystem.PutFile(FolderPath.ScreenSavers + "/sky.jpg", new byte[9000], null, null);
                h.FileSystem.PutFile(FolderPath.Ringtones + "/bell.722", new byte[2048], null, null);
                ((IHandsetContentView)stats).Update(h, true);
                folder.Update(h, true);

                ListView list = Ui.Find<ListView>(folder);
                Assert.Equal(new[] { "sky", "JPG", "9 kB" }, list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal("1024 kB", Ui.Find<Label>(stats, "lblCapacityValue").Text);
                Assert.Equal("11 kB", Ui.Find<Label>(stats, "lblUsedSpaceValue").Text);
                Assert.Equal("1013 kB", Ui.Find<Label>(stats, "lblFreeSpaceValue").Text);

                list.Items[0].Selected = true;
                Assert.Equal("sky.jpg", folder.SelectedEntries.Single().Name);

                h.FileSystem.DelFile(FolderPath.ScreenSavers + "/sky.jpg");
                ((IHandsetContentView)stats).Update(h, true);
                folder.Update(h, true);

                Assert.Empty(list.Items);
                Assert.Equal("1022 kB", Ui.Find<Label>(stats, "lblFreeSpaceValue").Text);
            }
        }

        [Fact]
        public void TransferErrorsShowTheMediaHints()
        {
            // the contexts FileTransferException carries: a missing hint made ViewExplorer's upload fail on any error
            Assert.Equal(CommonWording.FUM_BAD_FILE_FORMAT, UserHints.GetHint(UserHelpContext.CONTACT_NEW_AUDIOFILE_CORRUPT).Message);
            Assert.Equal(CommonWording.FUM_FILE_NOT_SUPPORTED, UserHints.GetHint(UserHelpContext.CONTACT_NEW_AUDIOFILE_INVALID).Message);
            Assert.Equal(CommonWording.FUM_MIDI_FILE_TOO_BIG, UserHints.GetHint(UserHelpContext.CONTACT_NEW_AUDIOFILE_TOOLARGE).Message);
            foreach (var uhc in new[] { UserHelpContext.CONTACT_NEW_AUDIOFILE_MISSING, UserHelpContext.CONTACT_NEW_AUDIOFILE_READFAIL,
                UserHelpContext.CONTACT_NEW_AUDIOFILE_INTERNAL, UserHelpContext.CONTACT_NEW_AUDIOFILE_ALREADYEXISTS, UserHelpContext.BASE_NEW_AUDIOFILE_FAIL })
                Assert.NotNull(UserHints.GetHint(uhc));
        }
    }
}
