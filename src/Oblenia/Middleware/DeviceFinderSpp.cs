/*
 * Scans serial ports for handsets. Each port whose instance path or raw name matches the listed
 * prefixes is opened as a Handset and read with failFast, and a Device is raised only when that
 * read succeeds. Any exception on a port is swallowed and the loop moves on to the next port.
 * SearchFinished is raised after all ports have been tried. Abort does nothing, so a running scan
 * always runs to the end.
 */
using System;
using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.Threading;
using Melvinor.Devices;
using ZALRIRO.Structs;

namespace Oblenia.Middleware
{
    public class DeviceFinderSpp : DeviceFinder
    {
        static Logger log = new Logger("dfCOM");

        public override void StartSearch()
        {
            ThreadUtils.InvokeAsync(Search);
        }

        public static ZALRIRO.Structs.Device FastGetDeviceSafe(string addr)
        {
            return FastGetUniDeviceSafe(addr);
        }
        void Search()
        {
            SerialPortDescriptorCollection sdpc = SerialPortDescriptorCollection.Evaluate(false);
            foreach (SerialPortDescriptor sd in sdpc.Values)
            {
                ZALRIRO.Structs.Device d = null;
                string port = null;
                try
                {
                    // A null Instance becomes an empty string, so for that port only the RawName
                    // test can match. Both tests compare lower-cased text.
                    string instance = (sd.Instance != null ? sd.Instance.ToLower() : "");
                    if ((instance.StartsWith("acpi"))
                        || (instance.StartsWith("usb\\vid_067b&pid_2303"))
                        || (sd.RawName.ToLower().StartsWith("vid_067b&pid_2303")))
                    {
                        port = sd.Port;
                        using (Handset h = new Handset(port))
                        {
                            d = new ZALRIRO.Structs.Device();
                            UpdateEssentialDeviceInfo(d, h, true);

                            d.LastConnectionState = ConnSt.Success;
                            d.FriendlyName = string.IsNullOrEmpty(d.DectName) ? d.ProductName : d.DectName;
                        }
                        RiseDeviceFound(this, d);
                    }
                }
                catch (Exception e)
                {
                }
            }
            RiseSearchFinished(this, EventArgs.Empty);
        }

        public override void Abort()
        {
        }
    }
}
