/*
 * Exchanges length-prefixed UTF-8 strings with a local TCP server. Built from a path, it asks a
 * named pipe of that name for the server's port with "get-port", caches the port per path in a
 * static table, and connects to localhost on it. Each frame is a 4-byte length in machine byte
 * order followed by the bytes. Invoke writes one request and reads one reply, and returns the
 * plain string "ERROR" on any failure.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Melvinor.IO;

namespace Melvinor.Contacts
{
    public class RemoteStringClient : IDisposable
    {
        private class PipeServerSwitch
        {
            private Hashtable ht = new Hashtable();

            /// <summary>
            /// Only non-zero ports are cached, so a path whose lookup failed is queried again on
            /// every access. A found port is kept for the life of the process.
            /// </summary>
            public int this[string path]
            {
                get {
                    var port = ht[path];
                    if (port == null) {
                        var found = GetPort(path);
                        if (found != 0)
                            ht[path] = found;
                        port = found;
                    }
                    return port == null ? 0 : (int)port;
                }
            }

            private int GetPort(string path)
            {
                int port = 0;
                using (var cli = new NamedPipeStringClient(path)) {
                    var sport = cli.Invoke("get-port");
                    // A reply beginning with "ERROR", such as the pipe client's failure reply or a
                    // dispatcher error text, maps to 0, the "not found" value; so does any
                    // non-numeric reply.
                    if (sport.StartsWith("ERROR"))
                        return 0;
                    if (!Int32.TryParse(sport, out port))
                        return 0;
                }
                return port;
            }
        }

        private static PipeServerSwitch ServerCache = new PipeServerSwitch();

        private TcpClient _cli;
        private BinaryReader _reader;
        private BinaryWriter _writer;

        public RemoteStringClient(string path)
        {
            var port = ServerCache[path];
            if (port == 0)
                throw new ArgumentException("Path not found: " + path);

            Connect(new TcpClient("localhost", port));
        }

        private void Connect(TcpClient cli)
        {
            _cli = cli;
            var stm = _cli.GetStream();
            _reader = new BinaryReader(stm);
            _writer = new BinaryWriter(stm);
        }

        public RemoteStringClient(TcpClient cli)
        {
            Connect(cli);
        }

        public void Dispose()
        {
            if (_cli != null)
                _cli.Close();
        }

        /// <summary>
        /// Total time budget in milliseconds for write retries.
        /// </summary>
        private static int toWrite = 10 * 1000;

        public void WriteString(string text)
        {
            Exception rx = null;
            var sw = Stopwatch.StartNew();

            // A failed write is retried every 500 ms until 10 seconds have passed, and each retry
            // re-encodes and writes the whole frame. Once the time runs out, the last exception is
            // rethrown.
            while (sw.ElapsedMilliseconds < toWrite)
            {
                try
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    _writer.Write(BitConverter.GetBytes(bytes.Length));
                    _writer.Write(bytes);
                }
                catch (Exception ex)
                {
                    Thread.Sleep(500);
                    rx = ex;
                    continue;
                }
                return;
            }
            sw.Stop();
            if (rx != null) {
                throw rx;
            }
        }

        public string ReadString()
        {
            // A length of zero or less yields an empty string without reading further. At end of
            // stream ReadBytes returns fewer than 4 bytes, and ToInt32 then throws.
            var len = BitConverter.ToInt32(_reader.ReadBytes(4), 0);
            if (len <= 0) return string.Empty;

            var bytes = new Byte[len];
            bytes = _reader.ReadBytes(len);
            return Encoding.UTF8.GetString(bytes);
        }

        public string Invoke(string package)
        {
            try
            {
                var sw = Stopwatch.StartNew();

                WriteString(package);
                string reply = this.ReadString();

                sw.Stop();

                return reply;

            }
            catch (Exception)
            {
                return "ERROR";
            }
        }
    }
}
