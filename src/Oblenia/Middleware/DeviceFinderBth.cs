/*
 * Finds Bluetooth handsets through the WclMgr singleton and offers static helpers to pair, unpair,
 * range-check and refresh a Device by its BthAddr. A search clears a static cache, hooks this
 * instance onto WclMgr's DeviceFound and SearchFinished events, and runs the radio for
 * RadioSearchTimeout. It then waits on the static Finished event for up to UISearchTimeout before
 * raising SearchFinished. Each matching radio hit becomes a Device, is read through a Handset if
 * already paired, added to the cache and raised. Because Finished and the cache are static, a
 * StartSearch on any instance during a running search replays the cache after that search ends.
 */
using System;
using Melvinor.Threading;
using System.Windows.Forms;
using System.Threading;
using Melvinor.IO.Bluetooth;
using Melvinor.IO;
using Melvinor.Devices;
using Melvinor.Diagnostics;
using Interop.WirelessCommunicationLibary;
using System.Diagnostics;
using ZALRIRO.Structs;

namespace Oblenia.Middleware
{
    public class DeviceFinderBth : DeviceFinder
    {
        static Logger log = new Logger("dfBth");

        /// <summary>
        /// Set whenever no radio search is running. It starts set, so the first StartSearch
        /// launches a real search. StartSearch resets it; bde_SearchFinished sets it again, as does
        /// Search when no valid radio exists.
        /// </summary>
        static ManualResetEvent Finished = new ManualResetEvent(true);
        private static DeviceCollection _cache = new DeviceCollection();

        /// <summary>
        /// Milliseconds that Pair keeps polling IsPaired, checking every 100 ms.
        /// </summary>
        private const int IsPairedTimeout = 20000;

        public static int PairingTimeout = 25000;
        public static int RadioSearchTimeout = 10000;
        /// <summary>
        /// Computed once at type initialisation from the value RadioSearchTimeout has at that
        /// moment: 10000 + 5000 = 15000 ms. Changing RadioSearchTimeout later does not change this
        /// value.
        /// </summary>
        public static int UISearchTimeout = RadioSearchTimeout + 5000;
        public static string DefaultProductName = "Melvinor";
        /// <summary>
        /// When true, radio hits that BTUtils.IsMelvinor does not recognise are still reported,
        /// with ProductName set to DefaultProductName followed by "?".
        /// </summary>
        public static bool ForceIsMelvinorTrue = false;

        /// <summary>
        /// Search uses sc.InvokeAsync to run the WclMgr hook-up and the Run call.
        /// </summary>
        SecondThread sc = new SecondThread();
        /// <summary>
        /// The instance whose handlers are currently attached to WclMgr. It is shared across
        /// instances, so only one finder receives radio events at a time.
        /// </summary>
        static DeviceFinderBth _bound;

        public DeviceFinderBth()
        {
        }
        /// <summary>
        /// Each read of this property returns a new Device with fixed sample values, marked
        /// RequireParing.
        /// </summary>
        public static ZALRIRO.Structs.Device DevDefaultUnpaired
        {
            get
            {
                ZALRIRO.Structs.Device d = new ZALRIRO.Structs.Device();
                d.BthAddr = "(00-21-04-bc-79-f0)";
                d.FriendlyName = "$BthName";
                d.Url = Melvinor.Devices.LinkAddress.FromString(d.BthAddr).ToString();
                d.ProductName = "GENERIC";
                d.LastConnectionState = ConnSt.RequireParing;
                return d;
            }
        }
        /// <summary>
        /// Throws when BthAddr is missing and returns false when no default radio can be created.
        /// Otherwise it asks the radio whether that address is in range.
        /// </summary>
        public static bool IsInRange(ZALRIRO.Structs.Device d)
        {
            string addr = d.BthAddr;
            IBluetoothRadio radio = BTUtils.CreateDefaultRadio();
            if (string.IsNullOrEmpty(addr)) throw new ArgumentException("BthAddr missing.");
            if (radio == null) return false;
            return radio.CreateDeviceFromAddr(d.BthAddr).InRange;
        }
        /// <summary>
        /// Starts pairing, then polls IsPaired for up to IsPairedTimeout. A BluetoothException
        /// other than NotPaired marks the device Unreachable and unpairs; any other exception marks
        /// RequireParing and unpairs. Both cases still fall through to the polling loop, so the
        /// result depends only on IsPaired at the end. On success the state becomes Success; on
        /// false it keeps the state set by the catch, or the earlier state.
        /// </summary>
        public static bool Pair(ZALRIRO.Structs.Device d)
        {
            IBluetoothRadio radio = BTUtils.CreateDefaultRadio();
            Stopwatch sw = new Stopwatch();
            if (radio == null) return false;
            using (IBluetoothDevice bt = radio.CreateDeviceFromAddr(d.BthAddr))
            {
                try
                {
                    bt.Pair();
                }
                catch (BluetoothException e)
                {
                    // NotPaired is not treated as a failure here; the polling below decides the
                    // result.
                    if (e != BluetoothException.NotPaired)
                    {
                        d.LastConnectionState = ConnSt.Unreachable;
                        bt.Unpair();
                    }
                }
                catch (Exception)
                {
                    d.LastConnectionState = ConnSt.RequireParing;
                    bt.Unpair();
                }

                sw.Start();
                // Polls every 100 ms, so a device that never pairs holds this loop for about 20 s.
                while (!bt.IsPaired && (sw.ElapsedMilliseconds < IsPairedTimeout)) { log.Sleep(100, "Wait for pairing finish."); }
                sw.Stop();

                if (bt.IsPaired)
                {
                    d.LastConnectionState = ConnSt.Success;
                    return true;
                }

                return false;
            }
        }
        public static void UnpairDevice(ZALRIRO.Structs.Device d)
        {
            IBluetoothRadio radio = BTUtils.CreateDefaultRadio();
            if (string.IsNullOrEmpty(d.BthAddr)) return;
            if (radio == null) return;
            using (IBluetoothDevice bt = radio.CreateDeviceFromAddr(d.BthAddr))
            {
                try
                {
                    if (bt == null) return;
                    bt.Unpair();
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Reads handset details only for a device that is already paired. RequireParing is set
        /// both when the device is unpaired and when its Handset cannot be read.
        /// </summary>
        public static bool UpdateDeviceInfoAfterPair(ZALRIRO.Structs.Device d)
        {
            IBluetoothRadio radio = BTUtils.CreateDefaultRadio();
            using (IBluetoothDevice bt = radio.CreateDeviceFromAddr(d.BthAddr))
            {
                if (bt.IsPaired)
                {
                    if (!UpdateDeviceInfo(d, d.BthAddr)) d.LastConnectionState = ConnSt.RequireParing;
                    else
                    {
                        d.LastConnectionState = ConnSt.Success;
                        return true;
                    }
                }
                else
                {
                    d.LastConnectionState = ConnSt.RequireParing;
                }
            }
            return false;
        }
        /// <summary>
        /// If Finished is not set, a radio search is already running, possibly on another instance,
        /// so this call waits for it and replays the cache. Otherwise it claims the search by
        /// resetting Finished before starting the asynchronous work.
        /// </summary>
        public override void StartSearch()
        {
            if (!Finished.WaitOne(0, false))
            {
                ThreadUtils.InvokeAsync(FromCache);
            }
            else
            {
                Finished.Reset();
                ThreadUtils.InvokeAsync(Search);
            }
        }
        /// <summary>
        /// Blocks until the running search finishes, then raises every cached device and
        /// SearchFinished. This gives late callers the same results without a second radio run.
        /// </summary>
        void FromCache()
        {
            Finished.WaitOne();
            foreach (ZALRIRO.Structs.Device d in _cache)
            {
                RiseDeviceFound(this, d);
            }
            RiseSearchFinished(this, EventArgs.Empty);
        }
        void Search()
        {
            // Clears the previous results. FromCache callers are blocked on Finished at this
            // point, so they never replay a half-filled cache.
            lock (this) _cache.Clear();

            WclMgr radio = WclMgr.Instance;

            // Without a valid radio the search ends at once. Finished is set so that waiting
            // FromCache calls and later searches can proceed.
            if (!radio.IsValidRadio())
            {
                Finished.Set();
                RiseSearchFinished(this, EventArgs.Empty);
                return;
            }
            else
                sc.InvokeAsync(new MethodInvoker(() =>
                {
                    // Stop a previous search before starting a new one.
                    if (Interop.WirelessCommunicationLibary.WclMgr.Instance != null)
                    {
                        Interop.WirelessCommunicationLibary.WclMgr.Instance.Stop();
                        Thread.Sleep(500);
                    }
                    // Rebinds the handlers on the first search or when a different instance
                    // searches. The previous owner's handlers are removed first, so radio hits are
                    // not raised by two finders.
                    if (Interop.WirelessCommunicationLibary.WclMgr.Instance.FirstSearch || _bound != this)
                    {
                        if (_bound != null)
                        {
                            Interop.WirelessCommunicationLibary.WclMgr.Instance.DeviceFound -= new WclMgr.BluetoothDeviceFoundHandler(_bound.bde_DeviceFound);
                            Interop.WirelessCommunicationLibary.WclMgr.Instance.SearchFinished -= new WclMgr.BluetoothDeviceSearchFinishedHandler(_bound.bde_SearchFinished);
                        }
                        _bound = this;
                        Interop.WirelessCommunicationLibary.WclMgr.Instance.DeviceFound += new WclMgr.BluetoothDeviceFoundHandler(bde_DeviceFound);
                        Interop.WirelessCommunicationLibary.WclMgr.Instance.SearchFinished += new WclMgr.BluetoothDeviceSearchFinishedHandler(bde_SearchFinished);
                        // Clearing FirstSearch lets later searches by the same instance keep the
                        // existing subscription.
                        Interop.WirelessCommunicationLibary.WclMgr.Instance.FirstSearch = false;
                    }

                    // Starts the radio search, bounded by RadioSearchTimeout. Completion arrives
                    // through bde_SearchFinished, which sets Finished.
                    Interop.WirelessCommunicationLibary.WclMgr.Instance.Run(RadioSearchTimeout);
                }));
            // Waits at most UISearchTimeout. If the radio never reports completion, SearchFinished
            // is still raised, but Finished stays reset, so later StartSearch calls take the
            // FromCache path and block until it is set.
            Finished.WaitOne(UISearchTimeout, false);
            RiseSearchFinished(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the base AbortFlag, then stops the radio with the same 500 ms pause that Search
        /// uses.
        /// </summary>
        public override void Abort()
        {
            base.Abort();
            if (Interop.WirelessCommunicationLibary.WclMgr.Instance != null)
            {
                Interop.WirelessCommunicationLibary.WclMgr.Instance.Stop();
                Thread.Sleep(500);
            }
        }

        void bde_SearchFinished()
        {
            Finished.Set();
        }

        /// <summary>
        /// On success, UpdateEssentialDeviceInfo has already set the state to Success. If the
        /// Handset at the Bluetooth address cannot be opened or read, it sets RequireParing and
        /// returns false.
        /// </summary>
        public static bool UpdateDeviceInfo(ZALRIRO.Structs.Device d, string bta)
        {
            try
            {
                using (Handset h = new Handset(bta))
                {
                    UpdateEssentialDeviceInfo(d, h);
                }
                return true;
            }
            catch (Exception)
            {
                d.LastConnectionState = ConnSt.RequireParing;
                return false;
            }
        }
        /// <summary>
        /// Handles WclMgr hits while this instance is _bound. It builds a Device from the radio
        /// data and names it by its Bluetooth name, or by its address when the name is empty. For
        /// paired devices it reads the handset, so DectName can replace that name.
        /// </summary>
        void bde_DeviceFound(IBluetoothDevice bt)
        {
            bool isMelvinor = BTUtils.IsMelvinor(bt);
            if (isMelvinor || ForceIsMelvinorTrue)
            {
                ZALRIRO.Structs.Device d = new ZALRIRO.Structs.Device();
                d.BthAddr = bt.Address;
                d.BthName = bt.Name;
                d.FriendlyName = string.IsNullOrEmpty(bt.Name)
                    ? bt.Address : bt.Name;
                d.Url = Melvinor.Devices.LinkAddress.FromString(bt.Address).ToString();
                d.ProductName = isMelvinor ? DefaultProductName : DefaultProductName + "?";
                if (bt.IsPaired)
                {
                    try
                    {
                        // If this read fails, UpdateDeviceInfo sets RequireParing and the device
                        // keeps its radio-based name.
                        UpdateDeviceInfo(d, bt.Address);
                    }
                    catch (Exception)
                    {
                        d.LastConnectionState = ConnSt.Unreachable;
                    }
                    if (!string.IsNullOrEmpty(d.DectName)) d.FriendlyName = d.DectName;
                }
                else
                {
                    d.LastConnectionState = ConnSt.RequireParing;
                }
                // The device is cached before it is raised, so a later FromCache replay includes
                // it.
                lock (this) _cache.Add(d);
                RiseDeviceFound(this, d);
            }
        }
    }
}
