/*
 * Builds a table of serial ports keyed by device path. Evaluate scans the tty entries of sysfs,
 * then adds the configured ports that exist and aren't listed yet. With onlyMelvinor it keeps just
 * the ports MelvinorVirtualPortEnumerator accepts. A USB port's RawName and Instance come from the
 * PRODUCT line of its uevent file. Other scanned ports get an acpi name and an empty RawName, and
 * configured ports get empty strings for both.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melvinor.IO
{
    /// <summary>A serial port with the Plug and Play names of its device, "usb\vid_067b&amp;pid_2303" or "acpi\...".</summary>
    public class SerialPortDescriptor
    {
        public string Port;
        public string Instance;
        public string RawName;
    }

    /// <summary>
    /// The serial ports Linux has (/dev/ttyS* with a device behind, ttyUSB*, ttyACM*) and those of the setting,
    /// by port name; the device names come from sysfs.
    /// </summary>
    public class SerialPortDescriptorCollection : Dictionary<string, SerialPortDescriptor>
    {
        private const string SysTty = "/sys/class/tty";

        public static SerialPortDescriptorCollection Evaluate(bool onlyMelvinor)
        {
            SerialPortDescriptorCollection c = new SerialPortDescriptorCollection();
            if (Directory.Exists(SysTty))
            {
                foreach (string dir in Directory.GetDirectories(SysTty))
                {
                    string name = Path.GetFileName(dir);
                    if (!name.StartsWith("ttyS") && !name.StartsWith("ttyUSB") && !name.StartsWith("ttyACM"))
                        continue;
                    string dev = Path.Combine(dir, "device");
                    // A tty entry without a device folder has no hardware behind it, so it is left
                    // out.
                    if (!Directory.Exists(dev))
                        continue;
                    SerialPortDescriptor sd = new SerialPortDescriptor();
                    sd.Port = "/dev/" + name;
                    sd.RawName = UsbId(dev);
                    sd.Instance = sd.RawName.Length > 0 ? "usb\\" + sd.RawName : "acpi\\" + name;
                    c.Add(sd);
                }
            }
            foreach (string p in MelvinorVirtualPortEnumerator.ConfiguredPorts)
            {
                if (!c.ContainsKey(p) && File.Exists(p))
                {
                    SerialPortDescriptor sd = new SerialPortDescriptor();
                    sd.Port = p;
                    sd.RawName = string.Empty;
                    sd.Instance = string.Empty;
                    c.Add(sd);
                }
            }
            if (onlyMelvinor)
            {
                // The keys are copied first because a Dictionary can't be changed while it is
                // being enumerated.
                foreach (string p in new List<string>(c.Keys))
                {
                    if (!MelvinorVirtualPortEnumerator.IsMelvinorPort(p))
                        c.Remove(p);
                }
            }
            return c;
        }

        /// <summary>
        /// Rescans sysfs and the setting on each call.
        /// </summary>
        public static bool Exists(string port)
        {
            return Evaluate(false).ContainsKey(port);
        }

        private void Add(SerialPortDescriptor sd)
        {
            // The indexer replaces an entry with the same port instead of throwing, as
            // Dictionary.Add would.
            this[sd.Port] = sd;
        }

        /// <summary>"vid_xxxx&amp;pid_yyyy" of the USB interface behind a tty (PRODUCT=67b/2303/300 in its uevent), empty when there is none.</summary>
        private static string UsbId(string dev)
        {
            string uevent = Path.Combine(dev, "uevent");
            if (!File.Exists(uevent))
                return string.Empty;
            foreach (string line in File.ReadAllLines(uevent))
            {
                if (!line.StartsWith("PRODUCT="))
                    continue;
                // Substring(8) skips "PRODUCT=". "PRODUCT=67b/2303/300" gives f =
                // {"67b","2303","300"}, which becomes "vid_067b&pid_2303" with each id padded to
                // four digits; the third field is ignored.
                string[] f = line.Substring(8).Split('/');
                return string.Format("vid_{0}&pid_{1}", f[0].PadLeft(4, '0'), f[1].PadLeft(4, '0'));
            }
            return string.Empty;
        }
    }
}
