using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.IO.Bluetooth;

namespace Melvinor.Devices
{
    /// <summary>Opens the data link to a handset at one address.</summary>
    public interface IDataLinkProvider
    {
        /// <summary>The address as a URI; for a link found by serial number, the address it was found at.</summary>
        string URI { get; }

        Stream CreateLink();
    }

    /// <summary>
    /// Link providers by scheme: TCP for oblenia-ip, a serial port for oblenia-sp, the Bluetooth radio for oblenia-bt,
    /// the serial port that holds a serial number for oblenia-dv.
    /// </summary>
    public static class LinkProvider
    {
        private static Logger log = new Logger("Link");

        public const int ConnectTimeout = 5000;

        public static IDataLinkProvider Create(string uri)
        {
            LinkAddress la = LinkAddress.FromString(uri);
            switch (la.Protocol)
            {
                case LinkAddress.SchemeIP:
                    return new Tcp(la);
                case LinkAddress.SchemeSerial:
                    return new Serial(la);
                case LinkAddress.SchemeBluetooth:
                    return new Bluetooth(la);
                case LinkAddress.SchemeDevice:
                    return new BySerialNumber(la);
                default:
                    throw new ArgumentException("Unknown link: " + uri);
            }
        }

        #region Providers

        private abstract class Provider : IDataLinkProvider
        {
            protected readonly LinkAddress _la;

            protected Provider(LinkAddress la)
            {
                _la = la;
            }

            public virtual string URI
            {
                get { return _la.ToString(); }
            }

            public abstract Stream CreateLink();
        }

        private class Tcp : Provider
        {
            public Tcp(LinkAddress la) : base(la)
            {
            }

            public override Stream CreateLink()
            {
                string[] hp = _la.Address.Split(':');
                int port = hp.Length > 1 ? int.Parse(hp[1]) : LinkAddress.DefaultTcpPort;
                return Connect(hp[0], port);
            }
        }

        private class Serial : Provider
        {
            public Serial(LinkAddress la) : base(la)
            {
            }

            public override Stream CreateLink()
            {
                SerialPort sp = new SerialPort(_la.Address, 115200, Parity.None, 8, StopBits.One);
                sp.Handshake = Handshake.None;
                try
                {
                    sp.Open();
                }
                catch (IOException ex)
                {
                    // a pseudo-terminal (a handset linked with socat) takes no modem signals: use it as a plain file
                    log.WriteInfo("{0}: {1}", _la.Address, ex.Message);
                    return new FileStream(_la.Address, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                }
                return sp.BaseStream;
            }
        }

        private class Bluetooth : Provider
        {
            public Bluetooth(LinkAddress la) : base(la)
            {
            }

            /// <summary>Throws BluetoothException.NotPaired while the handset is not paired.</summary>
            public override Stream CreateLink()
            {
                using (IBluetoothRadio radio = BTUtils.CreateDefaultRadio())
                {
                    if (radio == null || !radio.isValid)
                        throw new IOException("No Bluetooth radio");
                    using (IBluetoothDevice bt = radio.CreateDeviceFromAddr(_la.Address))
                    {
                        if (!bt.IsPaired)
                            throw BluetoothException.NotPaired;
                        return bt.OpenSerialLink();
                    }
                }
            }
        }

        /// <summary>Looks for the handset of a serial number on the Melvinor serial ports.</summary>
        private class BySerialNumber : Provider
        {
            private string _found;

            public BySerialNumber(LinkAddress la) : base(la)
            {
            }

            public override string URI
            {
                get { return _found ?? base.URI; }
            }

            public override Stream CreateLink()
            {
                foreach (string port in MelvinorVirtualPortEnumerator.GetActivePorts())
                {
                    string uri = LinkAddress.FromString(port).ToString();
                    try
                    {
                        using (Handset h = new Handset(uri))
                        {
                            if (h.Caps.Serial.ToString() != _la.Address)
                                continue;
                        }
                        _found = uri;
                        return Create(uri).CreateLink();
                    }
                    catch (Exception ex)
                    {
                        log.WriteInfo("{0}: {1}", port, ex.Message);
                    }
                }
                throw new IOException("No handset with serial " + _la.Address);
            }
        }

        #endregion

        public static Stream Connect(string host, int port)
        {
            TcpClient tc = new TcpClient();
            IAsyncResult ar = tc.BeginConnect(host, port, null, null);
            if (!ar.AsyncWaitHandle.WaitOne(ConnectTimeout))
            {
                tc.Close();
                throw new TimeoutException("Connect " + host + ":" + port);
            }
            tc.EndConnect(ar);
            tc.NoDelay = true;
            return tc.GetStream();
        }
    }
}
