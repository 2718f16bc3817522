/*
 * Defines the shared base for device searches and a collection that groups them. A subclass runs
 * StartSearch, reports each device it finds through DeviceFound, and signals the end through
 * SearchFinished; both events are raised via ThreadUtils.Rise. Static helpers fill a ZALRIRO
 * Device from an open Handset's capabilities, and FastGetUniDeviceSafe opens a Handset at one
 * address and builds a Device from it. DeviceFinderCollection runs StartSearch and Abort on each
 * of its members and re-raises their events as its own, so a caller can subscribe once for all
 * transports; SearchFinished therefore arrives once per member.
 */
using System;
using System.Collections.Generic;
using Melvinor.Diagnostics;
using Melvinor.IO.Bluetooth;
using Melvinor.IO;
using System.Threading;
using Melvinor.Devices;
using Melvinor.IO.DynDns;
using ZALRIRO.Structs;

namespace Oblenia.Middleware
{
    public abstract class DeviceFinder
    {
        static Logger log = new Logger("DeviceFinder");
        public delegate void DeviceFoundHandler(DeviceFinder df, ZALRIRO.Structs.Device d);

        /// <summary>
        /// These accessors wrap private delegate fields, so subclasses can raise the events only
        /// through RiseDeviceFound and RiseSearchFinished.
        /// </summary>
        public event DeviceFoundHandler DeviceFound { add { _DeviceFound += value; } remove { _DeviceFound -= value; } }
        public event EventHandler SearchFinished { add { _SearchFinished += value; } remove { _SearchFinished -= value; } }

        /// <summary>
        /// Both fields start as empty anonymous delegates, so they are never null when there are no
        /// subscribers, even after every subscriber has been removed.
        /// </summary>
        DeviceFoundHandler _DeviceFound = delegate { };
        EventHandler _SearchFinished = delegate { };

        public abstract void StartSearch();
        protected void RiseDeviceFound(DeviceFinder df, ZALRIRO.Structs.Device d)
        {
            Melvinor.Threading.ThreadUtils.Rise(this, _DeviceFound, df, d);
        }
        protected void RiseSearchFinished(object o, EventArgs ea)
        {
            Melvinor.Threading.ThreadUtils.Rise(this, _SearchFinished, o, ea);
        }
        /// <summary>
        /// Set by the base Abort. DeviceFinderUsb checks it between ports to end its loop early.
        /// </summary>
        protected ManualResetEvent AbortFlag = new ManualResetEvent(false);
        public virtual void Abort()
        {
            AbortFlag.Set();
        }
        /// <summary>
        /// Turns a null capability value into an empty string, so Device fields never call ToString
        /// on null.
        /// </summary>
        protected static string GetSafe(object o)
        {
            if (o == null) return string.Empty;
            return o.ToString();
        }
        public static void UpdateFeaturesOfDevice(ZALRIRO.Structs.Device d, Handset h)
        {
            var supportedFeatures = h.Caps.SupportedFeatures.ToString();
            h.Caps.SetSupportedFeatures(supportedFeatures);
        }
        public static void UpdateEssentialDeviceInfo(ZALRIRO.Structs.Device d, Handset h)
        {
            UpdateEssentialDeviceInfo(d, h, false);
        }
        /// <summary>
        /// Copies the serial, product name, DectName, firmware version and firmware URL from the
        /// handset's capabilities, then marks the device Success. With failFast, a null serial
        /// value throws after SerialNumber has already been assigned; DeviceFinderSpp uses this to
        /// skip handsets that report no serial.
        /// </summary>
        public static void UpdateEssentialDeviceInfo(ZALRIRO.Structs.Device d, Handset h, bool failFast)
        {
            d.SerialNumber = h.Caps.Serial.ToString();
            if (failFast && (h.Caps.Serial.Value == null)) throw new ArgumentOutOfRangeException("SerialNumber is nullOrEmpty");
            d.ProductName = h.Caps.ProductName.ToString();
            var supportedFeatures = h.Caps.SupportedFeatures.ToString();
            h.Caps.SetSupportedFeatures(supportedFeatures);
            d.DectName = GetSafe(h.Caps.DectName);
            d.FirmwareVersion = GetSafe(h.Caps.FirmwareVersion);
            var multimedia = h.Caps.Multimedia.LiveValue;
            d.FirmwareUrl = GetSafe(h.Caps.FirmwareUrl);
            // Normalises the driver channel URI by passing it through LinkAddress and back to a
            // string.
            d.Url = LinkAddress.FromString(h.Driver.Channel.URI).ToString();
            d.LastConnectionState = ConnSt.Success;
        }
        /// <summary>
        /// Opens a Handset at the normalised address and builds a Device from it. Every exception
        /// is swallowed. If the Handset cannot be created, the result is null. If reading fails
        /// after the Device was created, the Device is returned partly filled.
        /// </summary>
        public static ZALRIRO.Structs.Device FastGetUniDeviceSafe(string addr)
        {
            ZALRIRO.Structs.Device d = null;
            try
            {
                LinkAddress la = LinkAddress.FromString(addr);
                using (Handset h = new Handset(la.ToString()))
                {
                    d = new ZALRIRO.Structs.Device();
                    UpdateEssentialDeviceInfo(d, h);

                    d.LastConnectionState = ConnSt.Success;
                    // Uses DectName as the display name, and falls back to ProductName when
                    // DectName is null or empty.
                    d.FriendlyName = string.IsNullOrEmpty(d.DectName) ? d.ProductName : d.DectName;
                }
            }
            catch (Exception)
            {
            }
            return d;
        }
    }

    /// <summary>
    /// Groups child finders. It forwards their events as its own and runs StartSearch and Abort on
    /// each child in the order they were added.
    /// </summary>
    public class DeviceFinderCollection : DeviceFinder
    {
        List<DeviceFinder> _collection = new List<DeviceFinder>();
        public int Count { get { return _collection.Count; } }

        /// <summary>
        /// Builds the full transport set: Bluetooth, serial, TCP/IP and USB finders, each already
        /// attached to the collection's events.
        /// </summary>
        public static DeviceFinderCollection CreateDefaultSet()
        {
            DeviceFinderCollection dfc = new DeviceFinderCollection();
            dfc.AddAndAttach(new DeviceFinderBth());
            dfc.AddAndAttach(new DeviceFinderSpp());
            dfc.AddAndAttach(new DeviceFinderTcp());
            dfc.AddAndAttach(new DeviceFinderUsb());
            return dfc;
        }

        /// <summary>
        /// A child added without these subscriptions would still run, but its results would never
        /// reach the collection's subscribers. A finder added twice is started twice and its events
        /// are forwarded twice.
        /// </summary>
        public void AddAndAttach(DeviceFinder df)
        {
            _collection.Add(df);
            df.DeviceFound += new DeviceFoundHandler(df_DeviceFound);
            df.SearchFinished += new EventHandler(df_SearchFinished);
        }
        void df_SearchFinished(object sender, EventArgs e)
        {
            RiseSearchFinished(sender, e);
        }
        void df_DeviceFound(DeviceFinder df, ZALRIRO.Structs.Device d)
        {
            RiseDeviceFound(df, d);
        }
        /// <summary>
        /// Each finder shown in these files queues its work asynchronously, so this loop returns
        /// quickly and results arrive later on other threads.
        /// </summary>
        public override void StartSearch()
        {
            foreach (DeviceFinder df in _collection)
            {
                df.StartSearch();
            }
        }
        public override void Abort()
        {
            foreach (DeviceFinder df in _collection)
            {
                df.Abort();
            }
        }
    }
}
