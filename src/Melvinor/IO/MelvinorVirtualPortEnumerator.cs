using System;
using System.Collections.Generic;
using System.IO;

namespace Melvinor.IO
{
    /// <summary>
    /// The serial ports of Melvinor USB handsets: on Linux the CDC-ACM devices /dev/ttyACM*, and the ports named in
    /// the setting QUICKSYNC_SERIAL_PORTS (environment, ';'-separated, e.g. a pseudo-terminal linked to a handset).
    /// </summary>
    public static class MelvinorVirtualPortEnumerator
    {
        public const string Setting = "QUICKSYNC_SERIAL_PORTS";
        private const string AcmPrefix = "/dev/ttyACM";

        public static string[] GetActivePorts()
        {
            List<string> ports = new List<string>();
            if (Directory.Exists("/dev"))
            {
                foreach (string p in Directory.GetFiles("/dev", "ttyACM*"))
                    ports.Add(p);
            }
            foreach (string p in ConfiguredPorts)
            {
                if (File.Exists(p) && !ports.Contains(p))
                    ports.Add(p);
            }
            ports.Sort();
            return ports.ToArray();
        }

        public static bool IsMelvinorPort(string port)
        {
            if (string.IsNullOrEmpty(port))
                return false;
            return port.StartsWith(AcmPrefix) || Array.IndexOf(ConfiguredPorts, port) >= 0;
        }

        internal static string[] ConfiguredPorts
        {
            get
            {
                string s = Environment.GetEnvironmentVariable(Setting) ?? string.Empty;
                return s.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
