/*
 * Finds network handsets in two ways at once: a DynDns Request that lists devices, each then
 * checked by IP, and a multicast/broadcast discovery. Search starts both as background calls,
 * waits for both, then raises SearchFinished once. Static helpers find one device by serial
 * through either route (FindFast), or open a Handset at an address with an authorizer
 * (FastGetDeviceSafe). Abort sets a private event that the DynDns branch checks between its steps;
 * the multicast branch does not check it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Melvinor.Devices;
using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.IO.DynDns;
using System.Threading;
using Melvinor.Threading;
using ZALRIRO.Structs;

namespace Oblenia.Middleware
{
    public class DeviceFinderTcp : DeviceFinder
    {
        /// <summary>
        /// Both discovery timeouts are 15 * 1000 = 15000 ms and are passed straight to the query
        /// calls.
        /// </summary>
        private const int MAX_SEARCH_DURATION_DYNDNS = 15 * 1000;
        private const int MAX_SEARCH_DURATION_MULTICAST = 15 * 1000;
        static Logger log = new Logger("dfTcp");
        /// <summary>
        /// Kept apart from the base AbortFlag and reset by each StartSearch, so an earlier Abort
        /// does not cancel the next search.
        /// </summary>
        private ManualResetEvent abort = new ManualResetEvent(false);
        public override void StartSearch()
        {
            abort.Reset();
            ThreadUtils.InvokeAsync(Search);
        }

        public override void Abort()
        {
            base.Abort();
            abort.Set();
        }

        /// <summary>
        /// Returns null for an empty address. An address that does not already start with
        /// "oblenia-ip" is first passed through LinkAddress.FormatUri. Every exception is
        /// swallowed: the result is null if the Handset cannot be created, or a partly filled
        /// Device if a later read fails.
        /// </summary>
        public static ZALRIRO.Structs.Device FastGetDeviceSafe(string addr, IAuthorizer auth)
        {
            if (String.IsNullOrEmpty(addr)) return null;
            if (!addr.StartsWith("oblenia-ip"))
                addr = Melvinor.Devices.LinkAddress.FormatUri(addr);
            ZALRIRO.Structs.Device d = null;
            try
            {
                LinkAddress la = LinkAddress.FromString(addr);
                using (Handset h = new Handset(la.ToString()))
                {
                    // The authorizer is set before any capability is read, so every read below
                    // goes through it.
                    h.Driver.Authorizer = auth;
                    d = new ZALRIRO.Structs.Device();

                    UpdateEssentialDeviceInfo(d, h);
                    d.LastConnectionState = ConnSt.Success;
                    d.FriendlyName = String.IsNullOrEmpty(d.DectName) ? d.ProductName : d.DectName;
                }
            }
            catch (Exception)
            {
            }
            return d;
        }
        /// <summary>
        /// Queries all DynDns records and returns the first one whose serial matches and whose IP
        /// passes ValidateDevice, built as an oblenia-ip address on port 650. Returns null when the
        /// query returns null or no record qualifies.
        /// </summary>
        private static LinkAddress FindFastViaDD(string serial)
        {
            Request request = new Request();
            RecordCollection rc = request.QueryAllDevicesFast(MAX_SEARCH_DURATION_DYNDNS);
            if (rc == null) return null;
            foreach (Record r in rc)
            {
                if ((!String.IsNullOrEmpty(r.Serial)) && (r.Serial == serial))
                {
                    bool valid = Request.ValidateDevice(r.IP);
                    if (!valid) continue;
                    var la = LinkAddress.FromString(String.Format("{0}://{1}:{2}",
                        "oblenia-ip", r.IP, 650));
                    return la;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches serials the same way over the multicast discovery results, but with no
        /// validation step; the entry's Address is parsed as it is.
        /// </summary>
        private static LinkAddress FindFastViaMB(string serial)
        {
            var mbd = new MulticastBroadcastDiscoveryManager();

            var ea = mbd.SearchDevices(MAX_SEARCH_DURATION_MULTICAST);
            if (ea == null) return null;
            foreach (var ent in ea)
            {
                if ((!String.IsNullOrEmpty(ent.SerialNumber)) && (ent.SerialNumber == serial))
                {
                    var la = LinkAddress.FromString(ent.Address.ToString());
                    return la;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty serial, for a protocol other than DynDns or
        /// MulticastBroadcast, or when the chosen lookup throws.
        /// </summary>
        public static LinkAddress FindFast(Melvinor.Data.Products.ConnectionInterface protocol, string serial)
        {
            if (String.IsNullOrEmpty(serial)) return null;
            try
            {
                LinkAddress la = null;
                switch (protocol)
                {
                    case Melvinor.Data.Products.ConnectionInterface.DynDns:
                        la = FindFastViaDD(serial);
                        break;
                    case Melvinor.Data.Products.ConnectionInterface.MulticastBroadcast:
                        la = FindFastViaMB(serial);
                        break;
                }
                return la;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Runs both discoveries at once and raises SearchFinished only after WaitAll sees both
        /// finish. Devices are raised from worker threads as they are confirmed.
        /// </summary>
        void Search()
        {
            var tt = ThreadUtils.InvokeAsync(delegate
            {
                Request request = new Request();
                RecordCollection rc = null;
                Stopwatch sw = Stopwatch.StartNew();
                try
                {
                    // A query error leaves rc null, which ends this branch without raising
                    // anything.
                    rc = request.QueryAllDevicesFast(MAX_SEARCH_DURATION_DYNDNS);
                }
                catch (Exception)
                {
                }
                sw.Stop();

                if ((rc == null) || abort.WaitOne(0, false)) return;
                var hs = new List<IAsyncResult>();
                foreach (Record r in rc)
                {
                    ZALRIRO.Structs.Device d = new ZALRIRO.Structs.Device();
                    d.SerialNumber = r.Serial;
                    // Network hits are marked RequireAuth; no handset is opened here.
                    d.LastConnectionState = ConnSt.RequireAuth;
                    d.ProductName = r.Device;
                    d.FriendlyName = string.IsNullOrEmpty(r.VoipName)
                        ? r.Device : r.VoipName;
                    d.Url = Melvinor.Devices.LinkAddress.FromString(r.IP).ToString();

                    if (abort.WaitOne(0, false)) return;
                    // Copied to a local so that each validation delegate captures the IP of its
                    // own record.
                    string sz_ip = r.IP;
                    // Starts one validation call per record, all running in parallel. The device
                    // is raised only if ValidateDevice returns true and no abort arrived before or
                    // after the call.
                    var h = ThreadUtils.InvokeAsync(delegate
                        {
                            if (abort.WaitOne(0, false)) return;
                            var t1 = Request.ValidateDevice(sz_ip);
                            if (abort.WaitOne(0, false)) return;
                            if (t1) RiseDeviceFound(this, d);
                            return;
                        });
                    hs.Add(h);
                }
                var sw2 = Stopwatch.StartNew();
                // Waits for every validation, so this branch's handle, and therefore
                // SearchFinished, comes after all DynDns devices have been raised or dropped.
                foreach (var h in hs)
                    h.AsyncWaitHandle.WaitOne();
                sw2.Stop();
                return;
            }
            );

            // This branch raises every discovered entry, with no validation and no abort checks.
            var vv = ThreadUtils.InvokeAsync(delegate
            {
                var mbd = new MulticastBroadcastDiscoveryManager();

                var ea = mbd.SearchDevices(MAX_SEARCH_DURATION_MULTICAST);
                if (ea == null) return;
                foreach (var ent in ea)
                {
                    ZALRIRO.Structs.Device d = new ZALRIRO.Structs.Device();
                    d.SerialNumber = ent.SerialNumber;
                    d.LastConnectionState = ConnSt.RequireAuth;
                    d.ProductName = ent.ProductName;
                    d.FriendlyName = ent.ProductName;
                    d.Url = Melvinor.Devices.LinkAddress.FromString(ent.Address.ToString()).ToString();
                    RiseDeviceFound(this, d);
                }
                return;
            }
            );
            WaitHandle.WaitAll(new WaitHandle[]{tt.AsyncWaitHandle,vv.AsyncWaitHandle});
            RiseSearchFinished(this, EventArgs.Empty);
        }
    }
}
