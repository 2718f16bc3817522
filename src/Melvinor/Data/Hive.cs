/*
 * Keeps a tree of Entry nodes, each holding a payload, a modified time and string-keyed children,
 * and saves it to a directory as three files: a gzipped BinaryFormatter image (.gz), a gzipped XML
 * dump (.xml.gz) and an indented text dump (.txt). SerializeToFile first copies the current files
 * to .bak, then writes new ones. DeserializeFromFile tries the XML file and then the binary file,
 * falls back to the .bak pair, and rewrites the main files when the backup worked. If every
 * attempt fails, it deletes all six files and returns an empty root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Melvinor.Diagnostics;
using System.IO.Compression;
using System.Xml;

namespace Melvinor.Data {
  public class Hive {
    private static Logger log = new Logger("Hive");

    /// <summary>
    /// Simple assembly style leaves version details out of recorded assembly names; Deserialize
    /// uses the same settings so the two stay compatible.
    /// </summary>
    public static void Serialize(Stream s, object o) {
      var bf = new BinaryFormatter();
      bf.AssemblyFormat = FormatterAssemblyStyle.Simple;
      bf.TypeFormat = FormatterTypeStyle.XsdString;
      bf.Serialize(s, o);
    }

    /// <summary>
    /// The writer is flushed but not disposed, so the caller's stream stays open until the caller's
    /// own using block closes it.
    /// </summary>
    public static void SerializeShadow(Stream s, object o) {
      TextWriter tw = new StreamWriter(s);
      TextShadow shadow = new TextShadow(tw);
      shadow.Dump(o as Entry);
      tw.Flush();
    }

    public static void SerializeXml(Stream s, object o) {
      TextWriter tw = new StreamWriter(s);
      XmlShadow shadow = new XmlShadow(tw);
      shadow.Dump(o as Entry);
      tw.Flush();
    }

    /// <summary>
    /// Returns null when the stream holds an object that is not an Entry.
    /// </summary>
    public static Entry Deserialize(Stream s) {
      var bf = new BinaryFormatter();
      bf.AssemblyFormat = FormatterAssemblyStyle.Simple;
      bf.TypeFormat = FormatterTypeStyle.XsdString;
      return bf.Deserialize(s) as Entry;
    }

    /// <summary>
    /// File.Copy throws when the source is missing, or when the target exists and overwrite is
    /// false; the exception is discarded, so no backup is made in those cases.
    /// </summary>
    public static void SafeCopy(string path, string fn, bool overwrite) {
      try {
        File.Copy(Path.Combine(path, fn), Path.Combine(path, fn + ".bak"), overwrite);
      } catch (Exception) { }
    }

    public static void SafeDelete(string path, string fn) {
      try {
        File.Delete(Path.Combine(path, fn));
      } catch (Exception) { }
    }

    public static void SerializeToFile(string path, string fn, Entry entry) {
      try {
        Directory.CreateDirectory(path);
        // Copying with overwrite turns the previous save into the backup before the main files are
        // truncated, so a failed write still leaves the last good version in .bak.
        SafeCopy(path, fn + ".gz", true);
        SafeCopy(path, fn + ".xml.gz", true);
        SafeCopy(path, fn + ".txt", true);
        using (var fh = File.Open(Path.Combine(path, fn + ".gz"), FileMode.Create)) {
          using (var gs = new GZipStream(fh, CompressionMode.Compress)) {
            using (var bs = new System.IO.BufferedStream(gs, 8192)) {
              Serialize(bs, entry);
              bs.Flush();
            }
          }
        }
        using (var fh = File.Open(Path.Combine(path, fn + ".txt"), FileMode.Create)) {
          SerializeShadow(fh, entry);
        }
        using (var fh = File.Open(Path.Combine(path, fn + ".xml.gz"), FileMode.Create)) {
          using (var gs = new GZipStream(fh, CompressionMode.Compress)) {
            using (var bs = new System.IO.BufferedStream(gs, 8192)) {
              SerializeXml(gs, entry);
            }
          }
        }
        // Without overwrite, these only create a .bak where none exists yet, for example on a
        // first save.
        SafeCopy(path, fn + ".gz", false);
        SafeCopy(path, fn + ".xml.gz", false);
        SafeCopy(path, fn + ".txt", false);
      } catch (Exception) { }
    }

    /// <summary>
    /// Any failure on the main files leads to the backups, and a failure there too leads to a fresh
    /// Entry with a null payload.
    /// </summary>
    public static Entry DeserializeFromFile(string path, string fn) {
      try {
        return InternalDeserializeFromFile(path, fn, false);
      } catch (Exception) {
        try {
          Entry entry = InternalDeserializeFromFile(path, fn, true);
          SerializeToFile(path, fn, entry);
          // SerializeToFile began by copying the unreadable main files over .bak, so these copies
          // put the freshly written files back into the backups.
          SafeCopy(path, fn + ".gz", true);
          SafeCopy(path, fn + ".xml.gz", true);
          SafeCopy(path, fn + ".txt", true);
          return entry;
        } catch (Exception) {
          SafeDelete(path, fn + ".gz");
          SafeDelete(path, fn + ".xml.gz");
          SafeDelete(path, fn + ".txt");
          SafeDelete(path, fn + ".gz.bak");
          SafeDelete(path, fn + ".xml.gz.bak");
          SafeDelete(path, fn + ".txt.bak");
          return new Entry(null);
        }
      }
    }

    /// <summary>
    /// Each format's failure is discarded so the next can be tried; the final exception tells the
    /// caller that neither file could be read.
    /// </summary>
    private static Entry InternalDeserializeFromFile(string path, string fn, bool fromBackup) {
      string fileName;
      try {
        fileName = Path.Combine(path, fn + ".xml.gz" + (fromBackup ? ".bak" : ""));
        return DeserializeFromXmlFile(fileName);
      } catch (Exception) { }
      try {
        fileName = Path.Combine(path, fn + ".gz" + (fromBackup ? ".bak" : ""));
        using (var fh = File.Open(fileName, FileMode.Open)) {
          using (var gs = new GZipStream(fh, CompressionMode.Decompress)) {
            return Deserialize(gs);
          }
        }
      } catch (Exception) { }
      throw new ArgumentException("Cannot deserialize....");
    }

    /// <summary>
    /// Writes each entry as "dt:" and "pv:" lines, then each child as a "#: 'key'" line followed by
    /// that child indented three more spaces; for example, a root with child a gives dt, pv, #:
    /// 'a', then "   dt: …".
    /// </summary>
    public class TextShadow {
      private TextWriter tw;
      private void SafeDump(Entry e, string ind) {
        tw.WriteLine("{1}dt: {0}", e.modified, ind);
        tw.WriteLine("{1}pv: \"{0}\"", ((e.payload != null) ? e.payload.ToString() : "<null>"), ind);
      }
      private void DumpIt(Entry e, string ind) {
        SafeDump(e, ind);
        foreach (var child in e.values) {
          tw.WriteLine("{1}#: '{0}'", child.Key, ind);
          DumpIt(child.Value, ind + "   ");
        }
      }
      public TextShadow(TextWriter tw) {
        this.tw = tw;
      }
      public void Dump(Entry e) {
        DumpIt(e, String.Empty);
      }
    }

    /// <summary>
    /// Each entry becomes a nested &lt;e&gt; element with attributes h (key, left out for the
    /// root), m (modified) and p (payload text, left out when null).
    /// </summary>
    public class XmlShadow {
      private XmlWriter xw;
      public XmlShadow(TextWriter tw) {
        var sets = new XmlWriterSettings();
        sets.Indent = true;
        sets.IndentChars = "   ";
        xw = XmlWriter.Create(tw, sets);
      }
      private void SafeDump(string key, Entry e) {
        if (key != null) {
          xw.WriteAttributeString("h", key);
        }
        xw.WriteAttributeString("m", e.modified.ToString());
        if (e.payload != null) {
          xw.WriteAttributeString("p", e.payload.ToString());
        }
      }
      private void DumpIt(string key, Entry e) {
        xw.WriteStartElement("e");
        SafeDump(key, e);
        foreach (var child in e.values) {
          DumpIt(child.Key, child.Value);
        }
        xw.WriteEndElement();
      }
      public void Dump(Entry e) {
        DumpIt(null, e);
        xw.Flush();
      }
    }

    /// <summary>
    /// A null payload keeps modified at DateTime.MinValue. The get and set properties return this
    /// object through the two interfaces, so calls chain like e.get["a"].set["b"] = 5.
    /// </summary>
    [Serializable]
    public class Entry : GetEntry, SetValue {
      public object payload;
      public Entry() : this(null) {
      }
      public DateTime modified = DateTime.MinValue;
      public Dictionary<string, Entry> values = new Dictionary<string, Entry>();
      public Entry(object v) {
        UpdatePayload(v);
      }
      public void UpdatePayload(object v) {
        payload = v;
        modified = (v != null) ? DateTime.Now : DateTime.MinValue;
      }
      public GetEntry get {
        get { return this; }
      }
      public SetValue set {
        get { return this; }
      }
      /// <summary>
      /// Keys pass through ToString, so 1 and "1" name the same child. Reading a missing key
      /// creates and stores an empty child, so a read builds the path it walks.
      /// </summary>
      Entry GetEntry.this[object key] {
        get {
          string k = key.ToString();
          Entry entry = null;
          if (!values.TryGetValue(k, out entry)) {
            entry = new Entry(null);
            values.Add(k, entry);
          }
          return entry;
        }
      }
      /// <summary>
      /// Assigning null removes an existing child with its whole subtree and ignores a missing one.
      /// Assigning non-null updates an existing child's payload and time, keeping its children, or
      /// adds a new leaf.
      /// </summary>
      object SetValue.this[object key] {
        set {
          string k = key.ToString();
          if (values.ContainsKey(k)) {
            if (value == null) {
              values.Remove(k);
              return;
            }
            values[k].UpdatePayload(value);
            return;
          }
          if (value != null) {
            values.Add(k, new Entry(value));
          }
        }
      }
    }

    public interface GetEntry {
      Entry this[object key] { get; }
    }

    public interface SetValue {
      object this[object key] { set; }
    }

    /// <summary>
    /// Rebuilds the tree from reader depth. cur is the entry that new elements attach to, e is the
    /// last entry created, and the stack holds the ancestors of cur.
    /// </summary>
    private static Entry DeserializeFromXmlFile(string fn) {
      Entry cur = null, root = null;
      Stack<Entry> parent = new Stack<Entry>();
      Entry e = null;
      using (var fh = File.Open(fn, FileMode.Open)) {
        using (var gs = new GZipStream(fh, CompressionMode.Decompress)) {
          XmlReader r = XmlReader.Create(gs);
          while (r.Read()) {
            if (r.IsStartElement()) {
              string modified = r["m"];
              string key = r["h"];
              string payload = r["p"];
              // Descending one level pushes cur and makes the previous element the parent. Trace:
              // root at depth 0, child at depth 1 (push null, cur=root), grandchild at depth 2
              // (push root, cur=child).
              if (parent.Count < r.Depth) {
                parent.Push(cur);
                cur = e;
              }
              Entry n = new Entry();
              if (root == null) {
                root = n;
              }
              e = n;
              try {
                // m was written with the current culture's ToString; an unparsable value becomes
                // the load time.
                n.modified = DateTime.Parse(modified);
              } catch {
                n.modified = DateTime.Now;
              }
              // Payloads come back only as strings, and an empty one stays null.
              if (!String.IsNullOrEmpty(payload)) {
                n.payload = payload;
              }
              if (!String.IsNullOrEmpty(key)) {
                // A repeated key makes Add throw, which fails the XML load so the binary file is
                // tried next.
                cur.values.Add(key, n);
              }
            } else {
              // Leaf entries are written as empty elements and give no end node, so each pop
              // closes one parent that had children.
              cur = parent.Pop();
            }
          }
        }
      }
      return root;
    }
  }
}
