/*
 * Connects the application to a handset. It builds a list of candidate link addresses from four
 * sources: the device's last URL, its product's connection interfaces, and per-device and app-wide
 * extra connection points. It then tries each candidate in turn until one answers with the
 * expected serial number. On success it refreshes the device's capabilities, URL and connection
 * state, may run a quick firmware update check, and saves the device list; failures go to the
 * progress notification. A nested authorizer supplies Bluetooth pairing and network PINs through
 * dialogs. A static constructor starts a background thread that polls a server to keep an
 * internet-availability flag current.
 */
namespace ZALRIRO.UI
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;
    using Melvinor.Collections;
    using static Melvinor.Data.Products;
    using Melvinor.Devices;
    using Melvinor.Diagnostics;
    using Melvinor.Exceptions;
    using Melvinor.IO;
    using Melvinor.IO.Bluetooth;
    using Melvinor.Threading;
    using Oblenia.Middleware;
    using Oblenia.Wording;
    using ZALRIRO.Structs;
    using InternalDB.Interfaces;

    public class Hardware
    {
        #region Types

        /// <summary>
        /// Answers pairing and network-PIN requests from a HandsetDriver for one device by showing
        /// dialogs. InternalConnectToDevice shares one instance across all candidate links in an
        /// attempt, so _lastAuth carries over between them.
        /// </summary>
        public class ObleniaAuthorizer : IAuthorizer
        {
            #region Public

            public ObleniaAuthorizer(Device d)
            {
                this._device = d;
            }

            /// <summary>
            /// Shows the pairing dialog modally and turns any result other than OK into an
            /// exception. That fails the connection attempt on the current link.
            /// </summary>
            public void PerformBluetoothPairing(IDataLinkProvider cp)
            {
                using (FormBthPair f = new FormBthPair(this._device))
                {
                    if (f.ShowDialog() != DialogResult.OK)
                    {
                        throw new Exception("Fail!");
                    }
                }
            }

            /// <summary>
            /// Hands out the PIN stored for this serial number when it differs from the last one
            /// returned. If the stored PIN equals _lastAuth, the method falls through to the dialog
            /// instead of repeating the same PIN.
            /// </summary>
            public string QueryNetworkAuthorization(IDataLinkProvider cp)
            {
                UserActionConfig.Connection cc = new UserActionConfig.Connection(this._device.SerialNumber);
                string auth = cc.SystemPIN;
                if (!string.IsNullOrEmpty(auth))
                {
                    // Example: with a stored PIN "1234", the first call records and returns
                    // "1234". A second call finds _lastAuth equal to "1234" and opens FormTcpAuth.
                    if (this._lastAuth != auth)
                    {
                        this._lastAuth = auth;
                        return auth;
                    }
                }
                using (FormTcpAuth f = new FormTcpAuth())
                {
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        auth = f.AuthPIN;
                        this._lastAuth = auth;
                        // Writing the entered PIN back makes it the stored PIN for later
                        // connections to this serial number.
                        cc.SystemPIN = auth;
                        return auth;
                    }
                }
                // Cancelling the dialog ends in this exception, so the driver gets no PIN.
                throw new Exception("FormTcpAuth failed!");
            }

            #endregion

            #region Private          

            private Device _device;
            private string _lastAuth;

            #endregion
        }

        /// <summary>
        /// Bit flags that choose which optional checks apply once a handset answers. Values combine
        /// with bitwise OR and are tested with masks in InternalConnectToDevice.
        /// </summary>
        [Flags]
        public enum Sanity
        {
            NothingSpecial = 0,
            /// <summary>
            /// When set, a handset whose connection state is anything other than NotConnected is
            /// still accepted. Without it, such a handset fails the attempt with the emergency
            /// message.
            /// </summary>
            AllowConnectionToHandsetInEmergency = 1,
            AllowPerformingQuickUpdateCheck = 2,
            NotifyAboutWrongProfileSelected = 4
        }

        #endregion

        #region Init

        /// <summary>
        /// Runs once before Hardware is first used. The thread is a background thread, so it does
        /// not keep the process alive. Because _internetAccess starts false and the poll sleeps
        /// first, HasInternetAccess reads false for at least the first 60 seconds.
        /// </summary>
        static Hardware()
        {
            Hardware._thInternetAccess = new Thread(Hardware.JobInternetAccess);
            Hardware._thInternetAccess.IsBackground = true;
            Hardware._thInternetAccess.Start();
        }

        #endregion

        #region Public

        /// <summary>
        /// Connects over Bluetooth to d.BthAddr and copies the handset's reported serial, product
        /// name and firmware version into the record, then saves the device list. Exceptions from
        /// pairing or the AT exchange propagate to the caller, and the using block disposes the
        /// driver.
        /// </summary>
        public static void FixBluetoothDevice(Device d)
        {
            IDataLinkProvider cp = LinkProvider.Create(d.BthAddr);
            using (HandsetDriver cd = new HandsetDriver(cp))
            {
                cd.Authorizer = new ObleniaAuthorizer(d);
                Handset ch = new Handset(cd);
                // A plain AT command exercises the link before the capability values are read.
                cd.InvokeAT("AT");
                d.SerialNumber = ch.Caps.Serial.Value.ToString();
                d.ProductName = ch.Caps.ProductName.Value.ToString();
                d.FirmwareVersion = ch.Caps.FirmwareVersion.Value.ToString();
                if (string.IsNullOrEmpty(d.FriendlyName))
                {
                    // Falls back to the Bluetooth address as the display name when none was set.
                    d.FriendlyName = d.BthAddr;
                }
                d.Url = cd.Channel.URI;
                d.LastConnectionState = ConnSt.Success;
                Program.SerializeDevices();
            }
        }

        /// <summary>
        /// This overload enables the quick update check and the wrong-profile notification but not
        /// emergency connections.
        /// </summary>
        public static HandsetDriver ConnectToDevice(ManualResetEvent flagAbort, Device d, IProgressNotification progress)
        {
            return Hardware.ConnectToDevice(flagAbort, d, progress, Sanity.AllowPerformingQuickUpdateCheck | Sanity.NotifyAboutWrongProfileSelected);
        }

        /// <summary>
        /// Whenever the abort flag is set at exit, whether by return or exception, the progress
        /// sink gets 100%, a cancellation message and a Cancelled finish. WaitOne(0, false) only
        /// tests the flag and does not block.
        /// </summary>
        public static HandsetDriver ConnectToDevice(ManualResetEvent flagAbort, Device d, IProgressNotification progress, Sanity sanity)
        {
            try
            {
                return InternalConnectToDevice(flagAbort, d, progress, sanity);
            }
            finally
            {
                if (flagAbort.WaitOne(0, false) && progress != null)
                {
                    progress.OnProgress(100.0f);
                    progress.OnMessage(Oblenia.Wording.CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Warning);
                    progress.OnFinish(FinishResult.Cancelled);
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns a driver whose handset serial matches d.SerialNumber, or null on abort,
        /// emergency refusal or when no candidate works. All candidates are gathered first and then
        /// tried in order. The caller owns the returned driver and must dispose it.
        /// </summary>
        private static HandsetDriver InternalConnectToDevice(ManualResetEvent flagAbort, Device d, IProgressNotification progress, Sanity sanity)
        {
            if (progress == null)
            {
                // A DummyProgress stands in so that later calls need no null checks.
                progress = new DummyProgress();
            }

            string s = d.SerialNumber;
            bool enableBth = true;
            bool? isSupportedBth = null;
            List<LinkAddress> la = new List<LinkAddress>();
            Products.ConnectionInterface[] productInterfaces = Products.GetProductInterface(d);
            // Adds active USB virtual ports for products with a USB interface; every other
            // interface kind hits default and is skipped.
            foreach (Products.ConnectionInterface x in productInterfaces)
            {
                switch (x)
                {
                    default:
                        continue;
                    case Products.ConnectionInterface.USB:
                        {
                            string[] names = MelvinorVirtualPortEnumerator.GetActivePorts();
                            foreach (string name in names)
                            {
                                la.Add(LinkAddress.FromString(name));
                            }
                        }
                        break;
                }
            }
            {
                {
                    // Puts the device's last URL in the list only if its transport looks usable
                    // now. Bluetooth passes while enableBth is true, a serial port only if it
                    // currently exists, and an IP address only if some network interface is up.
                    LinkAddress ep = LinkAddress.FromString(d.Url);
                    switch (ep.Protocol)
                    {
                        case "oblenia-bt":
                            if (enableBth) la.Add(ep);
                            break;
                        case "oblenia-sp":
                            if (SerialPortDescriptorCollection.Exists(ep.Address)) la.Add(ep);
                            break;
                        case "oblenia-ip":
                            if (Hardware.HasNetworkAccess) la.Add(ep);
                            break;
                        default:
                            break;
                    }

                    // Adds addresses derived from the product's interfaces. These are USB ports,
                    // an oblenia-bt address built from BthAddr, and an oblenia-dv address built
                    // from the serial number, which is resolved later by device discovery.
                    foreach (Products.ConnectionInterface x in productInterfaces)
                    {
                        switch (x)
                        {
                            default:
                                continue;
                            case Products.ConnectionInterface.USB:
                                {
                                    string[] names = MelvinorVirtualPortEnumerator.GetActivePorts();
                                    foreach (string name in names)
                                    {
                                        la.Add(LinkAddress.FromString(name));
                                    }
                                }
                                break;
                            case Products.ConnectionInterface.BTH:
                                if (enableBth && !string.IsNullOrEmpty(d.BthAddr))
                                {
                                    la.Add(LinkAddress.FromString(string.Format("{0}://{1}", "oblenia-bt", d.BthAddr)));
                                }
                                break;
                            case Products.ConnectionInterface.TCP:
                                if (Hardware.HasNetworkAccess)
                                {
                                    la.Add(LinkAddress.FromString(string.Format("{0}://{1}", "oblenia-dv", s)));
                                }
                                break;
                        }
                    }

                    // Converts each candidate to its string form through LinkAddress.ToString, so
                    // later entries from config are added in the same format.
                    UniqueList<string> names2 = new UniqueList<string>();
                    foreach (LinkAddress x in la)
                    {
                        names2.Add(x.ToString());
                    }

                    // Connection points configured for this serial number are added without any
                    // filtering.
                    UserActionConfig.Connection wcc = new UserActionConfig.Connection(d.SerialNumber);
                    foreach (string x in wcc.AdditionalConnectionPoints)
                    {
                        names2.Add(LinkAddress.FromString(x).ToString());
                    }

                    // App-wide connection points are kept only when the device's known caps
                    // include a matching interface. With no caps recorded, every one of them is
                    // kept.
                    Caps c = d.Caps;
                    UserActionConfig.App wac = new UserActionConfig.App();
                    foreach (string x in wac.AdditionalConnectionPoints)
                    {
                        LinkAddress xa = LinkAddress.FromString(x);
                        bool doQuery = false;

                        if (c != null)
                        {
                            switch (xa.Protocol)
                            {
                                case "oblenia-bt":
                                    doQuery = c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.Bluetooth);
                                    break;
                                case "oblenia-sp":
                                    // A vendor virtual port needs that interface. Any other serial
                                    // port is accepted for devices that have a Bluetooth or
                                    // serial-port interface.
                                    if (MelvinorVirtualPortEnumerator.IsMelvinorPort(xa.Address))
                                    {
                                        doQuery = c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.MelvinorVirtualSerialPort);
                                        break;
                                    }
                                    else
                                    {
                                        doQuery = c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.Bluetooth) ||
                                            c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.SerialPort);
                                        break;
                                    }
                                case "oblenia-ip":
                                    doQuery = c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.Network);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            doQuery = true;
                        }

                        if (doQuery)
                        {
                            names2.Add(xa.ToString());
                        }
                    }

                    // pairedAddresses holds addresses already tried, so each address is attempted
                    // once. errorDevices collects virtual ports where a different handset
                    // answered.
                    List<string> pairedAddresses = new List<string>();
                    List<string> errorDevices = new List<string>();

                    // One authorizer serves all candidates, so a PIN entered on one link is
                    // remembered for the next.
                    IAuthorizer auth = new ObleniaAuthorizer(d);

                    foreach (string name in names2)
                    {
                        // The abort flag is checked only before each candidate; an attempt already
                        // under way is not interrupted here.
                        if (flagAbort.WaitOne(0, false))
                        {
                            return null;
                        }

                        LinkAddress uri = LinkAddress.FromString(name);

                        switch (uri.Protocol)
                        {
                            // An oblenia-dv entry carries the serial number and is resolved to a
                            // concrete address by the fast finder, using multicast or dynamic DNS
                            // depending on caps. Without caps the entry is dropped. With caps that
                            // have neither interface, the entry stays unresolved and is tried as
                            // it is.
                            case "oblenia-dv":
                                {
                                    if (c == null)
                                    {
                                        uri = null;
                                    }
                                    else if (c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.MulticastBroadcast))
                                    {
                                        uri = DeviceFinderTcp.FindFast(Melvinor.Data.Products.ConnectionInterface.MulticastBroadcast, uri.Address);
                                    }
                                    else if (c.HasConnectionInterface(Melvinor.Data.Products.ConnectionInterface.DynDns))
                                    {
                                        uri = DeviceFinderTcp.FindFast(Melvinor.Data.Products.ConnectionInterface.DynDns, uri.Address);
                                    }
                                }
                                break;
                            case "oblenia-bt":
                                {
                                    // Bluetooth radio presence is queried at most once per call
                                    // and cached in isSupportedBth; without a radio, every
                                    // Bluetooth entry is dropped.
                                    if (!isSupportedBth.HasValue)
                                    {
                                        isSupportedBth = Hardware.HasBluetoothInterface;
                                    }

                                    if (!isSupportedBth.Value)
                                    {
                                        uri = null;
                                    }
                                }
                                break;
                            case "oblenia-sp":
                                break;
                        }

                        if (uri != null)
                        {
                            {
                                bool doDiscover = true;

                                // Compares addresses only, so an entry whose address was already
                                // tried under another protocol form is skipped.
                                foreach (string pa in pairedAddresses)
                                {
                                    if (pa == uri.Address)
                                    {
                                        doDiscover = false;
                                        break;
                                    }
                                }

                                if (doDiscover)
                                {
                                    pairedAddresses.Add(uri.Address);

                                    string suri = uri.ToString();

                                    progress.OnMessage(CommonWording.ABSYNC_HANDSETS_AUTOCONNECTION_TRYING_CONNECT + " " + LinkAddress.FromString(suri).Address, MessageType.Normal);

                                    // cd is not in a using block because it is returned on
                                    // success; every failure path disposes it explicitly.
                                    IDataLinkProvider cp = LinkProvider.Create(suri);
                                    HandsetDriver cd = new HandsetDriver(cp);
                                    try
                                    {
                                        cd.Authorizer = auth;
                                        Handset ch = new Handset(cd);

                                        // Bluetooth can become unresponsive if to many commands are send at the same time
                                        // so we retry it if we got a TimeoutException
                                        bool isTimeoutException = true;
                                        // Tries ATZ up to three times, setting InsideObex after
                                        // each timeout before the next try. A busy exception stops
                                        // retrying without counting as a timeout, so caps are
                                        // still read. Three timeouts raise a TimeoutException,
                                        // which the outer catch turns into moving on to the next
                                        // candidate.
                                        for (int i = 0; i < 3; i++)
                                        {
                                            try
                                            {
                                                cd.InvokeAT("ATZ");
                                                isTimeoutException = false;
                                                break;
                                            }
                                            catch (TimeoutException)
                                            {
                                                cd.AT.Macros.InsideObex = true;
                                            }
                                            catch (NetworkDeviceBusyException)
                                            {
                                                isTimeoutException = false;
                                                progress.OnMessage(Oblenia.Wording.CommonWording.TRANSPORT_IDLE_MODE, MessageType.Warning, UserHelpContext.TSP_ERROR_TransportIsIdle);
                                                break;
                                            }
                                        }
                                        if (isTimeoutException)
                                        {
                                            throw new TimeoutException();
                                        }

                                        // Only a handset reporting the expected serial is
                                        // accepted; any other serial goes to the wrong-profile
                                        // branch.
                                        string sn = ch.Caps.Serial.ToString();
                                        if (sn == s)
                                        {
                                            Melvinor.Protocols.AT.Struct.ConnectionInterface cs = ch.Caps.Connection.LiveValue as Melvinor.Protocols.AT.Struct.ConnectionInterface;
                                            // s3 is true when the handset reports a connection
                                            // state other than NotConnected; the code treats this
                                            // as emergency mode.
                                            bool s3 = cs != null && cs.State != Melvinor.Protocols.AT.Struct.ConnectionInterface.StateEnum.NotConnected;

                                            bool cite = ((sanity & Sanity.AllowConnectionToHandsetInEmergency) == Sanity.AllowConnectionToHandsetInEmergency);
                                            // Without the emergency flag, this ends the whole call
                                            // with Failed and returns null, and the remaining
                                            // candidates are not tried.
                                            if (s3 && !cite)
                                            {
                                                progress.OnMessage(Oblenia.Wording.CommonWording.HSUPD_EMERGENCY_MODE_DETECTED, MessageType.Warning, UserHelpContext.EMERGENCY_MODE);
                                                progress.OnFinish(FinishResult.Failed, UserHelpContext.EMERGENCY_MODE);
                                                ThreadUtils.Dispose<HandsetDriver>(ref cd);

                                                d.LastConnectionState = ConnSt.Emergency;
                                                Program.SerializeDevices();
                                                return null;
                                            }

                                            string pn = ch.Caps.ProductName.ToString();
                                            string fw = ch.Caps.FirmwareVersion.ToString();
                                            object x = ch.Caps.Multimedia.LiveValue;
                                            // Builds fresh caps from the product name and firmware
                                            // version, then fills them from the handset where
                                            // needed.
                                            Caps c2 = new Caps(pn, fw);

                                            // Multimedia caps are read from the handset only when
                                            // the product declares the _Live multimedia type and a
                                            // value comes back.
                                            if (c2.HasMultimediaType(MultimediaType._Live))
                                            {
                                                object o = ch.Caps.Multimedia.Value;
                                                if (o != null)
                                                {
                                                    c2.UpdateMultimediaCaps(o);
                                                }
                                            }

                                            // Size fields equal to the marker "$LV" are replaced
                                            // by live values queried with AT^WPPS. A null reply
                                            // becomes an empty string through the helper ToString.
                                            if (c2.SizeClip == "$LV")
                                            {
                                                c2.SizeClip = Hardware.ToString(cd.InvokeAT("AT^WPPS CLIP"));
                                            }
                                            if (c2.SizeScreen == "$LV")
                                            {
                                                c2.SizeScreen = Hardware.ToString(cd.InvokeAT("AT^WPPS SCR"));
                                            }

                                            d.Caps = c2;

                                            // The quick check runs only when its flag is set, the
                                            // handset is not in emergency mode and the product
                                            // supports firmware update. In that case the firmware
                                            // URL is saved before any check.
                                            bool s1 = ((sanity & Sanity.AllowPerformingQuickUpdateCheck) == Sanity.AllowPerformingQuickUpdateCheck);
                                            if (s1 && !s3 && d.Caps.HasFeatures(Melvinor.Data.Products.Features.FirmwareUpdate))
                                            {
                                                // s2 limits the check to products supporting it over
                                                // Bluetooth or to vendor virtual ports; otherwise ur
                                                // stays false.
                                                bool s2 = d.Caps.HasFeatures(Melvinor.Data.Products.Features.QucViaBluetooth) || MelvinorVirtualPortEnumerator.IsMelvinorPort(uri.Address);
                                                bool ur = false;
                                                string d0 = ch.Caps.FirmwareUrl.ToString();
                                                d.FirmwareUrl = d0;
                                                Program.SerializeDevices();

                                                if (s2)
                                                {
                                                    UserActionConfig.Firmware wcfw = new UserActionConfig.Firmware(d.SerialNumber);
                                                    // A network check runs only when the last one is
                                                    // older than the configured interval; otherwise the
                                                    // stored UpdateRequired is reused. Example: with a
                                                    // one-day interval and a check two hours ago, no
                                                    // request is made.
                                                    if ((DateTime.Now - wcfw.LastQucDate) > SettingsSupport.TimeSpans.QueryUpdateCheck)
                                                    {
                                                        try
                                                        {
                                                            string updateUrl = SettingsSupport.PrepareFirmwareUrl(d0, d.ProductName);
                                                            if (!string.IsNullOrEmpty(updateUrl))
                                                            {
                                                                FirmwareUpdateManager fum = new FirmwareUpdateManager(updateUrl, s3);

                                                                wcfw.UpdateRequired = fum.QuickUpdateCheck(cd, false, progress, null);
                                                                ur = wcfw.UpdateRequired;
                                                            }
                                                        }
                                                        catch (UserAbortException)
                                                        {
                                                            // A user abort sets the flag, so the driver is still
                                                            // returned and then the wrapper reports
                                                            // cancellation. Other errors are swallowed and ur
                                                            // stays false.
                                                            flagAbort.Set();
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                    else
                                                    {
                                                        ur = wcfw.UpdateRequired;
                                                    }
                                                }

                                                if (ur)
                                                {
                                                    progress.OnMessage(Oblenia.Wording.CommonWording.HSUPD_THIS_HANDSET_CAN_BE_UPDATED, MessageType.Warning, UserHelpContext.HANDSET_NEW_FIRMWARE_AVAILABLE);
                                                }
                                            }

                                            // Saves the channel URI actually used, which the next
                                            // call places first among the candidates.
                                            d.Url = cd.Channel.URI;
                                            d.LastConnectionState = s3 ? ConnSt.Emergency : ConnSt.Success;
                                            Program.SerializeDevices();

                                            progress.OnMessage(Oblenia.Wording.CommonWording.UI_ST_CONNECTED, MessageType.Normal);
                                            return cd;
                                        }
                                        else
                                        {
                                            // Reports which handset answered instead, using its
                                            // saved friendly name when the serial is known and
                                            // otherwise its product name.
                                            Device d2 = Program.FindDeviceBySerial(sn);
                                            string fn = d2 != null ? d2.FriendlyName : ch.Caps.ProductName.ToString();
                                            string add = Melvinor.Devices.LinkAddress.FromString(suri).Address;
                                            progress.OnMessage(string.Format(Oblenia.Wording.CommonWording.UI_TEXT_DISCOVERING_FOUND, fn, add), MessageType.Normal);
                                            progress.OnMessage(Oblenia.Wording.CommonWording.UI_G_WRONGPROFILE, MessageType.Normal);

                                            ThreadUtils.Dispose<HandsetDriver>(ref cd);

                                            // Wrong handsets are counted only on vendor virtual
                                            // ports and only with the flag set; the count picks
                                            // the final message.
                                            bool isNwp = ((sanity & Sanity.NotifyAboutWrongProfileSelected) == Sanity.NotifyAboutWrongProfileSelected);
                                            if (isNwp && MelvinorVirtualPortEnumerator.IsMelvinorPort(uri.Address))
                                            {
                                                errorDevices.Add(uri.Address);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Any failure on this candidate, such as refused pairing
                                        // or timeout, disposes the driver, and the loop moves on
                                        // to the next one.
                                        ThreadUtils.Dispose<HandsetDriver>(ref cd);
                                    }
                                }
                            }
                        }
                    }

                    // Reached when no candidate succeeded. With no error devices the finish is
                    // Failed. Example: one error device gives WrongProfileFound with a use-anyway
                    // hint, while two or more point to the profiles window.
                    progress.OnProgress(100.0f);
                    progress.OnMessage(Oblenia.Wording.CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, UserHelpContext.HANDSET_NOT_FOUND);
                    if (errorDevices.Count == 0)
                    {
                        progress.OnFinish(FinishResult.Failed, UserHelpContext.HANDSET_NOT_FOUND);
                    }
                    else if (errorDevices.Count == 1)
                    {
                        progress.OnMessage(Oblenia.Wording.CommonWording.UI_G_WRONGPROFILE_USEDEVICEANYWAY, MessageType.Warning, UserHelpContext.ConnectionToIncompatibleProfileError);
                        progress.OnFinish(FinishResult.WrongProfileFound);
                    }
                    else
                    {
                        progress.OnMessage(Oblenia.Wording.CommonWording.UI_G_WRONGPROFILE_GOTOPROFILESWINDOW, MessageType.Warning, UserHelpContext.ConnectionToIncompatibleProfileError);
                        progress.OnFinish(FinishResult.WrongProfileFound);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Loops forever on the background thread, sending a HEAD request without redirects every
        /// period. Any response sets the flag true and any exception sets it false. HttpWebRequest
        /// raises error statuses as WebException, so they count as no access.
        /// </summary>
        private static void JobInternetAccess()
        {
            while (true)
            {
                int period = PERIOD_CHECK_INTERNET_ACCESS;
                Thread.Sleep(period * 1000);

                string url = Hardware._urlInternetAccess;
                try
                {
                    WebRequest wr = WebRequest.Create(url);
                    if (wr is HttpWebRequest)
                    {
                        HttpWebRequest wr2 = wr as HttpWebRequest;
                        wr2.AllowAutoRedirect = false;
                        wr2.Method = "HEAD";
                    }
                    using (wr.GetResponse())
                    {
                    }
                    Hardware._internetAccess = true;
                }
                catch (Exception)
                {
                    Hardware._internetAccess = false;
                }
            }
        }

        /// <summary>
        /// Poll interval in seconds.
        /// </summary>
        private const int PERIOD_CHECK_INTERNET_ACCESS = 60;
        private static Logger log = new Logger("HW");
        private static Thread _thInternetAccess;
        private static bool _internetAccess = false;
        /// <summary>
        /// Resolving "/" against the software URL keeps only the scheme, host and port, so the poll
        /// hits the site root.
        /// </summary>
        private static string _urlInternetAccess = new Uri(new Uri(SettingsSupport.SoftwareUrl), "/").AbsoluteUri; // the vendor's server, after the setting PCSW_VER_URL

        /// <summary>
        /// Calling this empty method triggers the static constructor if it has not run yet, which
        /// starts the polling thread.
        /// </summary>
        public static void Init()
        {
        }

        #region Helper

        /// <summary>
        /// Converts AT replies to text, turning null into an empty string.
        /// </summary>
        private static string ToString(object o)
        {
            if (o != null)
                return o.ToString();

            return string.Empty;
        }

        #endregion

        #endregion

        #region Platform

        public static bool HasNetworkAccess
        {
            get
            {
                // Reports only whether some network interface is up, not whether the handset or
                // the internet can be reached.
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            }
        }

        public static bool HasInternetAccess
        {
            get
            {
                // Last result of the poll, which can be up to one period old.
                return _internetAccess;
            }
        }

        public static bool HasBluetoothInterface
        {
            get
            {
                // Opens and disposes the default radio on every read; InternalConnectToDevice
                // caches the result for one call.
                using (IBluetoothRadio br = BTUtils.CreateDefaultRadio())
                {
                    return br.isValid;
                }
            }
        }

        public static bool HasUsbDriver
        {
            get
            {
                return true;
            }
        }

        public static bool HasPSU
        {
            get
            {
                // True only on mains power; Offline and Unknown both give false.
                return SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Online;
            }
        }

        #endregion
    }
}
