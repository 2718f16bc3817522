/*
 * Reaches the handset's files and memory through the driver's OBEX client, setting the client's
 * current path before each request. File methods split an absolute path into a folder, which
 * becomes that path, and a leaf name, which is sent with the request. Listings, memory figures and
 * the dump are requested by object type or by application parameters. Application parameters in
 * replies are tag, length, value triples, and the AppParam helpers search them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Melvinor.Protocols.Obex;
using Melvinor.Protocols.Obex.Druid;

namespace Melvinor.Devices
{
    /// <summary>The handset's media folders.</summary>
    public static class FolderPath
    {
        public const string ClipPictures = "/Clip Pictures";
        public const string ScreenSavers = "/Pictures";
        public const string Ringtones = "/Sounds";
    }

    /// <summary>
    /// The handset's files over OBEX: folder listings, get, put, delete, move, and its memory.
    /// Paths are absolute, "/Pictures/a.jpg".
    /// </summary>
    public class FileSystem
    {
        private const string FolderListing = "x-obex/folder-listing";
        private const string MemoryDump = "x-melvinor/memory-dump";
        /// <summary>
        /// TagMemory tags both the memory request and its answer; MemoryTotal or MemoryFree is the
        /// one-byte value of the request.
        /// </summary>
        private const byte TagMemory = 0x32;
        private const byte TagId = 0x01;
        private const byte MemoryTotal = 0x01;
        private const byte MemoryFree = 0x02;

        private readonly HandsetDriver _driver;

        internal FileSystem(HandsetDriver driver)
        {
            _driver = driver;
        }

        #region Files

        public byte[] GetFile(string path)
        {
            return GetFile(path, null, null);
        }

        public byte[] GetFile(string path, ObexClient.ProgressHandler progress, object param)
        {
            ObexClient obex = InFolderOf(path);
            // InFolderOf has already set the folder, so only the leaf is named: for
            // "/Pictures/a.jpg" the client sits in "/Pictures" and gets "a.jpg".
            return obex.Get(LeafOf(path), null, null, progress, param, null);
        }

        /// <summary>Writes a file; gives the id the handset gave it, or null.</summary>
        public string PutFile(string path, byte[] data, ObexClient.ProgressHandler progress, object param)
        {
            ObexClient obex = InFolderOf(path);
            List<byte[]> ap = new List<byte[]>();
            obex.Put(LeafOf(path), data, progress, param, ap);
            // Only the first parameter block is searched; no block, or no id tag in it, gives
            // null.
            return ap.Count > 0 ? AppParam(ap[0], TagId) : null;
        }

        public void DelFile(string path)
        {
            // In OBEX, a PUT with no body deletes the named object.
            InFolderOf(path).Put(LeafOf(path), null, null, null, null);
        }

        public void MovFile(string source, string dest)
        {
            InFolderOf(source).Move(LeafOf(source), dest);
        }

        public bool ExistsFile(string path)
        {
            string leaf = LeafOf(path);
            // Lists the whole parent folder; names are compared with ==, so the match is exact and
            // case-sensitive.
            return EntryCollection.FromXml(GetFolderXml(FolderOf(path))).Exists(delegate(Entry e) { return e.Name == leaf; });
        }

        #endregion

        #region Folders

        /// <summary>The folder listing as the handset sends it (x-obex/folder-listing XML).</summary>
        public byte[] GetFolderRaw(string path)
        {
            ObexClient obex = _driver.Obex;
            obex.SetPathAbsolute(path);
            return obex.Get(null, FolderListing, null, null, null, null);
        }

        public XmlDocument GetFolderXml(string path)
        {
            return Utils.GetXmlFromObexData(GetFolderRaw(path));
        }

        #endregion

        #region Memory

        public int GetFreeSpace()
        {
            return GetMemory(MemoryFree);
        }

        public int GetTotalSpace()
        {
            return GetMemory(MemoryTotal);
        }

        /// <summary>The handset's memory image (handset image), where Caps.GetFeatureDump() tells it gives one.</summary>
        public byte[] GetDump(ObexClient.ProgressHandler progress, object param)
        {
            ObexClient obex = _driver.Obex;
            obex.SetPath(null);
            return obex.Get(null, MemoryDump, null, progress, param, null);
        }

        private int GetMemory(byte which)
        {
            ObexClient obex = _driver.Obex;
            obex.SetPath(null);
            List<byte[]> ap = new List<byte[]>();
            obex.Get(null, null, new byte[] { TagMemory, 0x01, which }, null, null, ap);
            // The first block holding TagMemory gives the figure; when no block holds it, an
            // ObexException is thrown.
            foreach (byte[] a in ap)
            {
                byte[] v = AppParamBytes(a, TagMemory);
                if (v != null)
                    return ObexClient.ReadInt(v);
            }
            throw new ObexException(0, "No memory information");
        }

        #endregion

        #region Helpers

        private ObexClient InFolderOf(string path)
        {
            ObexClient obex = _driver.Obex;
            obex.SetPathAbsolute(FolderOf(path));
            return obex;
        }

        private static string FolderOf(string path)
        {
            int i = path.LastIndexOf('/');
            // "/Pictures/a.jpg" gives "/Pictures"; "/a.jpg" (slash at index 0) and "a.jpg" (no
            // slash) both give the root "/".
            return i <= 0 ? "/" : path.Substring(0, i);
        }

        private static string LeafOf(string path)
        {
            // With no slash LastIndexOf gives -1, so the whole string is the leaf.
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>A value of application parameters (tag, length, value ...).</summary>
        internal static byte[] AppParamBytes(byte[] ap, byte tag)
        {
            // Each entry is tag, length, value, so the next tag lies 2 + length bytes on. For
            // {0x05, 0x01, 0x09, 0x01, 0x02, 0x41, 0x42} and tag 0x01, the first entry is skipped
            // and {0x41, 0x42} is returned. An absent tag, or a tag with no length byte after it,
            // ends the loop with null.
            for (int i = 0; i + 1 < ap.Length; i += 2 + ap[i + 1])
            {
                if (ap[i] == tag)
                {
                    byte[] v = new byte[ap[i + 1]];
                    Array.Copy(ap, i + 2, v, 0, v.Length);
                    return v;
                }
            }
            return null;
        }

        internal static string AppParam(byte[] ap, byte tag)
        {
            byte[] v = AppParamBytes(ap, tag);
            return v == null ? null : Encoding.UTF8.GetString(v);
        }

        #endregion
    }
}
