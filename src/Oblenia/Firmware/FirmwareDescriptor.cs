/*
 * Resolves firmware headers and binaries for one firmware URL, all through the shared
 * FirmwareManager instance. GetHeader and GetBinaryByHeaderSource try header sources in the given
 * order and stop at the first that works. GetBinaryByHeader reuses a stored local binary only when
 * its leading bytes equal the header, and fetches the remote one otherwise. IsNewFirmwarePublished
 * compares the stored header with the remote one and stores the remote one when they differ, so
 * the next check returns false until the remote header changes again. FirmwareCollection hands out
 * one descriptor per URL, created on first lookup.
 */
using System;
using System.Collections.Generic;
using static Melvinor.Data.Products;
using Melvinor.Diagnostics;
using System.IO;

namespace Oblenia.Firmware
{
    public class FirmwareDescriptor
    {
        public string deviceType;
        public string fwUrl;

        public FirmwareDescriptor(string url)
        {
            fwUrl = url;
        }

        /// <summary>
        /// Returns the header from the first source that does not throw. When every source throws,
        /// the last exception is rethrown with throw ex, which resets its stack trace.
        /// </summary>
        public byte[] GetHeader(HeaderBinarySource[] source)
        {
            Exception ex = null;
            foreach (HeaderBinarySource src in source)
            {
                try
                {
                    return FirmwareManager.Instance.GetHeader(fwUrl, src);
                }
                catch (Exception e)
                {
                    ex = e;
                }
            }
            throw ex;
        }

        /// <summary>
        /// A null header skips the local check. The local binary is accepted only when it is at
        /// least as long as the header and starts with exactly the header's bytes; for example, a
        /// 512-byte header must equal bytes 0 to 511. Any exception while reading the local copy is
        /// swallowed and the remote binary is fetched instead.
        /// </summary>
        public byte[] GetBinaryByHeader(byte[] header, FirmwareDownloader.ITransferProgressListener transferListener)
        {
            if (header != null)
            {
                try
                {
                    byte[] bufLocal = FirmwareManager.Instance.GetLocalBinary(fwUrl);
                    if (bufLocal != null && bufLocal.Length >= header.Length)
                    {
                        bool ok = true;
                        for (int i = 0; i < header.Length; i++)
                        {
                            if (header[i] != bufLocal[i])
                            {
                                ok = false;
                                break;
                            }
                        }
                        if (ok)
                        {
                            // good firmware locally downloaded
                            return bufLocal;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            
            return FirmwareManager.Instance.GetRemoteBinary(fwUrl, transferListener);
        }

        /// <summary>
        /// A FirmwareUpdateException from the header read or from GetBinaryByHeader stops the loop
        /// and propagates. Any other exception moves on to the next source. The result is null when
        /// the array is empty or every source fails.
        /// </summary>
        public byte[] GetBinaryByHeaderSource(HeaderBinarySource[] source, FirmwareDownloader.ITransferProgressListener transferListener)
        {
            foreach (HeaderBinarySource src in source)
            {
                try
                {
                    byte[] header = FirmwareManager.Instance.GetHeader(fwUrl, src);
                    return GetBinaryByHeader(header, transferListener);
                }
                catch (FirmwareUpdateException)
                {
                    throw;
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        private static Logger log = new Logger("FW-DESC");

        public DateTime HeaderDownloadTimestamp
        {
            get { return FirmwareManager.Instance.GetHeaderDate(fwUrl); }
        }

        /// <summary>
        /// TryEnter with a zero timeout makes a concurrent check return false at once instead of
        /// waiting for the other thread's check; Exit runs only when the lock was taken.
        /// </summary>
        public bool IsNewFirmwarePublished
        {
            get
            {
                bool entered = false;
                try
                {
                    entered = System.Threading.Monitor.TryEnter(this, 0);
                    if (!entered) return false;
                    return PerformCheckForNewFirmware();
                }
                finally
                {
                    if (entered)
                        System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Reports new firmware only when a stored header exists, has the remote header's length
        /// and differs in at least one byte. A missing local file, a length mismatch or a failed
        /// remote read all give false. Local read errors other than FileNotFoundException reach the
        /// outer catch and also give false.
        /// </summary>
        private bool PerformCheckForNewFirmware()
        {
            bool isPublished = false;
            try
            {
                byte[] hdRemote = null;
                byte[] hdLocal = null;

                // read saved header
                try
                {
                    hdLocal = FirmwareManager.Instance.GetHeader(fwUrl, HeaderBinarySource.Local);
                }
                catch (FileNotFoundException) { }

                // read remote header
                try
                {
                    hdRemote = FirmwareManager.Instance.GetHeader(fwUrl, HeaderBinarySource.Url);
                }
                catch (Exception)
                {
                    return false;
                }

                // compare
                if (hdRemote != null)
                {
                    try
                    {
                        if (hdLocal != null && hdLocal.Length == hdRemote.Length)
                        {
                            for (int i = 0; i < hdRemote.Length; i++)
                            {
                                if (hdRemote[i] != hdLocal[i])
                                {
                                    isPublished = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch { }

                    // update header
                    if (isPublished)
                    {
                        // The stored remote header becomes the new baseline for the next
                        // comparison.
                        FirmwareManager.Instance.StoreHeader(fwUrl, hdRemote);
                    }
                    return isPublished;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The indexer getter creates a missing value with Create and stores it instead of throwing
    /// KeyNotFoundException. It hides the base indexer with new, so this only applies when the
    /// object is used through this type; through a Dictionary reference the base indexer runs.
    /// </summary>
    public abstract class AutoDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
        abstract public TValue Create(TKey key);
        new public TValue this[TKey key]
        {
            get
            {
                TValue value;
                if (!TryGetValue(key, out value))
                { // auto create
                    value = Create(key);
                    base.Add(key, value);
                }
                return value;
            }
            set
            {
                if (base.ContainsKey(key))
                {
                    base[key] = value;
                }
                else
                {
                    base.Add(key, value);
                }
            }
        }
    }

    /// <summary>
    /// Reading collection[url] for an unseen URL creates and keeps a FirmwareDescriptor for it.
    /// </summary>
    public class FirmwareCollection : AutoDictionary<string, FirmwareDescriptor>
    {
        public override FirmwareDescriptor Create(string url)
        {
            return new FirmwareDescriptor(url);
        }
    }
}
