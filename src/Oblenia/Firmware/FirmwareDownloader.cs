/*
 * Downloads firmware headers and binaries into memory. A subclass implements DownloadData to fill
 * _data, and also _crc for headers. Callers run it directly or through DownloadDataAsync, which
 * runs it on a background thread, keeps any exception for the Data getter to rethrow, and sets
 * _finished for WaitForFinish. The binary downloader reports each byte to the TransferProgress
 * delegate and cancels when that returns false. NetworkReader ties the web response to its reader
 * and closes the response on dispose.
 */
using System;
using Melvinor.Diagnostics;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace Oblenia.Firmware
{
    public abstract class FirmwareDownloader
    {
        public delegate bool TransferProgressHandler(long cnt, long total);
        public delegate void TransferCancelHandler();
        public TransferProgressHandler TransferProgress;

        private bool _cancelled = false;
        private ManualResetEvent _finished = new ManualResetEvent(false);
        private Thread _thAsync = null;
        private Exception _exAsync = null;

        public abstract void DownloadData(string url);

        protected ushort _crc;
        protected static Logger log = new Logger("FW-DLDR");
        protected byte[] _data;

        /// <returns>true - continue; false - cancel</returns>
        protected bool RiseTransferProgress(long cnt, long total)
        {
            // The transfer continues both when no handler is attached and when the handler throws,
            // because both cases fall through to return true.
            if (TransferProgress != null)
            {
                try
                {
                    return TransferProgress.Invoke(cnt, total);
                }
                catch (Exception)
                {
                }
            }
            return true;
        }

        private static WebResponse OpenConnection(string url)
        {
            return Melvinor.IO.Network.GetResponse(url);
        }

        /// <summary>
        /// Wraps the response stream in a GZipStream, so reads return decompressed bytes, while
        /// NetworkLength is still the response's ContentLength; the header downloader uses this
        /// reader.
        /// </summary>
        protected static NetworkReader GetPlainNetworkReader(string url)
        {
            WebResponse wr = OpenConnection(url);
            if (wr == null)
            {
                throw new WebException("Remote file is missing!");
            }
            Stream stream = wr.GetResponseStream();
            GZipStream zipper = new GZipStream(stream, CompressionMode.Decompress);
            BinaryReader jank = new BinaryReader(zipper);
            return new NetworkReader(wr, jank, wr.ContentLength);
        }
        /// <summary>
        /// Reads the raw response bytes with no decompression; FirmwareBinaryDownloader
        /// decompresses them itself after the full copy.
        /// </summary>
        protected static NetworkReader GetGZippedNetworkReader(string url)
        {
            WebResponse wr = OpenConnection(url);
            if (wr == null)
            {
                throw new WebException("Remote file is missing!");
            }
            Stream stream = wr.GetResponseStream();
            BinaryReader jank = new BinaryReader(stream);
            return new NetworkReader(wr, jank, wr.ContentLength);
        }

        public ushort CRC
        {
            get { return _crc; }
        }

        public byte[] Data
        {
            get
            {
                // After a failed async run, reading Data rethrows the stored exception instead of
                // returning bytes.
                if (_exAsync != null)
                {
                    throw _exAsync;
                }
                return _data;
            }
        }
        public void DownloadDataAsync(string url)
        {
            Thread th = new Thread(delegate()
            {
                try
                {
                    DownloadData(url);
                }
                catch (ThreadAbortException) { /* cancelled */ }
                catch (Exception ex)
                {
                    _exAsync = ex;
                }
                finally
                {
                    _finished.Set();
                    _thAsync = null;
                }
            });
            // _thAsync is assigned before Start, so CancelAsync can reach the thread from the
            // moment it runs.
            _thAsync = th;
            th.IsBackground = true;
            th.Name = "FW-Downloader";
            th.Start();
        }


        /// <summary>
        /// Marks the downloader cancelled, aborts a running async thread, and sets _finished so
        /// WaitForFinish callers are released even before the thread reaches its finally block.
        /// </summary>
        public void CancelAsync()
        {
            _finished.WaitOne(0);
            _cancelled = true;
            if (_thAsync != null)
                _thAsync.Abort();
            _finished.Set();
        }

        public bool IsAsyncCancelled
        {
            get { return _cancelled; }
        }

        public void WaitForFinish()
        {
            _finished.WaitOne();
        }

        /// <summary>
        /// Data flushes the writer before copying, so every byte written so far is included.
        /// </summary>
        protected class MemoryStorage //to store remote stream of bytes
        {
            private MemoryStream _ms;
            private BinaryWriter _bw;

            public MemoryStorage()
            {
                _ms = new MemoryStream();
                _bw = new BinaryWriter(_ms);
            }
            public long Length
            {
                get { return _ms.Length; }
            }
            public BinaryWriter BinaryWriter
            {
                get { return _bw; }
            }
            public byte[] Data
            {
                get
                {
                    _bw.Flush();
                    return _ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Disposing closes only the response and errors from Close are swallowed. Nulling it makes
        /// a second dispose, such as the one from the finalizer, do nothing.
        /// </summary>
        public class NetworkReader : IDisposable
        {
            private WebResponse _res;
            private BinaryReader _br;
            private long _network_length;

            public NetworkReader(WebResponse res, BinaryReader br, long network_length)
            {
                _res = res;
                _br = br;
                _network_length = network_length;
            }

            ~NetworkReader()
            {
                ((IDisposable)this).Dispose();
            }

            public BinaryReader BinaryReader
            {
                get { return _br; }
            }
            public long NetworkLength
            {
                get { return _network_length; }
            }


            #region IDisposable Members

            void IDisposable.Dispose()
            {
                try
                {
                    if (_res != null)
                    {
                        _res.Close();
                        _res = null;
                    }
                }
                catch (Exception) { }
            }

            #endregion
        }

        public interface ITransferProgressListener
        {
            /// <returns>true - continue; false - stop (cancel)</returns>
            bool Progress(System.Int64 cnt, System.Int64 total);

            event TransferCancelHandler Cancel;
        }
    }

    internal class FirmwareBinaryDownloader : FirmwareDownloader
    {
        /// <summary>
        /// A null or empty URL yields an empty array with no network access. Otherwise exactly
        /// NetworkLength compressed bytes are copied one at a time and then decompressed in memory
        /// into _data.
        /// </summary>
        public override void DownloadData(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                _data = new byte[0];
                return;
            }
            using (NetworkReader nw = GetGZippedNetworkReader(url))
            {
                BinaryReader rd = nw.BinaryReader;

                MemoryStorage tmp = new MemoryStorage();
                BinaryWriter bout = tmp.BinaryWriter;

                // When the response reports no length (-1), this loop copies nothing.
                for (long i = 0; i < nw.NetworkLength; i++)
                {
                    // In an async run this aborts the thread running this loop, and the
                    // ThreadAbortException is caught in DownloadDataAsync's thread body.
                    if (!RiseTransferProgress(i, nw.NetworkLength))
                    {
                        CancelAsync();
                    }
                    bout.Write(rd.ReadByte());
                }

                GZipStream unzipper = new GZipStream(new MemoryStream(tmp.Data), CompressionMode.Decompress);
                MemoryStorage tmp2 = new MemoryStorage();

                while (true)
                {
                    int b = unzipper.ReadByte();
                    if (b < 0) break;
                    tmp2.BinaryWriter.Write((byte)b);
                }

                _data = tmp2.Data;
            }
        }
    }

    internal class FirmwareHeaderDownloader : FirmwareDownloader
    {
        /// <summary>
        /// Reads a header laid out as a 16-bit CRC (kept in _crc), a 16-bit length that counts
        /// those first four bytes, the rest of that length, and then padding until 512 bytes have
        /// been read. For example, a length of 64 reads 60 more bytes and then 448, giving 512
        /// bytes. BinaryReader reads both numbers little-endian.
        /// </summary>
        public override void DownloadData(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                _data = new byte[0];
                return;
            }

            // Only URLs starting with http and having no query yet get the header request; for
            // example, a URL ending in fw.bin gains ?req=header.
            if (url.StartsWith("http") && !url.Contains("?"))
            {
                url = url + "?req=header";
            }

            using (NetworkReader nw = GetPlainNetworkReader(url))
            {
                BinaryReader rd = nw.BinaryReader;
                MemoryStorage tmp = new MemoryStorage();
                BinaryWriter tmp_wr = tmp.BinaryWriter;

                ushort crc = rd.ReadUInt16();
                _crc = crc;
                tmp_wr.Write((ushort)crc);

                // header length
                int sz = rd.ReadUInt16();
                tmp_wr.Write((ushort)sz);

                // rest of HD
                int rest = sz - 4;
                // A length below 4 makes rest negative, which ReadBytes rejects with
                // ArgumentOutOfRangeException.
                byte[] buf = rd.ReadBytes(rest);
                tmp_wr.Write(buf, 0, buf.Length);

                // read the remaining bytes up to the full header size
                for (int p = sz; p < 512; p++)
                {
                    // With a length of 512 or more this loop reads nothing, and _data has exactly
                    // the stated length.
                    tmp_wr.Write(rd.ReadByte());
                }

                _data = tmp.Data;
            }
        }
    }
}
