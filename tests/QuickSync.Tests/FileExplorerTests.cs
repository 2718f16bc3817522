using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using InternalDB.Interfaces;
using Melvinor.AudioProcessing;
using Melvinor.AudioProcessing.FileFormats;
using Melvinor.Devices;
using Melvinor.Threading;
using Oblenia.Middleware;
using Oblenia.Wording;
using Xunit;
using ZALRIRO;
using ZALRIRO.Structs;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection don't run in parallel, so these tests never share the
    /// static UI state and settings at the same time.
    /// </summary>
    [Collection("WinForms")]
    public class FileExplorerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own PC folder.
        /// </summary>
        private readonly string _pc = Path.Combine(Path.GetTempPath(), "pc-" + Guid.NewGuid().ToString("N"));

        public FileExplorerTests()
        {
            Directory.CreateDirectory(_pc);
            DeviceTests.LoadProducts();
            // English wording is forced so label texts such as "9 kB" compare exactly.
            Oblenia.Wording.Settings.ForceConfiguration("en");
            ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext(); // as Program sets it
            // This lets a successful job close its own progress window, which Job relies on.
            AppSettings.Default.CloseProgressWindowOnSuccess = true;
            // the profiles Program.RunApplication reads, which every connection stores
            typeof(Program).GetField("Devices", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UniqueDevices());
        }

        public void Dispose()
        {
            ThreadUtils.SynchronizationContext = null;
            // Reload discards the setting changes the tests made and restores the stored values.
            AppSettings.Default.Reload();
            Directory.Delete(_pc, true);
        }

        /// <summary>The file explorer of the device window (UA_Browse) on the stand-in, its tree on the folder at path.</summary>
        private static FormFileExplorer Explore(HandsetStandIn hs, string path)
        {
            var form = new FormFileExplorer(DeviceFinderTcp.FastGetDeviceSafe("127.0.0.1:" + hs.Port, null));
            form.Show();
            TreeView tree = Ui.Find<TreeView>(form);
            // The tree fills in asynchronously, so messages are pumped for up to 20 s until the
            // folder's node exists.
            Assert.True(Ui.PumpUntil(() => Node(tree, path) != null, 20000));
            tree.SelectedNode = Node(tree, path);
            return form;
        }

        private static TreeNode Node(TreeView tree, string path)
        {
            // Searches the top-level nodes and their direct children only. A null path finds the
            // memory statistics node, any other path finds the ViewFolder node with that path.
            return tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Concat(new[] { n }))
                .FirstOrDefault(n => path == null ? n.Tag is ViewStats : n.Tag is ViewFolder && ((ViewFolder)n.Tag).Path == path);
        }

        /// <summary>Runs a job that shows the progress window, which a success closes by itself; closes it after any other end.</summary>
        private static void Job(Action start)
        {
            // A WinForms Timer only ticks while messages are pumped, so the closing happens while
            // start runs a message loop. Disposing the timer stops it once start returns.
            using (var t = new Timer { Interval = 100 })
            {
                t.Tick += delegate
                {
                    foreach (FormProgress p in Application.OpenForms.OfType<FormProgress>().ToList())
                        if (((ViewProgress)p.ProgressView).FinishResult != FinishResult.Unknown)
                            p.Close();
                };
                t.Start();
                start();
            }
        }

        /// <summary>Once the folder dialog is up, takes the folder it shows.</summary>
        private static void AcceptFolderDialog()
        {
            EventHandler idle = null;
            idle = delegate
            {
                // The dialog is found as a visible form whose class is nested in CommonDialog.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().DeclaringType == typeof(CommonDialog));
                if (dialog == null)
                    return;
                // The handler removes itself before clicking, so it accepts only one dialog.
                Application.Idle -= idle;
                dialog.AcceptButton.PerformClick();
            };
            // This is registered before the dialog opens, and the dialog is taken on the first
            // idle moment after it appears.
            Application.Idle += idle;
        }

        private static void Click(Form form, string button)
        {
            Ui.Find<ToolStrip>(form).Items[button].PerformClick();
        }

        private static string[] Listed(FormFileExplorer form, string path)
        {
            var folder = (ViewFolder)Node(Ui.Find<TreeView>(form), path).Tag;
            return Ui.Find<ListView>(folder).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>A tone as a WAV file in the PC's folder.</summary>
        private string PcWave(string name, double seconds, int rate, int channels)
        {
            string wav = Path.Combine(_pc, name);
            // Moving the generated tone gives it the name the upload then shows and stores.
            File.Move(AudioPipelineTests.MakeToneWav(seconds, rate, channels), wav);
            return wav;
        }

        private static string Sounds(HandsetStandIn hs, string name)
        {
            return Path.Combine(hs.StateDir, "files", "Sounds", name);
        }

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
                // 9000 bytes are shown as 9 kB.
                Assert.Equal(new[] { "sky", "JPG", "9 kB" }, list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal("1024 kB", Ui.Find<Label>(stats, "lblCapacityValue").Text);
                // 9000 + 2048 = 11048 bytes are shown as 11 kB, and 1024 − 11 leaves 1013 kB free.
                Assert.Equal("11 kB", Ui.Find<Label>(stats, "lblUsedSpaceValue").Text);
                Assert.Equal("1013 kB", Ui.Find<Label>(stats, "lblFreeSpaceValue").Text);

                list.Items[0].Selected = true;
                Assert.Equal("sky.jpg", folder.SelectedEntries.Single().Name);

                h.FileSystem.DelFile(FolderPath.ScreenSavers + "/sky.jpg");
                ((IHandsetContentView)stats).Update(h, true);
                folder.Update(h, true);

                Assert.Empty(list.Items);
                // Only the 2048-byte ringtone is left, so 2 kB is used and 1022 kB is free.
                Assert.Equal("1022 kB", Ui.Find<Label>(stats, "lblFreeSpaceValue").Text);
            }
        }

        [Fact]
        public void TransferErrorsShowTheMediaHints()
        {
            // the contexts FileTransferException carries: a missing hint made ViewExplorer's upload fail on any error
            Assert.Equal(CommonWording.FUM_BAD_FILE_FORMAT, UserHints.GetHint(UserHelpContext.CONTACT_NEW_AUDIOFILE_CORRUPT).Message);
            // The other contexts only need to have some hint.
            Assert.Equal(CommonWording.FUM_FILE_NOT_SUPPORTED, UserHints.GetHint(UserHelpContext.CONTACT_NEW_AUDIOFILE_INVALID).Message);
            Assert.Equal(CommonWording.FUM_MIDI_FILE_TOO_BIG, UserHints.GetHint(UserHelpContext.CONTACT_NEW_AUDIOFILE_TOOLARGE).Message);
            foreach (var uhc in new[] { UserHelpContext.CONTACT_NEW_AUDIOFILE_MISSING, UserHelpContext.CONTACT_NEW_AUDIOFILE_READFAIL,
                UserHelpContext.CONTACT_NEW_AUDIOFILE_INTERNAL, UserHelpContext.CONTACT_NEW_AUDIOFILE_ALREADYEXISTS, UserHelpContext.BASE_NEW_AUDIOFILE_FAIL })
                Assert.NotNull(UserHints.GetHint(uhc));
        }

        [Fact]
        public void WaveUploadedToTheRingtonesIsStoredAsG722ThatDecodesTo16kHzMono()
        {
            // With manual editing off, the upload converts the file without showing the sound
            // editor.
            AppSettings.Default.RealsoundManualEdit = false;
            string wav = PcWave("tune.wav", 3, 44100, 2);
            using (var hs = new HandsetStandIn())
            using (FormFileExplorer form = Explore(hs, FolderPath.Ringtones))
            {
                Job(() => form.StartFilesTransfer(new[] { wav })); // the files of `upload <files>`

                Assert.Equal(new[] { "tune" }, Listed(form, FolderPath.Ringtones));
                byte[] g722 = File.ReadAllBytes(Sounds(hs, "tune.722"));
                // Three seconds at 8000 bytes per second gives 24000 bytes, whatever the source
                // rate and channel count.
                Assert.Equal(3 * 8000, g722.Length);
                using (var back = new WaveFile(new MemoryStream(ConvertionTemplates.GetWavFrom722(g722))))
                {
                    Assert.Equal(16000, back.Format.nSamplesPerSec);
                    Assert.Equal(1, back.Format.nChannels);
                    // Decoded, it is 16-bit mono at 16 kHz: 3 × 16000 × 2 = 96000 bytes.
                    Assert.Equal(3 * 16000 * 2, back.PCM.Length);
                }
            }
        }

        [Fact]
        public void DownloadedRingtoneIsAGrt1ThatUploadsAgainUnchangedAndADamagedOneIsRefused()
        {
            var ringtone = new byte[8000];
            new Random(3).NextBytes(ringtone);
            AppSettings.Default.LastDownloadFolderForSound = _pc; // where the folder dialog opens
            using (var hs = new HandsetStandIn())
            {
                File.WriteAllBytes(Sounds(hs, "bell.722"), ringtone);
                using (FormFileExplorer form = Explore(hs, FolderPath.Ringtones))
                {
                    Ui.Find<ListView>((ViewFolder)Ui.Find<TreeView>(form).SelectedNode.Tag).Items[0].Selected = true;
                    // Registered before the click, so the download's folder dialog is accepted
                    // with _pc already chosen.
                    AcceptFolderDialog();
                    Job(() => Click(form, "_tsbTransferFromDevice"));

                    byte[] grt1 = File.ReadAllBytes(Path.Combine(_pc, "bell.722"));
                    // The downloaded file starts with "GRT1" instead of the handset's raw bytes.
                    Assert.Equal("GRT1", System.Text.Encoding.ASCII.GetString(grt1, 0, 4));
                    File.WriteAllBytes(Path.Combine(_pc, "chime.722"), grt1);
                    // Flipping one byte 100 bytes before the end damages the copy that is uploaded
                    // as broken.722.
                    grt1[grt1.Length - 100] ^= 0x55;
                    File.WriteAllBytes(Path.Combine(_pc, "broken.722"), grt1);
                    Job(() => form.StartFilesTransfer(new[] { Path.Combine(_pc, "chime.722"), Path.Combine(_pc, "broken.722") }));

                    // The intact copy is stored as exactly the raw bytes first written for
                    // bell.722.
                    Assert.Equal(ringtone, File.ReadAllBytes(Sounds(hs, "chime.722")));
                    Assert.False(File.Exists(Sounds(hs, "broken.722")));
                    // The list is sorted because the test does not rely on its display order.
                    Assert.Equal(new[] { "bell", "chime" }, Listed(form, FolderPath.Ringtones).OrderBy(n => n));
                }
            }
        }

        [Fact]
        public void PictureUploadsAreJpegsOfTheScreenOrClipSizeWithinTheirLimitFilledOrFitted()
        {
            string photo = Path.Combine(_pc, "photo.jpg");
            var rnd = new Random(5);
            using (var bmp = new Bitmap(800, 600))
            {
                // Random 10-pixel squares of colour give the JPEG content to shrink into each size
                // limit.
                using (Graphics g = Graphics.FromImage(bmp))
                    for (int y = 0; y < 600; y += 10)
                        for (int x = 0; x < 800; x += 10)
                            using (var b = new SolidBrush(Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256))))
                                g.FillRectangle(b, x, y, 10, 10);
                bmp.Save(photo, ImageFormat.Jpeg);
            }
            // These options set the byte limits for screen pictures and clip pictures that the
            // loop checks.
            using (var hs = new HandsetStandIn("mm.Pict=20000,jpg,bmp", "mm.Clip=4000,jpg,bmp"))
            {
                foreach (var upload in new[] {
                    new { Mode = SettingsSupport.PictureResizeModeEnum.ResizeToFill, Folder = FolderPath.ScreenSavers, Size = new Size(240, 320), Limit = 20000 },
                    new { Mode = SettingsSupport.PictureResizeModeEnum.ResizeToFit, Folder = FolderPath.ClipPictures, Size = new Size(128, 96), Limit = 4000 } })
                {
                    AppSettings.Default.PictureResizeMode = upload.Mode.ToString();
                    using (FormFileExplorer form = Explore(hs, upload.Folder))
                        Job(() => form.StartFilesTransfer(new[] { photo }));

                    // The folder path without its leading slash is also the directory name under
                    // files in the state directory.
                    string stored = Path.Combine(hs.StateDir, "files", upload.Folder.TrimStart('/'), "photo.jpg");
                    using (var jpeg = new Bitmap(stored))
                    {
                        Assert.Equal(ImageFormat.Jpeg.Guid, jpeg.RawFormat.Guid);
                        Assert.Equal(upload.Size, jpeg.Size);
                    }
                    Assert.InRange(new FileInfo(stored).Length, 1, upload.Limit);
                }
            }
        }

        [Fact]
        public void ExplorerRenamesAndDeletesAFileAndTheFreeSpaceShownFollows()
        {
            using (var hs = new HandsetStandIn())
            {
                File.WriteAllBytes(Sounds(hs, "bell.722"), new byte[100 * 1024]);
                using (FormFileExplorer form = Explore(hs, FolderPath.Ringtones))
                {
                    TreeView tree = Ui.Find<TreeView>(form);
                    var folder = (ViewFolder)tree.SelectedNode.Tag;
                    ListView list = Ui.Find<ListView>(folder);
                    list.Items[0].Selected = true;
                    // the name typed over the file's (F2) as the list hands it on
                    Job(() => typeof(ListView).GetMethod("OnAfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(list, new object[] { new LabelEditEventArgs(0, "chime") }));

                    Assert.True(File.Exists(Sounds(hs, "chime.722")));
                    Assert.False(File.Exists(Sounds(hs, "bell.722")));
                    Assert.Equal(new[] { "chime" }, Listed(form, FolderPath.Ringtones));
                    var stats = (ViewStats)Node(tree, null).Tag;
                    // The renamed file is 100 kB, so 1024 − 100 = 924 kB is free.
                    Assert.Equal("924 kB", Ui.Find<Label>(stats, "lblFreeSpaceValue").Text);

                    list.Items[0].Selected = true;
                    // Registered before the delete click, so the confirmation box is answered with
                    // its accept button.
                    Ui.WhenShown<ObleniaMessageBox>(box => box.AcceptButton.PerformClick()); // "Yes" to delete it
                    Job(() => Click(form, "_tsbDelete"));

                    Assert.False(File.Exists(Sounds(hs, "chime.722")));
                    Assert.Empty(Listed(form, FolderPath.Ringtones));
                    Assert.Equal("1024 kB", Ui.Find<Label>(stats, "lblFreeSpaceValue").Text);
                }
            }
        }

        [Fact]
        public void HandsetImageIsSavedByteEqualToTheChosenFile()
        {
            string backup = Path.Combine(_pc, "backup.bin");
            using (var hs = new HandsetStandIn())
            using (var form = new FormHandsetImage(DeviceFinderTcp.FastGetDeviceSafe("127.0.0.1:" + hs.Port, null)))
            {
                form.Show();
                Ui.Find<TextBox>(form, "_tbPath").Text = backup; // as the "..." dialog sets it
                Job(() => Ui.Find<Button>(form, "_btnBackup").PerformClick());

                // The backup has to equal dump.bin in the state directory byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(hs.StateDir, "dump.bin")), File.ReadAllBytes(backup));
            }
        }

        [Fact]
        public void PictureEditedOnUploadIsSentRotatedInTheScreenSize()
        {
            // ResizeEdit opens the picture editor for each upload.
            AppSettings.Default.PictureResizeMode = SettingsSupport.PictureResizeModeEnum.ResizeEdit.ToString();
            string photo = Path.Combine(_pc, "halves.jpg"); // left half red, right half blue
            using (var bmp = new Bitmap(800, 600))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 0, 0, 400, 600);
                }
                bmp.Save(photo, ImageFormat.Jpeg);
            }
            using (var hs = new HandsetStandIn())
            using (FormFileExplorer form = Explore(hs, FolderPath.ScreenSavers))
            {
                Ui.WhenShown<FormEditPicture>(editor =>
                {
                    ToolStrip tools = Ui.Find<ToolStrip>(editor, "_toolStrip");
                    // Rotating right puts the red left half at the top of the portrait picture.
                    tools.Items["_tsbRotateRight"].PerformClick();
                    tools.Items["_tsbSend"].PerformClick();
                });
                Job(() => form.StartFilesTransfer(new[] { photo }));

                using (var jpeg = new Bitmap(Path.Combine(hs.StateDir, "files", "Pictures", "halves.jpg")))
                {
                    Assert.Equal(new Size(240, 320), jpeg.Size);
                    // Samples one pixel in the upper part and one in the lower part of the 240×320
                    // result.
                    Assert.True(jpeg.GetPixel(120, 40).R > 200 && jpeg.GetPixel(120, 280).B > 200, "the left half is not on top");
                }
            }
        }

        [Fact]
        public void RingtoneEditedOnUploadStoresItsSelection()
        {
            // Manual editing on makes the upload open the sound editor.
            AppSettings.Default.RealsoundManualEdit = true;
            string wav = PcWave("long.wav", 8, 22050, 1);
            using (var hs = new HandsetStandIn())
            using (FormFileExplorer form = Explore(hs, FolderPath.Ringtones))
            {
                Ui.WhenShown<FormEditSound>(editor =>
                {
                    ToolStrip tools = Ui.Find<ToolStrip>(editor, "_toolStrip");
                    // The toolbar is enabled only after the sound has loaded, so Send is clicked
                    // after that point.
                    Assert.True(Ui.PumpUntil(() => tools.Enabled, 20000)); // loaded, its first 5 s selected
                    tools.Items["_tsbSend"].PerformClick();
                });
                Job(() => form.StartFilesTransfer(new[] { wav }));

                // The 5-second selection stored at 8000 bytes per second gives 40000 bytes, not
                // the 8 s of the source.
                Assert.Equal(5 * 8000, new FileInfo(Sounds(hs, "long.722")).Length);
            }
        }
    }
}
