/*
 * Holds tar archives in memory and writes them. TarDumbStream copies every file member into a byte
 * array when it is constructed, keyed by name without regard to case, so later lookups never touch
 * the source stream. A later member with the same name replaces an earlier one. TarDumbWriter adds
 * members one at a time and finishes the archive when disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Tar;

namespace Melvinor.IO
{
    /// <summary>
    /// A tar archive read whole at start (e.g. Media/Products/products.tar): look up a member, read it as a stream.
    /// </summary>
    public class TarDumbStream
    {
        private readonly Dictionary<string, byte[]> _members = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public TarDumbStream(Stream tar)
        {
            using (TarInputStream tis = new TarInputStream(tar, Encoding.UTF8))
            {
                TarEntry e;
                while ((e = tis.GetNextEntry()) != null)
                {
                    if (e.IsDirectory)
                        continue;
                    MemoryStream ms = new MemoryStream();
                    tis.CopyEntryContents(ms);
                    _members[e.Name] = ms.ToArray();
                }
            }
        }

        public bool Exists(string name)
        {
            return _members.ContainsKey(name);
        }

        public Stream SeparateStream(string name)
        {
            byte[] data;
            if (!_members.TryGetValue(name, out data))
                throw new FileNotFoundException(name);
            // Each call gets its own read-only stream over the stored bytes, with its own
            // position.
            return new MemoryStream(data, false);
        }
    }

    /// <summary>Writes members to a tar archive (the error report); the stream under it stays open.</summary>
    public class TarDumbWriter : IDisposable
    {
        private readonly TarOutputStream _tar;

        public TarDumbWriter(Stream s)
        {
            _tar = new TarOutputStream(s, Encoding.UTF8);
            // Closing the tar leaves the caller's stream open.
            _tar.IsStreamOwner = false;
        }

        public void Put(string name, byte[] data)
        {
            TarEntry e = TarEntry.CreateTarEntry(name);
            // The size goes into the member's header, so it has to be set before PutNextEntry.
            e.Size = data.Length;
            e.ModTime = DateTime.Now;
            _tar.PutNextEntry(e);
            _tar.Write(data, 0, data.Length);
            _tar.CloseEntry();
        }

        public void Dispose()
        {
            _tar.Close();
        }
    }
}
