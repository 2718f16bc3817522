using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Melvinor.Protocols.Obex.Druid
{
    /// <summary>A file or folder of an OBEX folder listing.</summary>
    public class Entry
    {
        public enum Enum
        {
            File,
            Folder
        }

        /// <summary>An entry as a folder listing gives it; kind and time are not kept.</summary>
        public Entry(string name, Enum kind, long size, DateTime modified, string userPerm, string groupPerm, string fileId)
        {
            Name = name;
            Size = size;
            FileId = fileId;
            IsReadOnly = !string.IsNullOrEmpty(userPerm) && userPerm.IndexOf('W') < 0;
        }

        public string Name { get; private set; }
        public long Size { get; private set; }
        /// <summary>The id the handset gave the file (its "id" attribute), the name where it gives none.</summary>
        public string FileId { get; private set; }
        /// <summary>The user may not change or delete it (no "W" in its user permissions).</summary>
        public bool IsReadOnly { get; private set; }
    }

    public class EntryCollection : List<Entry>
    {
        public Entry FindById(string fileId)
        {
            return Find(delegate(Entry e) { return e.FileId == fileId; });
        }

        /// <summary>The entries of an x-obex/folder-listing document.</summary>
        public static EntryCollection FromXml(XmlDocument xml)
        {
            EntryCollection c = new EntryCollection();
            foreach (XmlNode n in xml.DocumentElement.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null || (e.Name != "file" && e.Name != "folder"))
                    continue;
                string name = e.GetAttribute("name");
                string size = e.GetAttribute("size");
                string id = e.GetAttribute("id");
                c.Add(new Entry(name, e.Name == "file" ? Entry.Enum.File : Entry.Enum.Folder, size.Length > 0 ? long.Parse(size) : 0,
                    DateTime.MinValue, e.GetAttribute("user-perm"), e.GetAttribute("group-perm"), id.Length > 0 ? id : name));
            }
            return c;
        }
    }

    public static class Utils
    {
        /// <summary>A folder listing as XML; its DTD is not fetched.</summary>
        public static XmlDocument GetXmlFromObexData(byte[] data)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlReaderSettings xs = new XmlReaderSettings();
            xs.DtdProcessing = DtdProcessing.Ignore;
            using (XmlReader r = XmlReader.Create(new MemoryStream(data), xs))
                doc.Load(r);
            return doc;
        }
    }
}
