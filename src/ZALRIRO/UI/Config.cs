/*
 * Keeps UI settings as string name/value pairs and saves and loads them as plain text, one
 * "name=value" line per setting, each preceded by a "#" hint line. A second map records the enum
 * type of settings written through SetEnumValue, and that type is used only to write the hint
 * lines. A shared Default instance is loaded from Paths.UiConfigStorageFileName when the class is
 * first used, and SerializeDefault writes it back to the same file. The control overloads build
 * the setting name from the form type, control type, control name and setting name. The class
 * carries Obsolete with error set to true, so any reference to it fails to compile.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.IO;

using System.Windows.Forms;
using System.Xml.Serialization;

namespace ZALRIRO.UI
{
    [Obsolete("This class is obsolete.", true)]
    class Config
    {
        /// <summary>
        /// Values read from a file get no entry in nt, so on the next save their hint line is
        /// "#unknown type".
        /// </summary>
        NameValueCollection nv = new NameValueCollection();
        Dictionary<string, Type> nt = new Dictionary<string, Type>();

        /// <summary>
        /// The file overload turns any open or parse failure into an empty Config, so Default is
        /// never null.
        /// </summary>
        private static Config Default = Deserialize(DefaultConfigFileName);
        private static string DefaultConfigFileName
        {
            get
            {
                return Paths.UiConfigStorageFileName;
            }
        }
        public static void SerializeDefault()
        {
            Default.Serialize(DefaultConfigFileName);
        }
        public static Config Deserialize(string fn)
        {
            try
            {
                // FileShare.None makes the open fail while another handle holds the file, and that
                // failure also yields an empty Config.
                using (FileStream s = File.Open(fn, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return Deserialize(s);
                }
            }
            catch (Exception)
            {
                return new Config();
            }
        }
        /// <summary>
        /// File.Create truncates an existing file, and all errors are swallowed, so a failed save
        /// gives no signal.
        /// </summary>
        public void Serialize(string fn)
        {
            try
            {
                using (FileStream s = File.Create(fn))
                {
                    Serialize(s);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Gives the hint text for a type, for example "A,B" for an enum whose members are A and B.
        /// </summary>
        private string GetPossibleValues(Type t)
        {
            if (t == typeof(string))
                return "string";
            if (t == typeof(int))
                return "number";
            if (t.IsEnum)
            {
                List<string> l = new List<string>();
                foreach (Object ev in Enum.GetValues(t))
                {
                    l.Add(ev.ToString());
                }
                return string.Join(",", l.ToArray());
            }
            return "?";
        }
        /// <summary>
        /// The writer is flushed after each entry and never disposed, so the caller's stream stays
        /// open.
        /// </summary>
        public void Serialize(Stream s)
        {
            TextWriter tw = new StreamWriter(s);
            foreach (string i in nv.AllKeys)
            {
                Type ty = null;
                nt.TryGetValue(i, out ty);
                if (ty != null)
                    tw.WriteLine("# {0} = [{1}]", ty.Name, GetPossibleValues(ty));
                else
                    tw.WriteLine("#unknown type");
                tw.WriteLine("{0}={1}", i, nv[i]);
                tw.Flush();
            }
        }
        /// <summary>
        /// Blank lines and "#" lines are skipped, and a repeated name keeps its last value. Split
        /// cuts at every '=', so "a=b=c" stores "b" under "a". A line with no '=' throws
        /// IndexOutOfRangeException here; the file overload turns that into an empty Config.
        /// </summary>
        public static Config Deserialize(Stream s)
        {
            Config gc = new Config();
            TextReader tr = new StreamReader(s);
            while (true)
            {
                string l = tr.ReadLine();
                if (l == null)
                    break;
                if (l.Length > 0)
                {
                    if (l[0] != '#')
                    {
                        string[] x = l.Split('=');
                        gc.nv[x[0].Trim()] = x[1].Trim();
                    }
                }
            }
            return gc;
        }
        public T GetEnumValue<T>(string n)
        {
            // An empty name, or a missing or empty value, yields the first entry of
            // Enum.GetValues. Enum.Parse throws on text that names no member.
            string v = string.IsNullOrEmpty(n) ? null : nv[n];
            if (string.IsNullOrEmpty(v))
            {
                return (T)Enum.GetValues(typeof(T)).GetValue(0);
            }
            return (T)Enum.Parse(typeof(T), v);
        }
        public void SetEnumValue<T>(string n, T v)
        {
            nv[n] = v.ToString();
            nt[n] = typeof(T);
        }
        public T GetEnumValue<T>(Control c, string n)
        {
            Form f = c == null ? null : c.FindForm();
            if (f == null)
                return (T)Enum.GetValues(typeof(T)).GetValue(0);
            // For example, form MainForm with a ListView named lv and n "view" gives
            // "MainForm.ListView.lv:view".
            string varname = f.GetType().Name + "." + c.GetType().Name + "." + c.Name + ":" + n;
            return GetEnumValue<T>(varname);
        }
        public void SetEnumValue<T>(Control c, string n, T v)
        {
            if (c == null) return;
            Form f = c.FindForm();
            // A control that is not on a form is stored under an "unknown" prefix, while the
            // control overload of GetEnumValue returns the default for such a control without
            // looking anything up.
            string varname = (f == null ? "unknown" : f.GetType().Name) + "." + c.GetType().Name + "." + c.Name + ":" + n;
            SetEnumValue(varname, v);
        }
    }
}
