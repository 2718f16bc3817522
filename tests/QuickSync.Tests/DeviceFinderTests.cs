using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Melvinor.Devices;
using Oblenia.Middleware;
using Xunit;
using ZALRIRO.Structs;
using Products = Melvinor.Data.Products;

namespace QuickSync.Tests
{
    public class DeviceFinderTests
    {
        public DeviceFinderTests()
        {
            // Loads the product table before each test, since the finders fill profiles from it.
            DeviceTests.LoadProducts();
        }

        [Fact]
        public void ManualTcpConnectMakesAProfile()
        {
            using (var hs = new HandsetStandIn("serial=TCP42", "product=DX800A", "dectName=Kitchen"))
            {
                Device d = DeviceFinderTcp.FastGetDeviceSafe("127.0.0.1:" + hs.Port, null);
                Assert.Equal("TCP42", d.SerialNumber);
                Assert.Equal("DX800A", d.ProductName);
                Assert.Equal("Kitchen", d.FriendlyName);
                // No firmware option is passed, so this is the version HandsetStandIn reports by
                // default.
                Assert.Equal("02.50", d.FirmwareVersion);
                Assert.Equal(hs.Url, d.Url);
                Assert.Equal(ConnSt.Success, d.LastConnectionState);
            }
        }

        [Fact]
        public void MulticastDiscoveryFindsTheHandsetOfASerial()
        {
            using (var hs = new HandsetStandIn("--discovery 0", new[] { "serial=MB7" }))
            {
                int port = int.Parse(hs.WaitFor(l => l.StartsWith("DISCOVERY")).Split(' ')[1]);
                Environment.SetEnvironmentVariable("QUICKSYNC_DISCOVERY", "127.0.0.1:" + port);
                try
                {
                    LinkAddress la = DeviceFinderTcp.FindFast(Products.ConnectionInterface.MulticastBroadcast, "MB7");
                    Assert.Equal(hs.Url, la.ToString());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("QUICKSYNC_DISCOVERY", null);
                }
            }
        }

        [Fact]
        public void BluetoothHandsetIsReadOnlyOncePaired()
        {
            using (var hs = new HandsetStandIn("serial=BT9", "product=SL400H"))
            {
                const string addr = "(00-21-04-bc-79-f0)";
                Environment.SetEnvironmentVariable("QUICKSYNC_BLUETOOTH", addr + "=127.0.0.1:" + hs.Port + "=Melvinor SL400H");
                try
                {
                    var d = new Device { BthAddr = addr };
                    // Before Pair, the update fails and marks the device as needing pairing
                    // instead of reading it.
                    Assert.False(DeviceFinderBth.UpdateDeviceInfoAfterPair(d));
                    Assert.Equal(ConnSt.RequireParing, d.LastConnectionState);

                    Assert.True(DeviceFinderBth.Pair(d));
                    Assert.True(DeviceFinderBth.UpdateDeviceInfoAfterPair(d));
                    Assert.Equal("BT9", d.SerialNumber);
                    // The URL is built from the Bluetooth address, not from the TCP endpoint it is
                    // redirected to.
                    Assert.Equal("oblenia-bt://" + addr, d.Url);
                    Assert.Equal(ConnSt.Success, d.LastConnectionState);
                    // Unpairs at the end so the pairing doesn't carry over to other tests.
                    DeviceFinderBth.UnpairDevice(d);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("QUICKSYNC_BLUETOOTH", null);
                }
            }
        }

        [Fact]
        public void UsbHandsetOnASerialPortIsFoundAndItsEmergencyModeReported()
        {
            using (var hs = new HandsetStandIn("serial=USB5", "product=SL400H", "connection=1"))
            {
                string tty = Path.Combine(hs.StateDir, "ttyHandset");
                using (var socat = Process.Start(new ProcessStartInfo("socat", "PTY,link=" + tty + ",raw,echo=0 TCP:127.0.0.1:" + hs.Port) { UseShellExecute = false }))
                {
                    Environment.SetEnvironmentVariable("QUICKSYNC_SERIAL_PORTS", tty);
                    try
                    {
                        // Waiting for CONNECTED makes sure the terminal link exists before the
                        // finder scans.
                        hs.WaitFor(l => l == "CONNECTED"); // socat has set the terminal up
                        Assert.True(File.Exists(tty));
                        DeviceCollection found = DeviceFinderUsb.FastGetUsbDevices();
                        Device d = Assert.Single(found);
                        Assert.Equal("USB5", d.SerialNumber);
                        Assert.Equal("oblenia-sp://" + tty, d.Url);
                        // With the option connection=1, this handset is expected to be reported in
                        // the Emergency state.
                        Assert.Equal(ConnSt.Emergency, d.LastConnectionState);
                    }
                    finally
                    {
                        Environment.SetEnvironmentVariable("QUICKSYNC_SERIAL_PORTS", null);
                        // Kills socat in finally so the terminal and its TCP connection don't
                        // outlive the test.
                        socat.Kill();
                    }
                }
            }
        }
    }
}
