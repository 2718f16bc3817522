/*
 * Finds handsets on the active virtual ports listed by MelvinorVirtualPortEnumerator. Every port
 * access is wrapped in AddressGuard.WaitAndLock and ReleaseAddress with a 15 s wait, so the search
 * and the static helpers do not open the same port at the same time. Search raises one Device for
 * each port that reads without error and stops early once the base AbortFlag is set. FastGetDevice
 * reads raw capability values after sending ATZ, and builds a Device only when the connection,
 * serial and product name values are all present.
 */
using System;
using Melvinor.Devices;
using Melvinor.Diagnostics;
using Melvinor.IO;
using ZALRIRO.Structs;

namespace Oblenia.Middleware
{
    public class DeviceFinderUsb : DeviceFinder
    {
        static Logger log = new Logger("dfUSB");
        /// <summary>
        /// Static, so every instance and the static helpers share one lock per port address.
        /// </summary>
        static AddressGuard guard = new AddressGuard();

        public override void StartSearch()
        {
            Melvinor.Threading.ThreadUtils.InvokeAsync(Search);
        }

        /// <summary>
        /// Runs FastGetDevice on every active port and keeps only the non-null results whose Caps
        /// is set.
        /// </summary>
        public static DeviceCollection FastGetUsbDevices()
        {
            DeviceCollection dc = new DeviceCollection();
            var cports = MelvinorVirtualPortEnumerator.GetActivePorts();
            foreach (var port in cports)
            {
                var d = FastGetDevice(port);
                if ((d != null) && (d.Caps != null)) dc.Add(d);
            }
            return dc;
        }
        /// <summary>
        /// Returns null unless p matches an active port, compared case-insensitively; otherwise it
        /// reads that port with FastGetDevice.
        /// </summary>
        public static ZALRIRO.Structs.Device FastGetDeviceSafe(string p)
        {
            var cports = MelvinorVirtualPortEnumerator.GetActivePorts();
            foreach (var port in cports)
            {
                if (String.Compare(port, p, true) != 0)
                    continue;
                return FastGetDevice(p);
            }
            return null;
        }
        public static ZALRIRO.Structs.Device FastGetDevice(string p)
        {
            object cifo = null;
            object o1 = null, o2 = null, o3 = null;
            try
            {
                // Holds the port for the whole Handset session. The finally releases it on every
                // path, including the early return of null.
                guard.WaitAndLock(p, 15 * 1000);
                using (Handset h = new Handset(p))
                {
                    h.Driver.InvokeAT("ATZ");
                    cifo = h.Caps.Connection.LiveValue;
                    o1 = h.Caps.Serial.LiveValue;
                    o2 = h.Caps.ProductName.LiveValue;
                    o3 = h.Caps.FirmwareVersion.LiveValue;
                    var o4 = h.Caps.Multimedia.LiveValue;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                guard.ReleaseAddress(p);
            }

            // A Device is built only when the connection value is a ConnectionInterface and both
            // serial and product name are non-null; the firmware version is optional.
            var ci = cifo as Melvinor.Protocols.AT.Struct.ConnectionInterface;
            // evaluate
            if ((ci != null) && (o1 != null) && (o2 != null))
            {
                ZALRIRO.Structs.Device d = new ZALRIRO.Structs.Device();
                d.SerialNumber = o1.ToString();
                d.ProductName = o2.ToString();
                d.FriendlyName = d.ProductName;
                d.FirmwareVersion = (o3 != null) ? o3.ToString() : null;
                // A connection State of 0 maps to Success; any other value maps to Emergency.
                d.LastConnectionState = (0 == ci.State) ? ConnSt.Success : ConnSt.Emergency;
                d.Url = Melvinor.Devices.LinkAddress.FromString(p).ToString();
                return d;
            }
            return null;
        }

        void Search()
        {
            var cports = MelvinorVirtualPortEnumerator.GetActivePorts();
            foreach (var port in cports)
            {
                // Checked before each port. An abort ends the loop, but SearchFinished is still
                // raised afterwards.
                if (AbortFlag.WaitOne(0, false)) break;
                ZALRIRO.Structs.Device d = null;
                try
                {
                    guard.WaitAndLock(port, 15 * 1000);
                    using (Handset h = new Handset(port))
                    {
                        d = new ZALRIRO.Structs.Device();
                        UpdateEssentialDeviceInfo(d, h);
                        var cifo = h.Caps.Connection.LiveValue;
                        var ci = cifo as Melvinor.Protocols.AT.Struct.ConnectionInterface;
                        // If the connection value is not a ConnectionInterface, ci is null and
                        // reading State throws. The catch below swallows that, so the port is
                        // skipped and no Device is raised for it.
                        d.LastConnectionState = (0 == ci.State) ? ConnSt.Success : ConnSt.Emergency;
                        d.FriendlyName = string.IsNullOrEmpty(d.DectName) ? d.ProductName : d.DectName;
                    }
                    RiseDeviceFound(this, d);
                }
                catch (Exception)
                {
                }
                finally
                {
                    guard.ReleaseAddress(port);
                }
            }
            RiseSearchFinished(this, EventArgs.Empty);
        }
    }
}
