// Stands in for the Bluetooth library (WCL SDK, Interop.WirelessCommunicationLibary): a radio whose devices come
// from the setting QUICKSYNC_BLUETOOTH (environment), "(00-11-22-33-44-55)=127.0.0.1:6500=Name;..." -- each address
// is a handset stand-in reached over TCP. Pairing is kept for the run of the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Melvinor.Devices;
using Melvinor.IO.Bluetooth;

namespace Interop.WirelessCommunicationLibary
{
    public class WclMgr
    {
        public delegate void BluetoothDeviceFoundHandler(IBluetoothDevice bt);
        public delegate void BluetoothDeviceSearchFinishedHandler();

        public const string Setting = "QUICKSYNC_BLUETOOTH";

        private static readonly WclMgr _instance = new WclMgr();
        private static readonly List<string> _paired = new List<string>();
        private volatile bool _stop;

        public static WclMgr Instance
        {
            get { return _instance; }
        }

        public bool FirstSearch = true;
        public event BluetoothDeviceFoundHandler DeviceFound;
        public event BluetoothDeviceSearchFinishedHandler SearchFinished;

        /// <summary>Address to "host:port[=name]" from the setting.</summary>
        private static Dictionary<string, string> Devices
        {
            get
            {
                Dictionary<string, string> d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string s = Environment.GetEnvironmentVariable(Setting) ?? string.Empty;
                foreach (string e in s.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = e.Split(new char[] { '=' }, 2);
                    if (kv.Length == 2)
                        d[kv[0].Trim()] = kv[1].Trim();
                }
                return d;
            }
        }

        public bool IsValidRadio()
        {
            // A real radio counts as present whether or not devices are nearby; here it counts as
            // present only while the setting lists at least one device.
            return Devices.Count > 0;
        }

        public IBluetoothDevice GetDevice(string address)
        {
            string ep;
            Devices.TryGetValue(address, out ep);
            return new Device(address, ep);
        }

        /// <summary>Reports the devices of the setting, then the end of the search.</summary>
        public void Run(int timeout)
        {
            // The timeout is never used: every listed device is reported at once on the calling
            // thread, and SearchFinished follows before Run returns, while a real inquiry goes on
            // for its timeout.
            _stop = false;
            BluetoothDeviceFoundHandler found = DeviceFound;
            BluetoothDeviceSearchFinishedHandler finished = SearchFinished;
            foreach (KeyValuePair<string, string> kv in Devices)
            {
                if (_stop)
                    break;
                if (found != null)
                    found(new Device(kv.Key, kv.Value));
            }
            if (finished != null)
                finished();
        }

        /// <summary>Ends the search; its listeners go with it, the next search is a first one again.</summary>
        public void Stop()
        {
            _stop = true;
            DeviceFound = null;
            SearchFinished = null;
            FirstSearch = true;
        }

        private class Device : IBluetoothDevice
        {
            private readonly string _address;
            private readonly string _endpoint;
            private readonly string _name;

            public Device(string address, string endpoint)
            {
                _address = address;
                string[] en = (endpoint ?? string.Empty).Split('=');
                _endpoint = en[0];
                _name = en.Length > 1 ? en[1] : null;
            }

            public string Address { get { return _address; } }
            public string Name { get { return _name; } }
            public bool InRange { get { return _endpoint.Length > 0; } }

            public bool IsPaired
            {
                get { lock (_paired) return _paired.Contains(_address.ToLowerInvariant()); }
            }

            public void Pair()
            {
                if (!InRange)
                    throw new BluetoothException("Not in range");
                lock (_paired)
                {
                    if (!_paired.Contains(_address.ToLowerInvariant()))
                        _paired.Add(_address.ToLowerInvariant());
                }
            }

            public void Unpair()
            {
                lock (_paired) _paired.Remove(_address.ToLowerInvariant());
            }

            public Stream OpenSerialLink()
            {
                if (!InRange)
                    throw new IOException("Not in range: " + _address);
                string[] hp = _endpoint.Split(':');
                return LinkProvider.Connect(hp[0], int.Parse(hp[1]));
            }

            public void Dispose()
            {
            }
        }
    }
}
