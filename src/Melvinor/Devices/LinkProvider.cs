using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
                    return new Terminal(_la.Address);
                }
                return sp.BaseStream;
            }
        }

        /// <summary>
        /// A pseudo-terminal as a plain file. The read of a closed link can't be woken, so it would take the answers
        /// meant for the next link: the file stays open, the links read it in turn under one lock and what the reader
        /// of a closed link still gets once a newer link is open is left to that one (before, it is the old link's).
        /// Writes go through a stream of their own: a read flushes its stream's buffer, so a command being written
        /// beside a read on one stream was sent twice.
        /// </summary>
        private class Terminal : Stream
        {
            private class Shared
            {
                public FileStream File, Out;
                public byte[] Left;
                public int Newest;
            }

            private static readonly Dictionary<string, Shared> Open = new Dictionary<string, Shared>();
            private readonly string _path;
            private readonly Shared _t;
            private readonly int _number;
            private volatile bool _closed;

            public Terminal(string path)
            {
                _path = path;
                lock (Open)
                {
                    if (!Open.TryGetValue(path, out _t))
                        Open[path] = _t = new Shared { File = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1),
                            Out = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1) };
                    _number = ++_t.Newest;
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (_t)
                {
                    if (_closed)
                        throw new ObjectDisposedException(_path);
                    int n = 0;
                    if (_t.Left != null)
                    {
                        n = Math.Min(count, _t.Left.Length);
                        Array.Copy(_t.Left, 0, buffer, offset, n);
                        _t.Left = n < _t.Left.Length ? _t.Left.Skip(n).ToArray() : null;
                        return n;
                    }
                    try
                    {
                        n = _t.File.Read(buffer, offset, count);
                    }
                    finally
                    {
                        if (n <= 0)
                            Drop();
                    }
                    if (_closed)
                    {
                        if (_t.Newest != _number)
                            _t.Left = buffer.Skip(offset).Take(n).ToArray();
                        throw new ObjectDisposedException(_path);
                    }
                    return n;
                }
            }

            /// <summary>The terminal is gone (socat ended): the next link opens it anew.</summary>
            private void Drop()
            {
                lock (Open)
                {
                    if (Open.ContainsKey(_path) && Open[_path] == _t)
                        Open.Remove(_path);
                }
                _t.File.Dispose();
                _t.Out.Dispose();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                if (_closed)
                    throw new ObjectDisposedException(_path);
                _t.Out.Write(buffer, offset, count);
            }

            protected override void Dispose(bool disposing)
            {
                _closed = true;
                base.Dispose(disposing);
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { _t.Out.Flush(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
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
