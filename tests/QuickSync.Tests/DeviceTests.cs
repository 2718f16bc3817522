using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Melvinor.Devices;
using Melvinor.Protocols.Obex;
using Melvinor.Protocols.Obex.Druid;
using Xunit;
using ZALRIRO.Structs;
using static Melvinor.Data.Format.Versit;
using Products = Melvinor.Data.Products;

namespace QuickSync.Tests
{
    public class DeviceTests
    {
        internal static void LoadProducts()
        {
            string fn = Path.Combine(HandsetStandIn.TestDir, "ProductsDefs.txt");
            Products.Initialize(new StringReader(File.ReadAllText(fn)));
        }

        [Fact]
        public void ConnectOverTcpGivesIdentityAndCapsFromProductsDefs()
        {
            LoadProducts();
            using (var hs = new HandsetStandIn("serial=ABC123", "product=SL400H", "firmware=02.50"))
            using (var h = new Handset(hs.Url))
            {
                // ATZ is sent before any Caps value is read, so those values come from a handset
                // that has just been reset.
                h.Driver.InvokeAT("ATZ");
                var d = new Device();
                d.SerialNumber = h.Caps.Serial.ToString();
                d.ProductName = h.Caps.ProductName.ToString();
                d.FirmwareVersion = h.Caps.FirmwareVersion.ToString();
                var conn = h.Caps.Connection.LiveValue;

                Assert.Equal("ABC123", d.SerialNumber);
                Assert.Equal("SL400H", d.ProductName);
                Assert.Equal("02.50", d.FirmwareVersion);
                Assert.Equal(Melvinor.Protocols.AT.Struct.ConnectionInterface.StateEnum.NotConnected, conn.State);
                Assert.NotNull(d.Caps);
                Assert.True(d.Caps.HasFeatures(Products.Features.Telephony));
                Assert.True(d.Caps.HasConnectionInterface(Products.ConnectionInterface.Network));
                // Before live values are applied, the clip size holds the table's "$LV" entry.
                Assert.Equal("$LV", d.Caps.SizeClip);

                // The handset's multimedia reply sets the clip file length limit, which is
                // expected to be 30720 bytes.
                d.Caps.UpdateMultimediaCaps(h.Caps.Multimedia.Value);
                Assert.Equal(30720, d.Caps.FileLengthClip);
                // Setting SizeClip to the reply of AT^WPPS CLIP is what makes the clip resolution
                // come out as 128×128.
                d.Caps.SizeClip = h.Driver.InvokeAT("AT^WPPS CLIP").ToString();
                Assert.Equal(new System.Drawing.Size(128, 128), d.Caps.PictureResolutionClip);
            }
        }

        [Fact]
        public void ProductMatchingUsesTheModelAndTheFirmwareRule()
        {
            LoadProducts();
            // inherits SL400H's record through "equ"; trailing letters of the model are dropped
            Assert.True(new Device { ProductName = "S810H PRO", FirmwareVersion = "01.00" }.Caps.HasFeatures(Products.Features.Telephony));
            // SL910 needs firmware 02 or later
            Assert.NotNull(new Device { ProductName = "SL910H", FirmwareVersion = "02.10" }.Caps);
            // The same model with firmware 01.10 fails the firmware rule, so the device has no
            // caps at all, not partial caps.
            Assert.Null(new Device { ProductName = "SL910H", FirmwareVersion = "01.10" }.Caps);
            // a product the table lacks, or none at all
            Assert.Null(new Device { ProductName = "ZX999H", FirmwareVersion = "01.00" }.Caps);
            Assert.Null(new Device().Caps);
        }

        [Fact]
        public void FilesListPutGetDeleteAndFreeSpace()
        {
            // A fixed seed keeps the 9000 bytes the same on every run.
            var picture = new byte[9000];
            new Random(4).NextBytes(picture);
            using (var hs = new HandsetStandIn())
            using (var h = new Handset(hs.Url))
            {
                int total = h.FileSystem.GetTotalSpace();
                int free = h.FileSystem.GetFreeSpace();
                // Total and free space are equal because nothing has been stored yet. The later
                // steps are measured against this free value.
                Assert.Equal(total, free);

                h.FileSystem.PutFile(FolderPath.ScreenSavers + "/sky.jpg", picture, null, null);
                // Free space drops by exactly the file length, here 9000 bytes.
                Assert.Equal(free - picture.Length, h.FileSystem.GetFreeSpace());
                var listing = EntryCollection.FromXml(h.FileSystem.GetFolderXml(FolderPath.ScreenSavers));
                Assert.Equal(picture.Length, listing.FindById("sky.jpg").Size);
                Assert.True(h.FileSystem.ExistsFile(FolderPath.ScreenSavers + "/sky.jpg"));

                int reported = 0;
                // The progress callback keeps overwriting reported with the current count. After
                // the last call it should equal the file length.
                byte[] back = h.FileSystem.GetFile(FolderPath.ScreenSavers + "/sky.jpg", (cur, exp, data, p) => reported = cur, null);
                Assert.Equal(picture, back);
                Assert.Equal(picture.Length, reported);

                h.FileSystem.MovFile(FolderPath.ScreenSavers + "/sky.jpg", FolderPath.ClipPictures + "/sky.jpg");
                Assert.False(h.FileSystem.ExistsFile(FolderPath.ScreenSavers + "/sky.jpg"));
                h.FileSystem.DelFile(FolderPath.ClipPictures + "/sky.jpg");
                Assert.False(h.FileSystem.ExistsFile(FolderPath.ClipPictures + "/sky.jpg"));
                // After the move and the delete, free space is back at its starting value, so the
                // move did not leave a copy behind.
                Assert.Equal(free, h.FileSystem.GetFreeSpace());

                // AT between OBEX requests leaves OBEX and comes back
                Assert.Equal("3C0A4B1F2E", h.Caps.Serial.LiveValue);
                // Assert.Same checks that the shared ObexException.NotFound instance is thrown,
                // not just any exception of that type.
                Assert.Same(ObexException.NotFound, Assert.Throws<ObexException>(() => h.FileSystem.GetFile(FolderPath.Ringtones + "/none.722")));
            }
        }

        [Fact]
        public void FullMemoryRefusesAPutAsDatabaseFull()
        {
            using (var hs = new HandsetStandIn("memory=1000"))
            using (var h = new Handset(hs.Url))
            {
                // memory=1000 gives the handset less room than the 5000-byte file needs.
                var ex = Assert.Throws<ObexException>(() => h.FileSystem.PutFile(FolderPath.Ringtones + "/big.722", new byte[5000], null, null));
                Assert.Same(ObexException.DatabaseFull, ex);
            }
        }

        [Fact]
        public void PhonebookTakesTwoCardsAndGivesThemBack()
        {
            using (var hs = new HandsetStandIn())
            using (var h = new Handset(hs.Url))
            {
                var anna = new vCard { Surname = "Berger", FirstName = "Anna", PhoneNumberHome = "+49 89 1111" };
                var bob = new vCard { Surname = "Müller", FirstName = "Bob", PhoneNumberCell = "+49 172 2222" };
                var caps = h.PhoneBook.GetCaps();
                // Each card is encoded with the charset the phonebook reports, so "Müller" comes
                // back intact. The LUID returned is the key used later for lookup and deletion.
                string l1 = h.PhoneBook.PutContact(anna.ToString(caps.CharsetAsEncoding));
                string l2 = h.PhoneBook.PutContact(bob.ToString(caps.CharsetAsEncoding));
                Assert.NotEqual(l1, l2);
                Assert.Equal(2, h.PhoneBook.GetCaps().TotalRecords);

                int read = 0;
                vCardCollection all = h.PhoneBook.GetAllContactsWithProgress(() => read++);
                // The progress callback runs once per card read, so it reaches 2.
                Assert.Equal(2, read);
                Assert.Equal("Berger", all.FindByLuid(l1).Surname);
                Assert.Equal("+49 89 1111", all.FindByLuid(l1).PhoneNumberHome);
                Assert.Equal("Müller", all.FindByLuid(l2).Surname);

                h.PhoneBook.DelContact(l1);
                // Deleting by l1's LUID leaves exactly the other card.
                Assert.Single(h.PhoneBook.GetAllContactsWithProgress(null));
            }
        }

        [Fact]
        public void DialReachesTheHandsetAndItsCallLinesRaiseTheNotifications()
        {
            using (var hs = new HandsetStandIn())
            using (var h = new Handset(hs.Url))
            {
                var events = new List<string>();
                var got = new ManualResetEvent(false);
                // The notification handlers lock the shared list, and got is set only by the CNIP
                // handler, which is expected to be the last of the three.
                h.Telephony.NtRing += l => { lock (events) events.Add("ring"); };
                h.Telephony.NtClip += l => { lock (events) events.Add("clip " + l); };
                h.Telephony.NtCnip += l => { lock (events) events.Add("cnip " + l); got.Set(); };
                // NoCollectingCalls is set and PermitNoCallNotifications cleared before dialing.
                // These are the driver flags this notification check runs with.
                h.Driver.Feature |= HandsetDriver.FeatureEnum.NoCollectingCalls;
                h.Driver.Feature &= ~HandsetDriver.FeatureEnum.PermitNoCallNotifications;

                Assert.True(h.Telephony.Dial("0891234"));
                hs.WaitFor(l => l == "AT> ATD0891234");

                // One typed ring line is expected to raise RING, then CLIP with the number, then
                // CNIP with the name, in that order.
                hs.Type("ring 0301234 Anna Berger");
                Assert.True(got.WaitOne(10000));
                Assert.Equal(new[] { "ring", "clip 0301234", "cnip Anna Berger" }, events);
            }
        }

        /// <summary>
        /// An IAuthorizer that gives out queued PINs and counts how often it was asked.
        /// </summary>
        private class Pins : IAuthorizer
        {
            public readonly Queue<string> Answers = new Queue<string>();
            public int Asked;

            public void PerformBluetoothPairing(IDataLinkProvider cp)
            {
                // Pairing is never expected in these network tests, so a call fails loudly.
                throw new NotSupportedException();
            }

            public string QueryNetworkAuthorization(IDataLinkProvider cp)
            {
                Asked++;
                // Queue.Dequeue throws InvalidOperationException once the queue is empty, which
                // the second handset in the PIN test relies on.
                return Answers.Dequeue();
            }
        }

        [Fact]
        public void SystemPinIsAskedThroughTheAuthorizerUntilRight()
        {
            using (var hs = new HandsetStandIn("pin=4711"))
            {
                var auth = new Pins();
                auth.Answers.Enqueue("0000");
                auth.Answers.Enqueue("4711");
                using (var h = new Handset(hs.Url))
                {
                    h.Driver.Authorizer = auth;
                    Assert.Equal("3C0A4B1F2E", h.Caps.Serial.ToString());
                    // Two questions were asked: "0000" was refused and "4711" was accepted.
                    Assert.Equal(2, auth.Asked);
                }
                using (var h = new Handset(hs.Url))
                {
                    h.Driver.Authorizer = auth; // no answer left: the user gave up, and the link is not left open unauthorized
                    // The queue is now empty, so Dequeue's InvalidOperationException comes out of
                    // InvokeAT.
                    Assert.Throws<InvalidOperationException>(() => h.Driver.InvokeAT("AT+CGSN"));
                    h.Driver.Authorizer = null;
                    // With no authorizer at all, the refused PIN surfaces as
                    // UnauthorizedAccessException.
                    Assert.Throws<UnauthorizedAccessException>(() => h.Driver.InvokeAT("AT+CGSN"));
                }
            }
        }

        [Fact]
        public void ProfilesAreStoredAndAKnownSerialMerges()
        {
            // A Guid in the file name keeps parallel runs from sharing a profile file.
            string fn = Path.Combine(Path.GetTempPath(), "devices-" + Guid.NewGuid().ToString("N") + ".xml.gz");
            try
            {
                var devices = new UniqueDevices();
                Assert.True(devices.AddOrMerge(new Device { SerialNumber = "S1", ProductName = "SL400H", Url = "oblenia-ip://127.0.0.1:650", LastConnectionState = ConnSt.Success }));
                Assert.True(devices.AddOrMerge(new Device { SerialNumber = "S2", ProductName = "CL660HX" }));
                // A known serial returns false and is merged: S1 keeps its product name and takes
                // the new Bluetooth address, URL and state.
                Assert.False(devices.AddOrMerge(new Device { SerialNumber = "S1", BthAddr = "(00-11-22-33-44-55)", Url = "oblenia-bt://(00-11-22-33-44-55)", LastConnectionState = ConnSt.RequireParing }));
                devices.Serialize(fn);

                var read = new UniqueDevices();
                read.Deserialize(fn);
                Assert.Equal(2, read.Count);
                Device s1 = read.FindBySerial("S1");
                Assert.Equal("SL400H", s1.ProductName);
                Assert.Equal("(00-11-22-33-44-55)", s1.BthAddr);
                Assert.Equal("oblenia-bt://(00-11-22-33-44-55)", s1.Url);
                Assert.Equal(ConnSt.RequireParing, s1.LastConnectionState);
                // After reading the file back, the Bluetooth lookup returns the same object as the
                // serial lookup, so there is one merged profile, not two.
                Assert.Same(s1, read.FindByBluetooth("(00-11-22-33-44-55)"));
            }
            finally
            {
                File.Delete(fn);
                // Removes both the file and a .bak beside it. File.Delete does nothing for a file
                // that does not exist.
                File.Delete(fn + ".bak");
            }
        }
    }
}
