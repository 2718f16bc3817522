/*
 * Loads a line-based product capability database into nested string dictionaries, resolves a
 * product name reported by a device to one record key, and exposes each record's capabilities
 * through typed accessors. Loading takes two passes. Load reads '$' type definitions, ':' values
 * and '#' export lists, then TranslateEnumNames rewrites enumeration codes into member names that
 * Enum.Parse can read; every Initialize overload and LoadFromFile run both passes. The loaded
 * Database sits in one static field shared by the process, and the Caps.Static accessors read it
 * through DB. A Caps instance holds a matched product key plus local overrides that shadow the
 * database values.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;

namespace Melvinor.Data
{
    /// <summary>
    /// Product definitions and capabilities
    /// </summary>
    public partial class Products
    {
        /// <summary>Exception base class for match errors</summary>
        public class MatchException : System.Exception
        {
            public MatchException(string msg) : base(msg) { }
        }
        /// <summary>Exception General Error</summary>
        public class MatchExceptionProductNotFound : MatchException
        {
            /// <summary>
            /// A null name is shown as &lt;null&gt;, so the message can still be built when no name
            /// was reported.
            /// </summary>
            public MatchExceptionProductNotFound(string pn) : base("Not found: '" + (pn == null ? "<null>" : pn) + "'") { }
        }
        /// <summary>Exception Multiple Match Error</summary>
        public class MatchExceptionMultipleProductsFound : MatchException
        {
            public MatchExceptionMultipleProductsFound(string pn) : base("Multiple match for : '" + (pn == null ? "<null>" : pn) + "'") { }
        }

        /// <summary>
        /// Set only by the Initialize overloads, and each call replaces the previous database
        /// outright. It stays null until one of them has run, which DB reports by throwing.
        /// </summary>
        private static Database _db = null;

        /// <summary>
        /// Global reference to the device database
        /// </summary>
        public static Database DB
        {
            get
            {
                // DB throws here rather than returning null, so every Caps.Static accessor fails
                // at once when no Initialize call has run.
                if (_db == null)
                    throw new NullReferenceException("Database not initialized!");

                return _db;
            }
        }

        /// <summary>Load a database file</summary>
        /// <param name="fn">Filename</param>
        public static void Initialize(string fn)
        {
            // The field is assigned only after LoadFromFile returns, so a failing load leaves the
            // previous database in place. LoadFromFile already runs the enum-name translation
            // itself.
            _db = Database.LoadFromFile(fn);
        }
        /// <summary>Load a database file</summary>
        /// <param name="tr">TextReader Object</param>
        public static void Initialize(TextReader tr)
        {
            // Here the new Database is stored before loading, so while Load runs, and after Load
            // fails, DB returns a partly filled database.
            _db = new Database();
            _db.Load(tr);
            // Must follow Load, because the translation rewrites the values Load stored, and the
            // Static enum accessors parse the translated names.
            _db.TranslateEnumNames();
        }
        /// <summary>Load a database file</summary>
        /// <param name="st">File Stream</param>
        public static void Initialize(Stream st)
        {
            _db = new Database();
            // Load wraps the stream in a reader that is not disposed, so the stream stays open and
            // the caller still owns it.
            _db.Load(st);
            _db.TranslateEnumNames();
        }

        /// <summary>
        /// Match using the "current" database
        /// </summary>
        public static string MatchUniqueProductByName(string pn, string fwver)
        {
            // Reads the field directly instead of DB. With no database loaded, a non-empty name
            // therefore returns null through the db == null branch instead of throwing.
            return MatchUniqueProductByName(Products._db, pn, fwver);
        }

        /// <summary>Finde den eindeutigen Namen zu einem gemeldeten Tonumstzer</summary>
        /// <param name="pn">Produktname des Tonumsetzers</param>
        /// <param name="fwver">Firmware Version des Tonumsetzers</param>
        /// <returns>Eindeutiger Key des Tonumsetzers in der Datenbank</returns>
        public static string MatchUniqueProductByName(Database db, string pn, string fwver)
        {
            // The untouched input is kept for the fallback below and for the error text.
            string pn_orig = pn;

            // A null or empty name fails before any database work.
            if (string.IsNullOrEmpty(pn))
                throw new MatchExceptionProductNotFound(pn);

            // Extract the model designator (first word without spaces)
            pn = pn.Split(' ')[0];
            // Trailing characters that are not digits are trimmed, so suffix variants reduce to
            // the same model number: "AB120x Phone" becomes "AB120x" and then "AB120". A token
            // with no digit at all trims down to empty.
            while (pn.Length > 0 && !char.IsDigit(pn[pn.Length - 1]))
                pn = pn.Substring(0, pn.Length - 1);

            // When nothing is left, as for "Phone", the whole original string, spaces included,
            // becomes the name to match.
            if (string.IsNullOrEmpty(pn))
                pn = pn_orig;

            if (string.IsNullOrEmpty(pn))
                throw new MatchExceptionProductNotFound("'" + (pn_orig == null ? "<null>" : pn_orig) + "' -> '" + (pn == null ? "<null>" : pn) + "'");

            // We dont have a DB to do the search
            if (db == null)
                return null;

            // PartialMatch compares the name exactly against each record's rec value and applies
            // that record's firmware filter.
            string[] key_matches = db.PartialMatch(pn, fwver);
            // Exactly one record must match. No match raises MatchExceptionProductNotFound and two
            // or more raise MatchExceptionMultipleProductsFound, both carrying the trimmed name.
            if (key_matches.Length == 0) throw new MatchExceptionProductNotFound(pn);
            if (key_matches.Length > 1) throw new MatchExceptionMultipleProductsFound(pn);

            return key_matches[0];
        }

        /// <summary>
        /// Connection interface definitions and mask
        /// </summary>
        [FlagsAttribute]
        public enum ConnectionInterface
        {
            /// <summary>
            /// Each value is a single bit, so one record can combine several interfaces. The
            /// database stores them as comma-separated member names, which Enum.Parse ORs together:
            /// "SerialPort,Network" gives 1 | 4 = 5.
            /// </summary>
            _None = 0,
            SerialPort = 1,
            Bluetooth = 2,
            Network = 4,
            MelvinorVirtualSerialPort = 8,
            DynDns = 16,
            MulticastBroadcast = 32
        };

        /// <summary>
        /// Multimedia types
        /// </summary>
        [FlagsAttribute]
        public enum MultimediaType
        {
            /// <summary>
            /// _None is what TranslateEnumNames writes for an empty token. _Live is not produced by
            /// the extension mapping in Caps.MultimediaTypeFromString.
            /// </summary>
            _None = 0,
            _Live = 1,
            Bitmap = 2,
            PhillipsMidi = 4,
            Midi = 8,
            Gif = 16,
            Jpeg = 32,
            G722 = 64,
            L722 = 128,
            Png = 256,
            G733 = 512,
            L733 = 1024
        };

        /// <summary>
        /// Multimedia features
        /// </summary>
        [FlagsAttribute]
        public enum Features
        {
            /// <summary>
            /// One bit per feature. HasFeatures tests a requested combination against the record's
            /// OR-ed mask.
            /// </summary>
            _None = 0,
            SynContacts = 1,
            SynAppointments = 2,
            FileTransferClip = 4,
            FileTransferScreenSaver = 8,
            FileTransferRingtone = 16,
            MemoryStatus = 32,
            FirmwareUpdate = 64,
            FirmwareUpdateViaWebGui = 128,
            QucViaBluetooth = 256,
            Telephony = 512,
            PowerSupply = 1024,
            ExtendedContactFields = 2048,
            ContactMultiFields = 4096,
            EmergencyMode = 8192,
            ClipPictureSynch = 16384,
            ContactMultiFieldsWithEmail = 32768,
            ManualAdding = 65536,
        };

        /// <summary>
        /// Capabilities of a product
        /// </summary>
        public class Caps
        {
            public const int NOLIMIT = -1;

            /// <summary>Table for local capabilities</summary>
            private System.Collections.Hashtable _local = new System.Collections.Hashtable();

            #region - Constants -
            // local (from attribute table)
            const string szConnectionInterface = "ConnectionInterface";
            /// <summary>
            /// These names key only the private _local override table. They are separate from the
            /// short database field keys such as "adr" or "mmd" that the Static accessors read.
            /// </summary>
            const string szMultimediaType = "MultimediaType";
            const string szSizeClip = "SizeClip";
            const string szSizeScreen = "SizeScreen";
            const string szPixelAspect = "PixelAspect";
            const string szRingtoneGain = "RingtoneGain";
            const string szRingtoneHPCF = "RingtoneHPCF";
            const string szFeatures = "Features";
            const string szReconName = "ReconName";
            #endregion


            /// <summary>
            /// product key
            /// </summary>
            private string _key;

            /// <summary>
            /// Filled only by UpdateMultimediaCaps from the device's folder limits, and they stay 0
            /// until it runs with a non-null argument.
            /// </summary>
            public int FileLengthClip = 0;
            public int FileLengthScreen = 0;
            public int FileLengthSound = 0;

            /// <summary>
            /// Resolves the key through the static current database when the object is built. Any
            /// MatchUniqueProductByName exception surfaces here, and every later database read for
            /// this instance uses this key.
            /// </summary>
            public Caps(string product, string fwver)
            {
                this._key = Products.MatchUniqueProductByName(product, fwver);
            }

            private Caps()
            {
            }

            /// <summary>
            /// Hands the text to the protocol RectSize parser and converts its result. Any
            /// exception from parsing or from the cast yields Size.Empty, so callers test IsEmpty
            /// instead of catching.
            /// </summary>
            private Size ImageResolutionToSize(string line)
            {
                try
                {
                    Protocols.AT.ResponseParser.RectSize pd = new Protocols.AT.ResponseParser.RectSize();
                    Protocols.AT.Struct.ImageResolution img = (Protocols.AT.Struct.ImageResolution)pd.Parse(line);
                    return new Size(img.Width, img.Height);
                }
                catch (Exception)
                {
                    return Size.Empty;
                }
            }
            public Size PictureResolutionClip
            {
                // Goes through SizeClip, so a locally set size string wins over the database value
                // before parsing. The screen variant below works the same way with SizeScreen.
                get { return this.ImageResolutionToSize(this.SizeClip); }
            }
            public Size PictureResolutionScreen
            {
                get { return this.ImageResolutionToSize(this.SizeScreen); }
            }

            /// <summary>
            /// Maps folder extension tokens to flag bits and ORs them. Matching is exact and
            /// case-sensitive, unknown tokens add nothing, and an empty array gives _None. For
            /// example, {"jpg","png","xyz"} gives Jpeg | Png = 32 + 256 = 288.
            /// </summary>
            private MultimediaType MultimediaTypeFromString(string[] exts)
            {
                MultimediaType mtfs = MultimediaType._None;
                foreach (string ext in exts)
                {
                    switch (ext)
                    {
                        case "722": mtfs |= MultimediaType.G722; break;
                        case "L22": mtfs |= MultimediaType.L722; break;
                        case "bmp": mtfs |= MultimediaType.Bitmap; break;
                        case "gif": mtfs |= MultimediaType.Gif; break;
                        case "jpg": mtfs |= MultimediaType.Jpeg; break;
                        case "png": mtfs |= MultimediaType.Png; break;
                        case "733": mtfs |= MultimediaType.G733; break;
                        case "L33": mtfs |= MultimediaType.L733; break;
                    }
                }
                return mtfs;
            }

            /// <summary>
            /// A null argument returns at once and changes nothing. Any other argument must be a
            /// Multimedia structure, or the cast below throws InvalidCastException.
            /// </summary>
            public void UpdateMultimediaCaps(object o)
            {
                if (o == null)
                    return;

                Protocols.AT.Struct.Multimedia mtc = (Protocols.AT.Struct.Multimedia)o;
                MultimediaType mtp = MultimediaType._None;

                // Each of the three folders sets its own length field, and the extensions of all
                // three are merged into one mask.
                Protocols.AT.Struct.Multimedia.FolderInfo fiC = mtc.GetFolder(Protocols.AT.Struct.Multimedia.FolderName.Clip);
                FileLengthClip = fiC.Limit;
                mtp |= MultimediaTypeFromString(fiC.Exts);

                Protocols.AT.Struct.Multimedia.FolderInfo fiP = mtc.GetFolder(Protocols.AT.Struct.Multimedia.FolderName.Pict);
                FileLengthScreen = fiP.Limit;
                mtp |= MultimediaTypeFromString(fiP.Exts);

                Protocols.AT.Struct.Multimedia.FolderInfo fiS = mtc.GetFolder(Protocols.AT.Struct.Multimedia.FolderName.Ringtone);
                FileLengthSound = fiS.Limit;
                mtp |= MultimediaTypeFromString(fiS.Exts);

                // The merged mask is stored as a local override. From then on it replaces the
                // database MultimediaType for this instance instead of being combined with it.
                MultimediaType = mtp;
            }

            #region - Static -
            /// <summary>
            /// Reads raw values for any product key straight from the current database. Each call
            /// goes through DB and GetValue, so values inherited through "equ" links are found too,
            /// and a key that names no record throws KeyNotFoundException.
            /// </summary>
            public class Static
            {
                #region - Connection Interface Mask -
                public static Products.ConnectionInterface ConnectionInterface(string key)
                {
                    // A missing field means no interfaces. A present value is the comma-separated
                    // name list left by TranslateEnumNames, and text Enum.Parse can't read throws
                    // ArgumentException.
                    string m = Products.DB.GetValue(key, "adr");
                    if (m == null)
                        return Products.ConnectionInterface._None;
                    return (Products.ConnectionInterface)Enum.Parse(typeof(Products.ConnectionInterface), m);
                }
                public static bool HasConnectionInterface(string key, Products.ConnectionInterface v)
                {
                    // True only when every requested bit is set. With the mask SerialPort|Network
                    // (5), Network (4) gives 5 & 4 = 4, which is true, while Bluetooth|Network (6)
                    // gives 4, which is false. Passing _None is always true.
                    return (ConnectionInterface(key) & v) == v;
                }
                #endregion

                #region - Multimedia Mask -
                public static Products.MultimediaType MultimediaType(string key)
                {
                    // Same scheme as ConnectionInterface, applied to the "mmd" field.
                    string m = Products.DB.GetValue(key, "mmd");
                    if (m == null)
                        return Products.MultimediaType._None;
                    return (Products.MultimediaType)Enum.Parse(typeof(Products.MultimediaType), m);
                }
                public static bool HasMultimediaType(string key, Products.MultimediaType v)
                {
                    return (MultimediaType(key) & v) == v;
                }
                #endregion

                #region - SizeClip -
                public static bool GotSizeClip(string key)
                {
                    // This is only a presence test. SizeClip returns the raw string, and Caps
                    // parses it later through ImageResolutionToSize.
                    string m = Products.DB.GetValue(key, "s.clip");
                    return m != null;
                }
                public static string SizeClip(string key)
                {
                    string m = (Products.DB.GetValue(key, "s.clip"));
                    return m;
                }
                #endregion

                #region - SizeScreen -
                public static bool GotSizeScreen(string key)
                {
                    string m = Products.DB.GetValue(key, "s.scrn");
                    return m != null;
                }
                public static string SizeScreen(string key)
                {
                    string m = (Products.DB.GetValue(key, "s.scrn"));
                    return m;
                }
                #endregion

                #region - Pixel Aspect -
                public static bool GotPixelAspect(string key)
                {
                    string m = Products.DB.GetValue(key, "s.aspect");
                    return m != null;
                }
                public static float PixelAspect(string key)
                {
                    // A missing value defaults to 1.0. A present value is parsed with en-US rules,
                    // so "1.25" reads as 1.25 whatever the user's locale, and non-numeric text
                    // throws FormatException.
                    string m = Products.DB.GetValue(key, "s.aspect");
                    if (m == null)
                        return 1.0f;
                    return (float)Convert.ToDouble(m, CultureInfo.GetCultureInfo("en-US"));
                }
                #endregion

                #region - Ringtone Gain -
                public static bool GotRingtoneGain(string key)
                {
                    string m = Products.DB.GetValue(key, "a.gain");
                    return m != null;
                }
                public static float RingtoneGain(string key)
                {
                    // Same en-US parsing and 1.0 default as PixelAspect, applied to the "a.gain"
                    // field.
                    string m = Products.DB.GetValue(key, "a.gain");
                    if (m == null)
                        return 1.0f;
                    return (float)Convert.ToDouble(m, CultureInfo.GetCultureInfo("en-US"));
                }
                #endregion

                #region - Ringtone HPCF -
                public static bool GotRingtoneHPCF(string key)
                {
                    string m = Products.DB.GetValue(key, "a.hpcf");
                    return m != null;
                }
                public static float RingtoneHPCF(string key)
                {
                    // Same parsing and default again, for the "a.hpcf" field.
                    string m = Products.DB.GetValue(key, "a.hpcf");
                    if (m == null)
                        return 1.0f;
                    return (float)Convert.ToDouble(m, CultureInfo.GetCultureInfo("en-US"));
                }
                #endregion

                #region - Support Features -
                public static Products.Features Features(string key)
                {
                    // The "ftr" field is parsed like the other enumeration masks, and a missing
                    // field gives _None.
                    string m = Products.DB.GetValue(key, "ftr");
                    if (m == null)
                        return Products.Features._None;
                    return (Products.Features)Enum.Parse(typeof(Products.Features), m);
                }
                public static bool HasFeatures(string key, Products.Features v)
                {
                    return (Features(key) & v) == v;
                }
                #endregion

                #region - ReconName -
                public static bool GotReconName(string key)
                {
                    // This is true for every loaded record, because each dev line also stores its
                    // name under rec. A later ":rec=" line only changes that value.
                    string m = Products.DB.GetValue(key, "rec");
                    return m != null;
                }
                public static string ReconName(string key)
                {
                    string m = (Products.DB.GetValue(key, "rec"));
                    return m;
                }
                #endregion
            }
            #endregion

            #region - Properties -
            #region - Connection Interface -
            /// <summary>
            /// A locally set value shadows the database. The setter can't store null for an enum,
            /// so once set, the database value is no longer consulted by this instance.
            /// </summary>
            public Products.ConnectionInterface ConnectionInterface
            {
                get
                {
                    object val = _local[szConnectionInterface];
                    if (val != null)
                        return (Products.ConnectionInterface)val;
                    return Static.ConnectionInterface(_key);
                }
                set
                {
                    _local[szConnectionInterface] = value;
                }
            }
            public bool HasConnectionInterface(Products.ConnectionInterface val)
            {
                object local = _local[szConnectionInterface];
                // Uses the same override-then-database lookup as the getter, followed by the
                // all-bits test shown in Static.HasConnectionInterface.
                Products.ConnectionInterface ci = (local == null) ? Static.ConnectionInterface(_key) : (Products.ConnectionInterface)local;
                return (ci & val) == val;
            }
            #endregion
            #region - Multimedia Type -
            public Products.MultimediaType MultimediaType
            {
                get
                {
                    object val = _local[szMultimediaType];
                    if (val != null)
                        return (Products.MultimediaType)val;
                    return Static.MultimediaType(_key);
                }
                set
                {
                    _local[szMultimediaType] = value;
                }
            }
            public bool HasMultimediaType(Products.MultimediaType val)
            {
                object local = _local[szMultimediaType];
                // Includes any mask written by UpdateMultimediaCaps, which is stored as this
                // override.
                Products.MultimediaType mt = (local == null) ? Static.MultimediaType(_key) : (Products.MultimediaType)local;
                return (mt & val) == val;
            }
            #endregion
            #region - Size Clip -
            public bool GotSizeClip
            {
                get
                {
                    object val = _local[szSizeClip];
                    // True if either a local override or a database value exists, including one
                    // inherited through equ.
                    return val != null || Static.GotSizeClip(_key);
                }
            }
            public string SizeClip
            {
                get
                {
                    object val = _local[szSizeClip];
                    if (val != null)
                        return (string)val;
                    return Static.SizeClip(_key);
                }
                set
                {
                    // Assigning null stores a null entry, which the getter treats as absent, so
                    // the database value shows again. Only reference-type overrides like this
                    // string can be cleared that way.
                    _local[szSizeClip] = value;
                }
            }
            #endregion
            #region - Size Screen -
            public bool GotSizeScreen
            {
                get
                {
                    object val = _local[szSizeScreen];
                    return val != null || Static.GotSizeScreen(_key);
                }
            }
            public string SizeScreen
            {
                get
                {
                    object val = _local[szSizeScreen];
                    if (val != null)
                        return (string)val;
                    return Static.SizeScreen(_key);
                }
                set
                {
                    // As with SizeClip, assigning null here brings back the database value.
                    _local[szSizeScreen] = value;
                }
            }
            #endregion
            #region - Pixel Aspect -
            public bool GotPixelAspect
            {
                get
                {
                    object val = _local[szPixelAspect];
                    return val != null || Static.GotPixelAspect(_key);
                }
            }
            public float PixelAspect
            {
                get
                {
                    object val = _local[szPixelAspect];
                    // The override is stored as a boxed float and unboxed here. Only the setter
                    // writes this entry, so the cast always finds a float.
                    if (val != null)
                        return (float)val;
                    return Static.PixelAspect(_key);
                }
                set
                {
                    _local[szPixelAspect] = value;
                }
            }
            #endregion
            #region - Ringtone Gain -
            public bool GotRingtoneGain
            {
                get
                {
                    object val = _local[szRingtoneGain];
                    return val != null || Static.GotRingtoneGain(_key);
                }
            }
            public float RingtoneGain
            {
                get
                {
                    object val = _local[szRingtoneGain];
                    if (val != null)
                        return (float)val;
                    // Without an override, the value comes from the database, with 1.0 when the
                    // field is absent.
                    return Static.RingtoneGain(_key);
                }
                set
                {
                    _local[szRingtoneGain] = value;
                }
            }
            #endregion
            #region - Ringtone HPCF -
            public bool GotRingtoneHPCF
            {
                get
                {
                    object val = _local[szRingtoneHPCF];
                    return val != null || Static.GotRingtoneHPCF(_key);
                }
            }
            public float RingtoneHPCF
            {
                get
                {
                    object val = _local[szRingtoneHPCF];
                    if (val != null)
                        return (float)val;
                    return Static.RingtoneHPCF(_key);
                }
                set
                {
                    _local[szRingtoneHPCF] = value;
                }
            }
            #endregion
            #region - Support Features -
            public Products.Features Features
            {
                get
                {
                    object val = _local[szFeatures];
                    if (val != null)
                        return (Products.Features)val;
                    return Static.Features(_key);
                }
                set
                {
                    _local[szFeatures] = value;
                }
            }
            public bool HasFeatures(Products.Features val)
            {
                object local = _local[szFeatures];
                // The override, once set by Features, replaces the database mask entirely before
                // the all-bits test.
                Products.Features ci = (local == null) ? Static.Features(_key) : (Products.Features)local;
                return (ci & val) == val;
            }
            #endregion
            #region - ReconName -
            public bool GotReconName
            {
                get
                {
                    object val = _local[szReconName];
                    return val != null || Static.GotReconName(_key);
                }
            }
            public string ReconName
            {
                get
                {
                    // ReconName defaults to the record's rec value, which PartialMatch compares
                    // against reported names.
                    object val = _local[szReconName];
                    if (val != null)
                        return (string)val;
                    return Static.ReconName(_key);
                }
                set
                {
                    _local[szReconName] = value;
                }
            }
            #endregion
            #endregion
        }

    }
    #region - Database Class -
    public partial class Products
    {
        /// <summary>
        /// Holds one parsed file: type definitions per field key, type display names, product
        /// records per device key and the export list. Values stay raw strings, and the accessors
        /// in Caps parse them.
        /// </summary>
        public class Database
        {
            #region - Definitions -
            public class StringDic : System.Collections.Generic.Dictionary<string, string> { }
            /// <summary>
            /// Maps a product key to that record's StringDic of field key to raw value.
            /// </summary>
            public class ProductDic : System.Collections.Generic.Dictionary<string, StringDic> { }
            #endregion

            #region - Private variables -
            /// <summary>
            /// Maps a field key to its type: "string", "size", "float", a type starting with
            /// "&amp;", or "#" followed by code&gt;Name pairs for enumerations.
            /// </summary>
            private StringDic _typeDefs = new StringDic();
            private StringDic _typeNames = new StringDic();
            private ProductDic _productDefs = new ProductDic();
            /// <summary>
            /// The record that ':' value lines are written to, set by the most recent dev line.
            /// </summary>
            private string _currentParsedDeviceKey;
            /// <summary>
            /// Replaced, not appended, by each '#' line, so the last such line wins.
            /// </summary>
            private string[] _exportList = new string[0];
            #endregion

            #region - Static Initializer -
            public static Database LoadFromFile(string fn)
            {
                Database db = new Database();
                // FileShare.None blocks every other open of the file while it loads. The using
                // block closes the file before the translation pass runs.
                using (FileStream fs = File.Open(fn, FileMode.Open, FileAccess.Read, FileShare.None))
                    db.Load(fs);

                db.TranslateEnumNames();

                return db;
            }
            #endregion

            #region - Public Properties -
            /// <summary>Types as Definitions</summary>
            public StringDic Types { get { return this._typeDefs; } }
            /// <summary>Type names for Enumerations</summary>
            public StringDic TNames { get { return this._typeNames; } }
            /// <summary>List with Products</summary>
            public ProductDic Products { get { return this._productDefs; } }
            /// <summary>List with Exportable products</summary>
            public string[] Exports { get { return this._exportList; } }
            #endregion

            #region - Public function for partial match -
            /// <summary>
            /// Match the singular product record with the given model name and firmware version
            /// </summary>
            /// <param name="pn">Product record name</param>
            /// <param name="fwver">Firmware Version</param>
            public string[] PartialMatch(string pn, string fwver)
            {
                System.Collections.Generic.List<string> matches = new List<string>();

                foreach (string productKey in this._productDefs.Keys)
                {
                    // rec holds the record's match name. rfw is an optional firmware pattern,
                    // which can be inherited through equ.
                    string rec = GetValue(productKey, "rec");
                    string rfw = GetValue(productKey, "rfw");

                    bool matched = true;

                    // No exact match
                    if (pn != rec)
                        continue;

                    // Check firmware restrictions
                    if (rfw != null)
                    {
                        // A missing rfw accepts any firmware, and an empty rfw also accepts a null
                        // fwver. Otherwise the record matches only when fwver is given and the
                        // pattern matches somewhere in it, since IsMatch is not anchored. For
                        // example, "^2\." accepts "2.10" and rejects "12.0" and a null version.
                        if (fwver == null)
                            // Not matched if we need special in this case
                            matched = (rfw == "");
                        else
                            matched = (rfw == "" || Regex.IsMatch(fwver, rfw));
                    }

                    // Add this record to the list of matched records
                    if (matched) matches.Add(productKey);
                }

                // Records come back in dictionary enumeration order. MatchUniqueProductByName only
                // needs the count.
                return matches.ToArray();
            }
            #endregion

            #region - Public Load Main -
            public void Load(System.IO.Stream st)
            {
                // StreamReader detects the encoding from a byte-order mark and otherwise reads
                // UTF-8. It is not disposed here.
                TextReader tr = new StreamReader(st);
                this.Load(tr);
            }
            public void Load(System.IO.TextReader tr)
            {
                while (true)
                {
                    string ln = tr.ReadLine();
                    if (ln == null)
                        break;

                    if (ln == "")
                        continue;

                    // Dispatches on the first character, and lines starting with any other
                    // character are skipped. Type definitions must come before the values that use
                    // them, and each value line goes to the record opened by the latest dev line.
                    switch (ln[0])
                    {
                        case '$':
                            def_type(ln);
                            break;

                        case ':':
                            def_value(ln);
                            break;

                        case '#':
                            def_exports(ln);
                            break;
                    }
                }
            }
            #endregion

            #region - Postprocessing Methods -
            /// <summary>
            /// Rewrites each enumeration field from codes to member names. For the type
            /// "#1&gt;SerialPort,4&gt;Network", the stored "1,4" becomes "SerialPort,Network", an
            /// empty token becomes "_None", and an unknown code is kept as it is.
            /// </summary>
            public void TranslateEnumNames()
            {
                StringDic mods;
                string def;
                string[] val;
                List<string> val_new;
                foreach (string productKey in this.Products.Keys)
                {
                    mods = new StringDic();
                    foreach (string k in this._productDefs[productKey].Keys)
                    {
                        // Every stored field key needs a type definition, including rec, which
                        // each dev line stores. A missing definition makes this lookup throw
                        // KeyNotFoundException.
                        def = this._typeDefs[k];
                        if (def.StartsWith("#"))
                        {
                            val = this._productDefs[productKey][k].Split(',');
                            val_new = new List<string>();
                            foreach (string s in val)
                            {
                                // Empty tokens come from an empty value or from doubled commas.
                                if (string.IsNullOrEmpty(s)) val_new.Add("_None");
                                else
                                {
                                    val_new.Add(this.GetName(def, s));
                                }
                            }

                            mods.Add(k, string.Join(",", val_new.ToArray()));
                        }
                    }
                    // Changes are collected in mods and written back only after the inner loop,
                    // because assigning into a dictionary while its Keys are being enumerated
                    // throws InvalidOperationException.
                    foreach (string k in mods.Keys)
                    {
                        this._productDefs[productKey][k] = mods[k];
                    }
                }
            }

            #region - Output Conversion -
            private string GetName(string type_def, string val)
            {
                // Drops the leading '#' and scans the code>Name pairs in order, returning the name
                // of the first pair whose code equals val exactly.
                string[] entries = type_def.Substring(1).Split(',');
                foreach (string t in entries)
                {
                    if (val == t.Split('>')[0])
                    {
                        return t.Split('>')[1];
                    }
                }
                // A code with no matching pair passes through unchanged.
                return val;
            }
            #endregion
            #endregion

            #region - Loader definitions -
            private void def_type(string line)
            {
                // The line format is "$key:type=Name", and only the text before the first '=' is
                // split on ':'. A braced type such as "{1>A,2>B}" is stored as "#1>A,2>B".
                string h = line.Split('=')[0];

                string[] def = h.Split(':');
                string key = def[0].Substring(1);
                string type = def[1];
                if (type.StartsWith("{"))
                    type = "#" + type.Substring(1, type.Length - 2);

                string val = type;
                // Add throws ArgumentException on a repeated key, so each field key can be defined
                // only once. The text after '=' becomes its TNames entry.
                this._typeDefs.Add(key, val);
                this._typeNames.Add(key, line.Split('=')[1]);
            }
            private void def_exports(string line)
            {
                // Drops the '#' and splits on commas without trimming, so spaces stay part of each
                // name.
                this._exportList = line.Substring(1).Split(',');
            }
            private void def_value(string line)
            {
                // The line format is ":key=value". The key's type must already be defined, or the
                // lookup throws, and only the text up to a second '=' is kept as the value.
                string[] def = line.Split('=');
                string key = def[0].Substring(1);
                string type = this._typeDefs[key];
                string val = def[1];

                switch (type)
                {
                    case "string":
                        // A dev line opens a new record keyed by its value and copies that value
                        // to rec. A repeated device key makes Add throw ArgumentException.
                        if (key == "dev")
                        {
                            this._currentParsedDeviceKey = val;
                            this._productDefs.Add(this._currentParsedDeviceKey, new StringDic());
                            this._productDefs[this._currentParsedDeviceKey][key] = val;
                            this._productDefs[this._currentParsedDeviceKey]["rec"] = val;
                            break;
                        }
                        // This field and all the cases below need a dev line before them, or the
                        // null record key makes the lookup throw ArgumentNullException. A repeated
                        // field in one record keeps the last value.
                        this._productDefs[this._currentParsedDeviceKey][key] = val;
                        break;
                    case "size":
                        this._productDefs[this._currentParsedDeviceKey][key] = val;
                        break;
                    case "float":
                        this._productDefs[this._currentParsedDeviceKey][key] = val;
                        break;
                    default:
                        // Fields whose type is none of string, size, float or a '#' or '&' form
                        // are not stored.
                        if (type.StartsWith("#"))
                            this._productDefs[this._currentParsedDeviceKey][key] = val;
                        else if (type.StartsWith("&"))
                            this._productDefs[this._currentParsedDeviceKey][key] = val;
                        break;
                }
            }
            #endregion

            #region - Getter -
            /// <summary>
            /// Looks up a field in record dv. When it is missing there, the lookup follows the
            /// record's equ field to another record key, recursively, and returns null at the end
            /// of a chain that holds no value. An unknown dv throws KeyNotFoundException.
            /// </summary>
            public string GetValue(string dv, string ky)
            {
                StringDic current = this._productDefs[dv];
                string str;
                if (!current.TryGetValue(ky, out str))
                {
                    string dv2;
                    if (!current.TryGetValue("equ", out dv2))
                        return null;
                    else
                        return this.GetValue(dv2, ky);
                }
                return str;
            }
            public string GetTrackedValue(string dv, string ky)
            {
                StringDic current = this._productDefs[dv];
                string str;
                if (!current.TryGetValue(ky, out str))
                {
                    string dv2;
                    if (!current.TryGetValue("equ", out dv2))
                        return null;
                    else
                    {
                        // Works like GetValue, but each hop through equ adds the prefix "*key*".
                        // With A equ B, B equ C and the value "x" only in C, A yields "*B**C*x".
                        // With no value anywhere it yields "*B**C*". A value held by dv itself
                        // comes back with no prefix.
                        string val = this.GetTrackedValue(dv2, ky);
                        if (val == null) val = string.Empty;
                        return "*" + dv2 + "*" + val;
                    }
                }
                return str;
            }
            #endregion

        }
    }

    #endregion
}
