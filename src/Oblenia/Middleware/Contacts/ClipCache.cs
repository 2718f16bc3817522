/*
 * Keeps a local folder of copies of the handset's clip picture files, keyed by the file id the
 * handset reports, so clip data can be read, matched by content, created and deleted without
 * fetching each file again. The handset's folder listing is loaded once into `_dir` through
 * `HsDir`; that load also saves the raw listing and deletes cached copies that no longer match it.
 * The indexer serves a cached copy when its size matches the listing entry, and otherwise
 * downloads the file and caches it. Content matching compares lengths first and then MD5 hashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melvinor.Devices;
using Melvinor.Diagnostics;
using static Melvinor.Devices.FileSystem;
using Melvinor.Protocols.Obex;
using Melvinor.Protocols.Obex.Druid;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace Oblenia.Middleware.Contacts
{
    public class ClipCache
    {
        readonly Handset _hs;
        readonly string _uid;
        static Logger log = new Logger("CLIPS");
        EntryCollection _dir;
        string _path;
        
        /// <summary>
        /// Hashes data with MD5 and returns the 16-byte digest as 32 uppercase hex characters, two
        /// per byte (a byte of 10 becomes "0A"). It is used only for equality tests between two
        /// blobs.
        /// </summary>
        public static string ComputeHash(byte[] data)
        {
            MD5 algo = System.Security.Cryptography.MD5.Create();
            data = algo.ComputeHash(data);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
            {
                sb.AppendFormat("{0:X2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns a list of clip names of the current hs.
        /// </summary>
        public List<string> HsNames
        {
            // Loads the handset listing through `HsDir` if it is not yet loaded, then returns each
            // entry's name in listing order.
            get
            {
                List<string> list = new List<string>();
                foreach (Entry e in HsDir)
                {
                    list.Add(e.Name);
                }
                return list;
            }
        }

        public ClipCache(string uid, Handset h, string path)
        {
            _hs = h;
            _uid = uid;
            _path = path;
        }
        /// <summary>
        /// Path of ClipCache folder.
        /// </summary>
        public string CachePath
        {
            get
            {
                // Each `uid` gets its own subfolder under the base path, so caches for different
                // ids do not share files.
                return Path.Combine(_path, _uid);
            }
        }

        string CreatePcPathFromFileId(string id)
        {
            // Cached copies are named by handset file id plus ".clip"; `GetFileId` reverses this.
            return Path.Combine(CachePath, id + ".clip");
        }

        string CreateHsPathFromFileName(string name)
        {
            // Handset paths for reading and deleting are built from the entry name, not the file
            // id.
            return FolderPath.ClipPictures + "/" + name;
        }

        string CreateHsPathFromFileId(string fid)
        {
            // Builds a handset path by file id under the "luid" subfolder of the clip pictures
            // folder.
            return FolderPath.ClipPictures + "/luid/" + fid;
        }

        FileInfo[] CachedFiles
        {
            get
            {
                DirectoryInfo di = new DirectoryInfo(CachePath);
                // Reads the cache folder, so the folder must already exist; callers reach this
                // after `HsDir` or the indexer has created it.
                return di.GetFiles("*.clip");
            }
        }

        string GetFileId(FileInfo fi)
        {
            // Takes the text before the first dot, so "123.clip" gives "123".
            string[] ss = fi.Name.Split(new char[] { '.' });
            return ss[0];
        }

        /// <summary>
        /// Called from `HsDir` right after a fresh listing is parsed. It deletes each cached copy
        /// whose id is missing from the listing or whose length differs from the listed size, so
        /// that the indexer's size check never serves a stale file.
        /// </summary>
        void ValidateCache()
        {
            foreach (FileInfo fi in CachedFiles)
            {
                Entry e = HsDir.FindById(GetFileId(fi));
                bool delete = e == null;
                if (!delete)
                {
                    if (fi.Length != e.Size)
                    {
                        delete = true;
                    }
                }
                if (delete)
                {
                    File.Delete(fi.FullName);
                }
            }
        }

        /// <summary>
        /// Looks only in the local cache folder and does not touch the handset. It returns the
        /// first cached file with the same length and MD5 hash, or null for null data or no match.
        /// </summary>
        public FileInfo FindCachedFileByData(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            FileInfo result = null;
            string hash = ComputeHash(data);
            foreach (FileInfo fi in CachedFiles)
            {
                // The length check skips reading and hashing files that cannot match.
                if (fi.Length == data.Length)
                {
                    byte[] data2 = File.ReadAllBytes(fi.FullName);
                    string hash2 = ComputeHash(data2);
                    if (hash2 == hash)
                    {
                        result = fi;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Scans the handset listing and returns the first entry with equal size and equal MD5
        /// hash. Reading each candidate goes through the indexer, so it may download the file and
        /// write it into the cache.
        /// </summary>
        public Entry FindHsFileByData(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            Entry result = null;
            string hash = ComputeHash(data);
            foreach (Entry ed in HsDir)
            {
                if (ed.Size == data.Length)
                {
                    byte[] data2 = this[ed.FileId];
                    string hash2 = ComputeHash(data2);
                    if (hash2 == hash)
                    {
                        result = ed;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the handset file id for content already on the handset, or null. If a match is
        /// found but has no cached copy, the given data is written as that copy.
        /// </summary>
        public string FindFileByData(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            string hash = ComputeHash(data);
            Entry found = FindHsFileByData(data);
            if (found == null)
            {
                return null;
            }
            FileInfo fi = new FileInfo(CreatePcPathFromFileId(found.FileId));
            if (!fi.Exists)
            {
                File.WriteAllBytes(fi.FullName, data);
            }
            return found.FileId;
        }

        public void RemoveFromCacheAndDevice(string fid)
        {
            // A miss may mean the loaded listing is out of date, so `_dir` is cleared and `HsDir`
            // reloads it from the handset before a second lookup.
            Entry fid2 = HsDir.FindById(fid);
            if (fid2 == null)
            {
                _dir = null;
                fid2 = HsDir.FindById(fid);
            }
            if (fid2 != null)
            {
                _hs.FileSystem.DelFile(CreateHsPathFromFileName(fid2.Name));
                // Removes the entry from the in-memory listing as well, so later lookups match the
                // handset without another reload.
                Entry itf = _dir.FindById(fid);
                _dir.Remove(itf);
            }
            // The local copy is deleted even when the handset has no such entry.
            FileInfo fi = new FileInfo(CreatePcPathFromFileId(fid));
            if (fi.Exists)
            {
                File.Delete(fi.FullName);
            }
        }

        /// <summary>
        /// Returns the file id for the data, or null if any step throws. Content already on the
        /// handset is reused by its id and nothing is uploaded. Otherwise the data is put under
        /// `name`, and the new entry is added to the loaded listing so that later lookups find it.
        /// In both cases the data is written as the cached copy.
        /// </summary>
        public string CreateFile(string name, byte[] data)
        {
            try
            {
                Entry e = FindHsFileByData(data);
                string fid = e == null ? _hs.FileSystem.PutFile(CreateHsPathFromFileName(name), data, null, null) : e.FileId;
                if (e == null)
                {
                    // The entry records the data length as its size, which is what the indexer
                    // compares against the cached file.
                    _dir.Add(new Entry(name, Entry.Enum.File, data.Length, DateTime.Now, "RWD", "RWD", fid));
                }
                FileInfo fi = new FileInfo(CreatePcPathFromFileId(fid));
                Directory.CreateDirectory(CachePath);
                File.WriteAllBytes(fi.FullName, data);
                return fid;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the content of a handset file by id, or null for a null or empty id or an id not
        /// in the listing. The cached copy is used only when its length equals the listed size.
        /// Otherwise the file is downloaded by name and overwrites the cached copy.
        /// </summary>
        public byte[] this[string fid]
        {
            get
            {
                if (string.IsNullOrEmpty(fid))
                {
                    return null;
                }
                EntryCollection dir = HsDir;
                Directory.CreateDirectory(CachePath);
                FileInfo fi = new FileInfo(CreatePcPathFromFileId(fid));
                Entry ee = HsDir.FindById(fid);
                if (ee == null)
                {
                    return null;
                }
                if (fi.Exists && fi.Length == ee.Size)
                {
                    return File.ReadAllBytes(fi.FullName);
                }
                byte[] data = _hs.FileSystem.GetFile(FolderPath.ClipPictures + "/" + ee.Name);
                File.WriteAllBytes(fi.FullName, data);
                return data;
            }
        }

        /// <summary>
        /// The handset listing is fetched once and reused until `_dir` is set to null. Loading
        /// stores the raw reply as "dir.raw" in the cache folder, parses it as XML into entries,
        /// then runs `ValidateCache`.
        /// </summary>
        EntryCollection HsDir
        {
            get
            {
                if (_dir == null)
                {
                    byte[] data = _hs.FileSystem.GetFolderRaw(FolderPath.ClipPictures);
                    Directory.CreateDirectory(CachePath);
                    File.WriteAllBytes(Path.Combine(CachePath, "dir.raw"), data);
                    XmlDocument xml = Utils.GetXmlFromObexData(data);
                    _dir = EntryCollection.FromXml(xml);
                    ValidateCache();
                }
                return _dir;
            }
        }
    }
}
