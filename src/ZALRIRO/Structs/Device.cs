/*
 * Keeps a list of known devices, matched by serial number, and saves it to disk. Device holds a
 * device's names and addresses plus a Caps value built on first read, and two Device objects are
 * equal when their SerialNumber strings match. UniqueDevices locks its list for lookups, removal
 * and AddOrMerge, which either updates the matching entry in place or appends a new one and raises
 * NtNewDeviceNoticed. Serialize and Deserialize keep a ".bak" copy beside the file, and
 * Deserialize falls back to it when the main file can't be read.
 */
using System;
using System.Collections.Generic;

namespace ZALRIRO.Structs {
	[Serializable]
	public class Device {
        public string FriendlyName;
        public string ProductName;
        public string DectName;
	    public string SerialNumber;
	    public string Url;
	    public string TcpAddr;
	    public string VoipName;
	    public string BthAddr;
	    public string BthName;
        
        public string FirmwareVersion;
        public string FirmwareUrl;

        public ConnSt LastConnectionState;
        [NonSerialized] private Melvinor.Data.Products.Caps _caps;
        [System.Xml.Serialization.XmlIgnore]
        public Melvinor.Data.Products.Caps Caps {
            get {
                // Built on first read from ProductName and FirmwareVersion; if the constructor
                // throws, the error is dropped and null is returned, and since _caps stays null
                // the next read tries again.
                if (_caps == null) {
                    try {
                        _caps = new Melvinor.Data.Products.Caps(ProductName, FirmwareVersion);
                    }
                    catch (Exception) {
                    }
                }
                return _caps;
            }
            set {
                _caps = value;
            }
        }

        static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("Device");

	    public override bool Equals(object obj) {
            Device o = obj as Device;
            if (o == null)
                return false;
            // Only the serial number decides identity, so two devices whose serials are both null
            // also compare equal.
            return SerialNumber == o.SerialNumber;
        }
	}

    [Serializable]
    public class DeviceCollection : List<Device> { }
    
    [Serializable]
    public class UniqueDevices {
        private DeviceCollection _devices = new DeviceCollection();
        
        /**
         * Returns a clone of the internal list of devices.
         */
        public IEnumerable<Device> GetKnownDevicesCopy() {
            // The copy is taken under the lock so callers can enumerate it while other threads add
            // or remove devices.
            lock (_devices) {
                DeviceCollection ret = new DeviceCollection();
                ret.AddRange(_devices);
                return ret;
            }
        }

        public int Count {
            get {
                lock (this) {
                    return _devices.Count;
                }
            }
        }

        /**
         * Find a device by it's serial number.
         */
        public Device FindBySerial(string serial) {
            lock (_devices) {
                if (string.IsNullOrEmpty(serial))
                    return null;
                foreach (Device o in _devices) {
                    // Returns the first device whose serial compares equal; a device with a null
                    // SerialNumber never matches the non-empty serial checked above.
                    if (string.Compare(o.SerialNumber, serial) == 0) {
                        return o;
                    }
                }
                return null;
            }
        }

        public Device FindByBluetooth(string bta) {
            lock (_devices) {
                if (string.IsNullOrEmpty(bta)) {
                    return null;
                }
                foreach (Device o in _devices) {
                    if (string.Compare(o.BthAddr, bta) == 0) {
                        return o;
                    }
                }
                return null;
            }
        }

        public bool RemoveBySerial(string serial) {
            lock (_devices) {
                // FindBySerial takes the same lock again, which does not block because Monitor
                // locks are reentrant on one thread, so the find and the remove happen as one
                // step.
                Device d = FindBySerial(serial);
                if (d == null)
                    return false;
                _devices.Remove(d);
                return true;
            }
        }
         
        public bool RemoveByBluetooth(string bta) {
            lock (_devices) {
                Device d = FindByBluetooth(bta);
                if (d == null)
                    return false;
                _devices.Remove(d);
                return true;
            }
        }

        /**
         * Add or merge this device to the list of devices. If not found the device is added. Otherwise
         * the information in the device is merged with the device in the list.
         * @return true if the device was added
         */
        public bool AddOrMerge ( Device d ) {
            lock (_devices) {
                foreach (var o in _devices) {
                    // Matching uses Equals, so by serial; BthAddr, BthName, TcpAddr and VoipName
                    // are overwritten only by non-null values, while DectName, LastConnectionState
                    // and Url always take the incoming value, even null.
                    if (o.Equals(d)) {
                        // Merge into the matching device.
                        if (d.BthAddr != null)
                            o.BthAddr = d.BthAddr;
                        if (d.BthName != null)
                            o.BthName = d.BthName;
                        if (d.TcpAddr != null)
                            o.TcpAddr = d.TcpAddr;
                        o.DectName = d.DectName;
                        if (d.VoipName != null)
                            o.VoipName = d.VoipName;
                        o.LastConnectionState = d.LastConnectionState;
                        o.Url = d.Url;
                        return false;
                    }
                }
                _devices.Add(d);
                // Raised only when a device is added, while the lock is still held, so handlers
                // run on the caller's thread inside it.
                NtNewDeviceNoticed(this, EventArgs.Empty);
            }
            return true;
        }

        private static void SafeFileCopy(string fn, bool overwrite) {
            // Any failure, such as a missing source or, with overwrite false, an existing backup,
            // is ignored.
            try {System.IO.File.Copy(fn, fn + ".bak", overwrite);}
            catch (Exception) { }            
        }

		public void Serialize(string fn) {
            lock (_devices) {
                try {
                    // Keeps the previous file as the backup before File.Create truncates it.
                    SafeFileCopy(fn, true);
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fn));
                    using (System.IO.FileStream stream = System.IO.File.Create(fn)) {
                        Melvinor.IO.SerializeUtils.Serialize<DeviceCollection>(stream, _devices);
                    }
                    // With overwrite false this only creates a backup when none exists yet, such
                    // as on the first save, when the earlier copy failed because fn did not exist.
                    SafeFileCopy(fn, false);
                }
                catch (Exception ) { }
            }
        }

        static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("UnqDev");

        public void Deserialize(string fn) {
            try {
                // If the load throws, _devices keeps its old value; if it returns null, the throw
                // below sends that case to the backup path as well.
                _devices = Melvinor.IO.SerializeUtils.DeserializeFromFile<DeviceCollection>(fn);
                if (_devices==null)
                    throw new NullReferenceException("Deserialize failed?");
            }
            catch (Exception ) {
                try {
                    _devices = Melvinor.IO.SerializeUtils.DeserializeFromFile<DeviceCollection>(fn + ".bak");
                    // Rewrites the main file from the list loaded from the backup.
                    Serialize(fn);
                } catch (Exception ) { }
            }
            // The list ends up non-null even when both loads fail.
            if (_devices == null) {
                _devices = new DeviceCollection();
            }
        }

        /// <summary>
        /// Starts as an empty delegate so AddOrMerge can invoke it without a null check.
        /// </summary>
        public EventHandler NtNewDeviceNoticed = delegate {};
    }
}
