/*
 * Tests firmware and software updates against a WebStandIn and a HandsetStandIn. The constructor
 * points XDG_DATA_HOME at a temp folder, where the firmware cache goes, and Dispose restores the
 * earlier value. DeviceUpdater is driven directly through a HandsetDriver and observed through its
 * events, FirmwareUpdateManager runs on a worker thread over a serial pty that socat creates, and
 * the web checkers compare published headers and versions. The tests run in the "WinForms"
 * collection because some of them show forms and pump this thread's messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Melvinor.Collections;
using Melvinor.Devices;
using Melvinor.Threading;
using Oblenia.Firmware;
using Oblenia.Middleware;
using Xunit;
using ZALRIRO.Structs;
using ZALRIRO.UI;

namespace QuickSync.Tests
{
    /// <summary>
    /// Firmware and software updates against the web stand-in (stubs/web) and the handset stand-in; the firmware cache
    /// lies in a temp folder (XDG_DATA_HOME).
    /// </summary>
    [Collection("WinForms")]
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// Relative path of the firmware file inside the WebStandIn folder; web.Url turns it into a
        /// full address.
        /// </summary>
        private const string Fw = "firmware/SL400H.bin";
        /// <summary>
        /// Read when the field is initialized, before the constructor body replaces the variable,
        /// so Dispose can put the earlier value back.
        /// </summary>
        private readonly string _xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public UpdateTests()
        {
            // Every test in this class uses the same folder, so anything cached there can still be
            // present in a later test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "quicksync-update-tests"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _xdg);
        }

        /// <summary>
        /// Runs the updater with the given header against a handset on the given firmware version.
        /// It returns the Payload of the last NtUpdateStatus event, or -1 if none was raised.
        /// </summary>
        private static int BytesNeeded(byte[] header, string firmware)
        {
            using (var hs = new HandsetStandIn("firmware=" + firmware))
            using (var driver = new HandsetDriver(LinkProvider.Create(hs.Url)))
            {
                int needed = -1;
                var du = new DeviceUpdater(driver, header);
                du.NtUpdateStatus += (s, e) => needed = e.Payload;
                // The ManualResetEvent passed in is never set in this method.
                Assert.True(du.PerformUpdate(false, new ManualResetEvent(false)));
                return needed;
            }
        }

        [Fact]
        public void QuickCheckAsksTheHandsetForTheBytesItNeeds()
        {
            using (var web = new WebStandIn())
            {
                var fbm = new FirmwareBinaryManager();
                byte[] header = fbm.GetFirmwareHeader(web.Url(Fw), true);
                // the header is kept for the check at connect, which does not go to the web
                Assert.Equal(header, fbm.GetFirmwareHeader(web.Url(Fw), false));
                // Example: a handset on 02.50 needs the whole 02.60 binary, 512 + 4096 + 2 = 4610
                // bytes; a handset already on 02.60 needs 0.
                Assert.Equal(WebStandIn.Firmware("SL400H", "02.60").Length, BytesNeeded(header, "02.50"));
                Assert.Equal(0, BytesNeeded(header, "02.60"));
            }
        }

        [Fact]
        public void UpdateSendsTheDownloadedBinaryAndTheHandsetRebootsIntoIt()
        {
            using (var web = new WebStandIn())
            using (var hs = new HandsetStandIn("firmware=02.50", "reboot=300"))
            using (var driver = new HandsetDriver(LinkProvider.Create(hs.Url)))
            {
                byte[] binary = new FirmwareBinaryManager().GetFirmwareBinary(web.Url(Fw), false, null);
                var du = new DeviceUpdater(null, binary, driver, true);
                int sent = 0;
                var seen = new List<string>();
                // Adds up the Size of every progress event; the total must equal the binary's
                // length.
                du.NtUploadProgress += (s, e) => sent += e.Size;
                du.NtUpdateStatus += (s, e) => seen.Add(e.Value + "," + e.Payload);
                du.NtDeviceStatus += (s, e) => seen.Add(e.Value + "," + e.Payload);

                Assert.True(du.PerformUpdate(true, null));
                Assert.Equal(binary.Length, sent);
                // Both status events feed one list, so it keeps their order. The list runs from
                // the header transfer with the binary length, through the CRC check and the reboot
                // wait of 300 (the reboot option above), to the finish.
                Assert.Equal(new[] { "transfer_header," + binary.Length, "crc_ok,0", "up_brb,300", "up_fin,0" }, seen);
                Assert.Equal("02.60", du.FirmwareVersionAfterUpdate);
            }
        }

        [Fact]
        public void ManualUpdateRefusesABinaryWithAWrongCrcAndSendsAGoodOneOverTheSerialLink()
        {
            byte[] bad = WebStandIn.Firmware("SL400H", "02.60");
            // Offset 600 lies in the body after the 512-byte header area. The header and its CRC
            // stay valid, but the CRC over the whole file no longer matches.
            bad[600] ^= 1;
            using (var web = new WebStandIn())
            using (var hs = new HandsetStandIn("serial=USB7", "firmware=02.50", "reboot=300"))
            using (var progress = new FormProgress(null, "update"))
            using (var socat = Socat(hs))
            {
                web.Write("firmware/bad.bin", WebStandIn.Gzip(bad));
                // Makes serial-port discovery find the pty link to the handset; the finally block
                // removes the variable again.
                Environment.SetEnvironmentVariable("QUICKSYNC_SERIAL_PORTS", Path.Combine(hs.StateDir, "tty"));
                ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();
                try
                {
                    progress.Show();
                    var mgr = new FirmwareUpdateManager(web.Url("firmware/bad.bin"), false);
                    // Assert.Same holds because ErrorCrcException is a single shared instance that
                    // is compared by reference.
                    Assert.Same(FirmwareUpdateException.ErrorCrcException, Assert.Throws<FirmwareUpdateException>(() => Update(mgr, progress)));
                    // Waiting 500 ms for an AT^SFW line must time out. This shows the CRC was
                    // rejected before anything was sent to the handset.
                    Assert.Throws<TimeoutException>(() => hs.WaitFor(l => l.StartsWith("AT> AT^SFW"), 500)); // nothing sent

                    mgr = new FirmwareUpdateManager(web.Url(Fw), false);
                    Assert.True(Update(mgr, progress));
                    Assert.Equal("02.60", mgr.FirmwareVersionAfterUpdate);
                }
                finally
                {
                    ThreadUtils.SynchronizationContext = null;
                    Environment.SetEnvironmentVariable("QUICKSYNC_SERIAL_PORTS", null);
                    // Ending socat removes the pty link for later tests.
                    socat.Kill();
                }
            }
        }

        /// <summary>The handset stand-in on a pseudo-terminal (tty in its state folder), as a USB handset is a serial port.</summary>
        private static Process Socat(HandsetStandIn hs)
        {
            // socat links a raw pseudo-terminal with echo off, at "tty" in the handset's state
            // folder, to the handset's TCP port. WaitFor blocks until the handset logs the
            // connection.
            var p = Process.Start(new ProcessStartInfo("socat", "PTY,link=" + Path.Combine(hs.StateDir, "tty") + ",raw,echo=0 TCP:127.0.0.1:" + hs.Port) { UseShellExecute = false });
            hs.WaitFor(l => l == "CONNECTED");
            return p;
        }

        /// <summary>FirmwareUpdate on a worker, as FormFirmwareUpdate runs it, while the progress window's thread pumps.</summary>
        private static bool Update(FirmwareUpdateManager mgr, FormProgress progress)
        {
            bool result = false;
            Exception error = null;
            // FirmwareUpdate runs on a worker while this thread pumps messages for the progress
            // view. The worker catches any exception so that it can be thrown again here.
            var t = new Thread(() =>
            {
                try { result = mgr.FirmwareUpdate("USB7", progress.ProgressView, new ManualResetEvent(false)); }
                catch (Exception ex) { error = ex; }
            });
            t.Start();
            // Pumps for up to 30 seconds until the worker ends; posts from the progress view run
            // only while this loop pumps.
            Assert.True(Ui.PumpUntil(() => !t.IsAlive, 30000));
            if (error != null)
                throw error;
            return result;
        }

        [Fact]
        public void HandsetRefusesABinaryWithWrongCrc()
        {
            byte[] bad = WebStandIn.Firmware("SL400H", "02.60");
            bad[600] ^= 1;
            using (var hs = new HandsetStandIn("firmware=02.50"))
            using (var driver = new HandsetDriver(LinkProvider.Create(hs.Url)))
            {
                // its crc_nok ends the update with the error the handler gives
                var du = new DeviceUpdater(null, bad, driver, true);
                du.NtUpdateStatus += (s, e) =>
                {
                    // Acts only on a crc_nok status whose payload is the CRC error. It ends the
                    // update with the shared CRC exception, which PerformUpdate then throws.
                    if (e.Value == DeviceUpdater.UpdateStatus.crc_nok && e.Payload == DeviceUpdater.Error.crc)
                        du.ForceFinishWithError(FirmwareUpdateException.ErrorCrcException);
                };
                Assert.Same(FirmwareUpdateException.ErrorCrcException, Assert.Throws<FirmwareUpdateException>(() => du.PerformUpdate(true, null)));
                // The handset still reports 02.50, so the bad binary was not installed.
                Assert.Equal("02.50", driver.InvokeAT("AT+CGMR"));
            }
        }

        [Fact]
        public void BackgroundCheckReportsNewFirmwareOnceThePublishedHeaderChangesAndListsTheDevice()
        {
            using (var web = new WebStandIn())
            {
                string url = web.Url(Fw);
                Assert.False(FirmwareWebChecker.CheckIfNewFirmwarePublished(url)); // the first check stores the header
                Assert.False(FirmwareWebChecker.CheckIfNewFirmwarePublished(url));
                // Publishes a file with a different header (version 02.70). The next check reports
                // it once, and after that the stored header matches again.
                web.Write(Fw, WebStandIn.Gzip(WebStandIn.Firmware("SL400H", "02.70")));
                Assert.True(FirmwareWebChecker.CheckIfNewFirmwarePublished(url));
                Assert.False(FirmwareWebChecker.CheckIfNewFirmwarePublished(url));

                // the notice lists the known devices whose firmware comes from that address
                var devices = new UniqueDevices();
                // S1's firmware comes from the checked address and S2's from another file, so only
                // S1 should get a tile.
                devices.AddOrMerge(new Device { SerialNumber = "S1", FriendlyName = "Kitchen", ProductName = "SL400H", FirmwareUrl = url });
                devices.AddOrMerge(new Device { SerialNumber = "S2", FriendlyName = "Office", ProductName = "SL400H", FirmwareUrl = web.Url("firmware/other.bin") });
                var urls = new UniqueList<string>();
                urls.Add(url);
                using (var notice = new FormNewFirmwareAvailable(devices, urls))
                {
                    notice.Show();
                    // The condition is never true, so this pumps the full 300 ms to let the notice
                    // build its tiles; the result is ignored.
                    Ui.PumpUntil(() => false, 300);
                    // Only visible tiles count, and Distinct collapses any device that has more
                    // than one tile.
                    var shown = All(notice).OfType<TileDevice>().Where(t => t.Visible).Select(t => t.Device.SerialNumber).Distinct();
                    Assert.Equal(new[] { "S1" }, shown);
                }
            }
        }

        private static IEnumerable<Control> All(Control root)
        {
            // Every descendant of root, in depth-first pre-order, without root itself.
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void SoftwareCheckReportsOnlyANewerVersion()
        {
            // The shared default settings are changed for this test, and the finally block
            // restores the URL.
            var settings = ZALRIRO.UI.Properties.Settings.Default;
            string old = settings.PCSW_VER_URL;
            using (var web = new WebStandIn())
            {
                try
                {
                    settings.PCSW_VER_URL = web.Url("pcsw/ver.xml");
                    var checker = new SoftwareWebChecker();
                    // The handler unsubscribes after its first box, so it confirms only the dialog
                    // from the first check.
                    Ui.WhenShown<ObleniaMessageBox>(box => ((Button)box.AcceptButton).PerformClick());
                    Assert.True(checker.CheckWebForNewSoftware()); // 99.0.0.0, and the user says yes

                    string current = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    web.Write("pcsw/ver.xml", Encoding.UTF8.GetBytes("<Ver><BuildInfo Version=\"" + current + "\"/></Ver>"));
                    // A served version equal to the running one is not newer, so nothing is
                    // reported.
                    Assert.False(checker.CheckWebForNewSoftware());
                    web.Write("pcsw/ver.xml", Encoding.UTF8.GetBytes("<Ver><BuildInfo Version="));
                    // Truncated XML makes the check return false rather than throw.
                    Assert.False(checker.CheckWebForNewSoftware());
                }
                finally
                {
                    settings.PCSW_VER_URL = old;
                }
            }
        }
    }
}
