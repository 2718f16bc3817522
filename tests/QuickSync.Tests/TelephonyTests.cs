/*
 * Tests telephony against a handset reached through HandsetStandIn: a client exchanging TspPacket
 * frames with the TCP listener whose port CtiManager publishes, incoming call reports, the battery
 * control and a named-pipe detector. Connect sets the driver features the same way for each
 * handset. PublishedPort reads the listener's port from a file in the temp folder. Frames go
 * through the TspServerTests helpers, and Expect accepts a command's response and its notification
 * in either order. AreaCodesOfMunich writes application settings that decide how dialed numbers
 * are rewritten before they reach the handset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Melvinor.ComputerTelephonyIntegration;
using Melvinor.Devices;
using Melvinor.Protocols.AT.Struct;
using Oblenia.Middleware;
using Xunit;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class TelephonyTests
    {
        /// <summary>A handset on the stand-in, connected and its call lines passed on as ViewTelephony.Initialize does.</summary>
        private static Handset Connect(HandsetStandIn hs)
        {
            var h = new Handset(hs.Url);
            // Sets one feature flag and clears another with bit operations, leaving the other
            // driver flags as they were.
            h.Driver.Feature |= HandsetDriver.FeatureEnum.NoCollectingCalls;
            h.Driver.Feature &= ~HandsetDriver.FeatureEnum.PermitNoCallNotifications;
            // Fails early if the handset returned no battery value.
            Assert.NotNull(h.Caps.BatteryState.Value);
            return h;
        }

        /// <summary>The port the TSP server published for the TAPI driver.</summary>
        private static int PublishedPort()
        {
            // Only the file's first line is read, and it must parse as an integer.
            return int.Parse(File.ReadAllLines(Path.Combine(Path.GetTempPath(), "TspServerPort.{581eb035-c51c-403d-b495-7806d506aa92}"))[0]);
        }

        private static TspPacket Command(CommandName name, uint id, string number)
        {
            var cmd = new TspCommand { Id = id, Name = name };
            cmd.Parameters.Add(new CommandParamType { Name = CommandParamName.CmdNumber, Value = number });
            return new TspPacket { Command = cmd, Content = ContentType.Command };
        }

        /// <summary>Reads until the response to the command and the notification have come, in either order.</summary>
        private static void Expect(NetworkStream s, uint id, CommandName command, NotifName notification, string number)
        {
            // The loop ends only when both have arrived; an unexpected response or notification
            // fails an assert instead of being skipped.
            bool response = false, notified = false;
            while (!response || !notified)
            {
                TspPacket p = TspServerTests.Receive(s);
                if (p.Content == ContentType.Response)
                {
                    Assert.Equal(id, p.Response.Id);
                    Assert.Equal(command, p.Response.Command);
                    Assert.Equal(ResponseValue.OK, p.Response.Response);
                    response = true;
                }
                else
                {
                    Assert.Equal(notification, p.Notification.Name);
                    // The notification's first parameter must repeat the number sent with the
                    // command.
                    Assert.Equal(number, p.Notification.Parameteres[0].Value);
                    notified = true;
                }
            }
        }

        /// <summary>The program's own area codes: a phone in Munich.</summary>
        internal static void AreaCodesOfMunich()
        {
            // These are process-wide settings, so they stay in effect for later tests in the same
            // run.
            AppSettings.Default.AreaCodesUseObleniaSettings = true;
            AppSettings.Default.AreaCodesInternationalAccessCode = "00";
            AppSettings.Default.AreaCodesCountryCode = "49";
            AppSettings.Default.AreaCodesLocalAccessCode = "0";
            AppSettings.Default.AreaCodesAreaCode = "89";
            AppSettings.Default.AreaCodesRemoveCountryCode = true;
            AppSettings.Default.AreaCodesRemoveAreaCode = false;
        }

        [Fact]
        public void TapiClientDialsAndHangsUpOnTheHandsetAndHearsTheCallState()
        {
            AreaCodesOfMunich();
            using (var hs = new HandsetStandIn())
            using (var h = Connect(hs))
            using (var client = new TcpClient())
            {
                var cti = new CtiManager(h);
                var states = new List<CtiManager.State>();
                cti.NtIncomingCallInfoChanged += (sender, args) => { if (args.CallInfo != null) lock (states) states.Add(args.CallInfo.State); };
                client.Connect("127.0.0.1", PublishedPort());
                NetworkStream s = client.GetStream();

                TspServerTests.Send(s, Command(CommandName.CmdDial, 1, "+49 89 1234567"));
                Expect(s, 1, CommandName.CmdDial, NotifName.NotifCallEstablished, "+49 89 1234567");
                // With the country code removed and the area code kept, +49 89 1234567 is dialed
                // as ATD0891234567: the 49 gives way to the local prefix 0, and 89 stays.
                hs.WaitFor(l => l == "AT> ATD0891234567");
                // SpinUntil polls for up to 5 seconds; the event fires on another thread, which is
                // why every access to the list is locked.
                Assert.True(SpinWait.SpinUntil(() => { lock (states) return states.Count > 0; }, 5000));
                lock (states)
                    Assert.Equal(CtiManager.State.Busy, Assert.Single(states));

                // a frame that is no TspPacket is dropped; the next one is served
                s.Write(new byte[] { 5, 0, 0, 0, 0xff, 0xff, 0xff, 0xff, 0xff }, 0, 9);
                // The response to id 2 and the dropped-call notification show the connection still
                // works after the bad frame.
                TspServerTests.Send(s, Command(CommandName.CmdHangUp, 2, "+49 89 1234567"));
                Expect(s, 2, CommandName.CmdHangUp, NotifName.NotifCallDropped, "+49 89 1234567");
                hs.WaitFor(l => l == "AT> ATH");

                // Disposing CtiManager while the client is still connected sends a dropped-call
                // notification and then line idle, in that order.
                cti.Dispose();
                Assert.Equal(NotifName.NotifCallDropped, TspServerTests.Receive(s).Notification.Name);
                Assert.Equal(NotifName.NotifLineIdle, TspServerTests.Receive(s).Notification.Name);
            }
        }

        [Fact]
        public void CtiOffBeforeAnyCommandStillClosesTheListener()
        {
            using (var hs = new HandsetStandIn())
            using (var h = Connect(hs))
            {
                var cti = new CtiManager(h);
                int port = PublishedPort();
                cti.Dispose();
                // Disposing before any client connected must still close the port, so a new
                // connection is refused.
                Assert.Throws<SocketException>(() => new TcpClient().Connect("127.0.0.1", port));
            }
        }

        [Fact]
        public void IncomingCallIsReportedWithNumberAndNameAndAnsweredOnTheHandset()
        {
            using (var hs = new HandsetStandIn())
            using (var h = Connect(hs))
            using (var cti = new CtiManager(h))
            {
                var calls = new List<CtiManager.IncomingCallInfo>();
                var named = new ManualResetEvent(false);
                cti.NtIncomingCallInfoChanged += (sender, args) =>
                {
                    lock (calls) calls.Add(args.CallInfo);
                    if (args.CallInfo != null && args.CallInfo.CNIP != "")
                        named.Set();
                };

                // Type feeds a line to HandsetStandIn; several Ring reports may arrive before one
                // carries the caller's name.
                hs.Type("ring 0301234 Anna Berger");
                Assert.True(named.WaitOne(10000));
                lock (calls)
                {
                    // Every report so far is in Ring state, and the last one carries both the
                    // number and the name.
                    Assert.All(calls, c => Assert.Equal(CtiManager.State.Ring, c.State));
                    Assert.Equal("0301234", calls[calls.Count - 1].CLIP);
                    Assert.Equal("Anna Berger", calls[calls.Count - 1].CNIP);
                    Assert.True(calls[calls.Count - 1].HasPhoneNumber);
                }

                // Answer(false) must return true, and the handset must then receive ATA.
                Assert.True(cti.Answer(false));
                hs.WaitFor(l => l == "AT> ATA");
            }
        }

        [Fact]
        public void BatteryShowsChargingDischargingAndFull()
        {
            using (var battery = new ZALRIRO.UI.Battery())
            {
                // The fresh control's image is kept for identity checks: a full battery on battery
                // power must show that same image again.
                var full = battery.BackgroundImage;
                battery.SetState(new BatteryState { State = BatteryState.StateEnum.Discharging, Value = 15 });
                var low = battery.BackgroundImage;
                battery.SetState(new BatteryState { State = BatteryState.StateEnum.Charging, Value = 100 });
                var charging = battery.BackgroundImage;
                battery.SetState(new BatteryState { State = BatteryState.StateEnum.Battery, Value = 100 });

                Assert.NotSame(full, low);
                Assert.NotSame(full, charging);
                Assert.Same(full, battery.BackgroundImage);
            }
        }

        [Fact]
        public void StarfaceIsFoundByItsPipe()
        {
            // Before any server exists the pipe is absent; while a server holds the named pipe,
            // the detector reports it running.
            Assert.False(Starface.Detector.IsPipePresent);
            using (new FuzzTec.NamedPipes20.NamedPipeServer("starface.winclient"))
                Assert.True(Starface.Detector.IsStarfaceRunning);
        }
    }
}
