/*
 * Copies the web folder from HandsetStandIn.TestDir into a new temp folder and serves it with
 * python3's http.server, bound to loopback on a system-chosen port. The constructor reads the
 * server's output until it reports its port, then Url builds addresses from that port. Write
 * replaces served files, so later requests see the new content. Firmware builds the binaries the
 * tests compare against. Dispose ends the server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Melvinor;

namespace QuickSync.Tests
{
    /// <summary>
    /// Serves a copy of stubs/web (the vendor's web server) with python3's http.server on 127.0.0.1 and a free port.
    /// </summary>
    public sealed class WebStandIn : IDisposable
    {
        private readonly Process _p;

        public WebStandIn()
        {
            // A fresh GUID folder for each instance, so one instance's Write calls do not affect
            // another.
            Dir = Path.Combine(Path.GetTempPath(), "web-" + Guid.NewGuid().ToString("N"));
            string from = Path.Combine(HandsetStandIn.TestDir, "web");
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Drops the source folder and its separator to get the path relative to it.
                string to = Path.Combine(Dir, f.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            // -u keeps Python's output unbuffered, so the startup line with the port arrives at
            // once; port 0 lets the system choose.
            _p = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1 --directory \"" + Dir + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            var port = new ManualResetEvent(false);
            _p.OutputDataReceived += (s, e) =>
            {
                // Data is null when the output stream ends, which never counts as a match.
                Match m = e.Data == null ? Match.Empty : Regex.Match(e.Data, @" port (\d+)");
                if (m.Success)
                {
                    Port = int.Parse(m.Groups[1].Value);
                    port.Set();
                }
            };
            // Standard error is read and thrown away, so that a full pipe cannot block the server.
            _p.ErrorDataReceived += delegate { };
            _p.BeginOutputReadLine();
            _p.BeginErrorReadLine();
            // If no port line arrives within 20 seconds, the constructor throws and the server
            // process is left to the caller.
            if (!port.WaitOne(20000))
                throw new TimeoutException("http.server did not start");
        }

        public string Dir { get; private set; }
        public int Port { get; private set; }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + Port + "/" + path;
        }

        public void Write(string path, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(Dir, path), data);
        }

        /// <summary>A firmware binary as stubs/web holds it: header "product;version;size", CRC-16 of the header and of the whole.</summary>
        public static byte[] Firmware(string product, string version)
        {
            // 512-byte header area, 4096-byte body and a 2-byte trailing CRC: 4610 bytes in all.
            int total = 512 + 4096 + 2;
            byte[] text = Encoding.ASCII.GetBytes(product + ";" + version + ";" + total);
            byte[] b = new byte[total];
            // A fixed seed gives the same body bytes on every call, so two calls with equal
            // arguments return equal arrays.
            new Random(9).NextBytes(b);
            // Example: "SL400H;02.60;4610" is 17 ASCII bytes, so cnt is 21. It is stored low byte
            // first at offsets 2 and 3, and the text starts at offset 4.
            int cnt = 4 + text.Length;
            Array.Clear(b, 0, 512);
            b[2] = (byte)cnt;
            b[3] = (byte)(cnt >> 8);
            text.CopyTo(b, 4);
            // The header CRC covers cnt - 2 bytes from offset 2, which is offsets 2 to 20 in the
            // example, and is stored at 0 and 1. The last CRC covers everything before the final
            // two bytes.
            PutCrc(b, 0, Crc16.ComputeChecksum(0x55AA, b, 2, cnt - 2));
            PutCrc(b, total - 2, Crc16.ComputeChecksum(0x55AA, b, 0, total - 2));
            return b;
        }

        private static void PutCrc(byte[] b, int at, ushort crc)
        {
            // Low byte first.
            b[at] = (byte)crc;
            b[at + 1] = (byte)(crc >> 8);
        }

        public static byte[] Gzip(byte[] data)
        {
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
                gz.Write(data, 0, data.Length);
            // The GZipStream is disposed before ToArray, so the compressed data is complete;
            // MemoryStream.ToArray still works after the stream is closed.
            return ms.ToArray();
        }

        public void Dispose()
        {
            // Kill throws if the process has already exited; that case is ignored.
            try { _p.Kill(); } catch (Exception) { }
            _p.Dispose();
            try { Directory.Delete(Dir, true); } catch (Exception) { }
        }
    }
}
