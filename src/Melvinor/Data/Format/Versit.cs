/*
 * Reads and writes versit text such as vCard and vCalendar blocks as a tree of vObject nodes. Each
 * node holds a name, an ordered attribute table, a raw escaped value and child nodes. vParser
 * joins folded physical lines and splits each logical line into name, attributes and raw value
 * with FieldBuilder. It nests BEGIN/END blocks through a parent link while reading. Lookups on
 * vObject and vObjectCollection go by plain name or by slash paths with '@' attribute filters, and
 * the vObject indexer appends missing children. Values are decoded on read and re-escaped on write
 * with backslash or quoted-printable escaping, keeping ENCODING and CHARSET in step, and ToString
 * prints the tree back as CRLF-separated folded text.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

namespace Melvinor.Data.Format
{
    /// <summary>
    /// Abstract with no members of its own; it only groups the nested versit types, so code refers
    /// to them as Versit.vCard, Versit.vParser and so on.
    /// </summary>
    public abstract class Versit
    {
        #region Versit Element Class

        /// <summary>
        /// A node is printed as a single field line when E is empty and as a BEGIN/END group
        /// otherwise, see ToString.
        /// </summary>
        public class vObject
        {
            /// <summary>
            /// Children in document order; GroupToString prints them in this order, and the copy
            /// constructor shares this same list with the source node.
            /// </summary>
            public Versit.vObjectCollection E //Elements
                = new Versit.vObjectCollection();
            public string N; //Name
            /// <summary>
            /// Holds the text after the colon as it appears on the wire, still backslash-escaped or
            /// quoted-printable; V and GetValue decode it, while a null value makes LineToString
            /// print nothing for this node.
            /// </summary>
            private string _rv; //Raw value
            public string RV //Raw value
            {
                get { return _rv; }
                set { _rv = value; }
            }
            /// <summary>
            /// Flag attributes such as HOME are stored with an empty string and a missing attribute
            /// reads as null; keys compare case-sensitively, so "ENCODING" is only recognised in
            /// upper case.
            /// </summary>
            public Versit.Hashtable<string, string> A //Attributes
                = new Versit.Hashtable<string, string>();

            /// <summary>
            /// Set by the parser to the enclosing block; an END line moves back up through it.
            /// </summary>
            public vObject P; //Parent

            /// <summary>
            /// Returns the charset for the object
            /// </summary>
            public string Charset
            {
                // Maps UTF-8 and GB2312 to the lower-case names handed to Encoding.GetEncoding and
                // falls back to utf-8 when CHARSET is missing or empty; any other value is
                // returned as is, and Encoding.GetEncoding throws later if it does not know that
                // name.
                get
                {
                    switch (A["CHARSET"])
                    {
                        case "UTF-8": return "utf-8";
                        case "GB2312": return "gb2312";
                    }
                    return string.IsNullOrEmpty(A["CHARSET"]) ? "utf-8" : A["CHARSET"];
                }
            }

            /// <summary>
            /// The unescaped value (formerly plain).
            /// </summary>
            public string V
            {
                // The decoder is picked from ENCODING: quoted-printable text is hex-decoded in
                // Charset and unescaped, and every other value, BASE64 included, only loses its
                // backslash escapes. Multi-part values come back with their separating semicolons.
                get
                {
                    switch (A["ENCODING"])
                    {
                        case "QUOTED-PRINTABLE": return vParser.QuotedPrintable.Decode(_rv, Charset);
                        default: return vParser.DefaultEscaping.Decode(_rv);
                    }
                }
                // Quoted-printable is used only for a non-null value on a non-BASE64 field when
                // some byte in Charset needs hex escaping or vParser.AlwaysEscape is set. For
                // example 'Café' becomes 'Caf=C3=A9' with ENCODING=QUOTED-PRINTABLE and
                // CHARSET=UTF-8, while 'Cafe' stays 'Cafe' and both attributes are removed. A null
                // value leaves the raw value null, so the field is left out of the output.
                set
                {
                    var canBeEscaped = value != null && A["ENCODING"] != vEncoding.Base64 && vParser.IsEscapingApplicable(value, Charset);
                    _rv = canBeEscaped ? vParser.QuotedPrintable.Encode(value, Charset) : vParser.DefaultEscaping.Encode(value);
                    UpdateEscapeAttributes(canBeEscaped);
                }
            }

            /// <summary>
            /// Sets a part from the multifield key at a specific index.
            /// All parts are normalized and encoded if neccessary.
            /// </summary>
            /// <param name="index">Starting from 0</param>
            public void SetValue(int index, string plain)
            {
                // Null counts as an empty part so the position is still filled.
                if (plain == null)
                    plain = string.Empty;

                // The current raw value is split with the scheme its ENCODING names, so the other
                // parts keep their text when one part is replaced.
                var parts = A["ENCODING"] == vEncoding.QuotedPrintable
                ? vParser.QuotedPrintable.DecodeAndSplit(_rv, Charset)
                : vParser.DefaultEscaping.DecodeAndSplit(_rv);

                var newParts = new List<string>();

                //If the index is larger than the index of the previous parts,
                //include proper counts of the empty strings.
                var count = Math.Max(index + 1, parts.Length);
                bool escapeable = false;
                // Positions past the old end are padded with empty parts. Example: raw 'Doe;John',
                // index 3 and plain 'X' give count 4 and the parts Doe, John, empty, X, joined as
                // 'Doe;John;;X'. Index -1 matches no position, so it replaces nothing and only
                // re-encodes the existing parts.
                for (var i = 0; i < count; i++)
                {
                    var part = (i == index ? plain : i < parts.Length ? parts[i] : string.Empty);

                    // Each part is escaped on its own, so an accented part is hex-encoded while
                    // plain parts keep backslash escaping. QuotedPrintable.Decode also removes
                    // backslash escapes, so this mixed raw value still decodes under the single
                    // ENCODING flag set below.
                    bool partEscapeable = vParser.IsEscapingApplicable(part, Charset);
                    escapeable |= partEscapeable;
                    newParts.Add(partEscapeable
                        ? vParser.QuotedPrintable.Encode(part, Charset)
                        : vParser.DefaultEscaping.Encode(part));
                }
                // Parts are joined with bare semicolons; both encoders turn a semicolon inside a
                // part into '\;', so DecodeAndSplit gets the same parts back. A null or empty raw
                // value with index -1 ends up as an empty string, not null.
                _rv = string.Join(";", newParts.ToArray());
                UpdateEscapeAttributes(escapeable);
            }

            /// <summary>
            /// Brings ENCODING and CHARSET in line with how the raw value was just written.
            /// Quoted-printable sets ENCODING and adds CHARSET=UTF-8 only when no charset is
            /// present. Plain escaping removes both attributes, except on BASE64 fields, whose
            /// attributes stay.
            /// </summary>
            private void UpdateEscapeAttributes(bool escapeable)
            {
                if (escapeable)
                {
                    A[vAttribute.Encoding] = vEncoding.QuotedPrintable;
                    if (string.IsNullOrEmpty(A[vAttribute.Charset]))
                        A[vAttribute.Charset] = vCharset.Utf8;
                }
                else if (A[vAttribute.Encoding] != vEncoding.Base64)
                {
                    A.Remove(vAttribute.Encoding);
                    A.Remove(vAttribute.Charset);
                }
            }

            /// <summary>
            /// Retrieves the specified part from multifield key.
            /// The values are decoded and unescaped when neccessary.
            /// </summary>
            /// <param name="index">Starting from 0</param>
            public string GetValue(int index)
            {
                // Splits with the same ENCODING test as SetValue; an index at or past the number
                // of parts returns an empty string, so trailing parts missing from the raw value
                // read as empty.
                var parts = A["ENCODING"] == vEncoding.QuotedPrintable
                ? vParser.QuotedPrintable.DecodeAndSplit(_rv, Charset)
                : vParser.DefaultEscaping.DecodeAndSplit(_rv);

                return parts.Length <= index
                    ? string.Empty
                    : parts[index];
            }

            /// <summary>
            /// Normalizes the escaping and the number of values
            /// for a multi-field key.
            /// </summary>
            public void FormatMultiField(string key, int count)
            {
                // Only the first child named key is touched, and with none the call does nothing.
                // Writing part count-1 back with its own value makes SetValue pad the raw value to
                // count parts, so 'Doe' with count 2 becomes 'Doe;'. The same call re-escapes
                // every part, and parts beyond count are kept.
                var fields = this.E.FindByKey(key);
                if (fields == null || fields.Count < 1)
                    return;

                var field = fields[0];
                field.SetValue(count - 1, field.GetValue(count - 1));
            }

            /// <summary>
            /// Updates the escaping indicators, based
            /// on the value and the type of the element.
            /// </summary>
            public void ValidateValueAndAttributes()
            {
                // SetValue with index -1 rewrites no part but re-escapes every existing part and
                // recomputes ENCODING and CHARSET. BASE64 fields are skipped so their data and
                // attributes stay as parsed, and the parser runs this on every field it reads.
                if (A["ENCODING"] != vEncoding.Base64)
                    SetValue(-1, string.Empty);
            }

            #region Constructors
            /// <summary>
            /// E and A are assigned by reference, so the new node and c share one child list and
            /// one attribute table, and changes through either show in both. vCard and vCalendar
            /// wrap parsed blocks this way.
            /// </summary>
            public vObject(vObject c)
            {
                N = c.N;
                this.RV = c.RV;
                this.P = c.P;
                this.E = c.E;
                this.A = c.A;
            }
            public vObject(string name) { N = name; }
            /// <summary>
            /// The value is stored as the raw value without escaping.
            /// </summary>
            public vObject(string name, string v)
                : this(name) { _rv = v; }
            /// <remarks>
            /// parameters[0] is Name, parameters[1] is Value and 
            /// all subsequent elements are interpreted as key value pairs 
            /// starting from parameters[2]
            /// </remarks>
            public vObject(params string[] parameters)
                : this(parameters[0], parameters[1])
            {
                // Pairs are read from index 2 on: ('TEL', '555', 'HOME', '') visits only i = 3 and
                // sets A['HOME'] to an empty string, which makes HOME a flag. An odd trailing key
                // has no value and is not added, and parameters[1] is stored raw.
                for (int i = 3; i < parameters.Length; i += 2)
                    A[parameters[i - 1]] = parameters[i];
            }
            #endregion

            #region Key accessors

            /// <summary>
            /// A key containing '/' or '[' is resolved as a path starting at this node. A plain key
            /// collects direct children with exactly that name. Unlike the indexer, the plain-key
            /// branch adds no child and returns the shared Empty collection when nothing matches,
            /// which callers can test with IsEmpty.
            /// </summary>
            public vObjectCollection GetExistingFields(string Key)
            {
                vObjectCollection c = new vObjectCollection();

                if ((Key.Contains(@"/") || Key.Contains("[")))
                {
                    c.Add(this);

                    return DecodeVPath(c, Key.Split('/'), false);
                }
                else
                {
                    foreach (vObject v in E)
                    {
                        if (v.N == Key)
                            c.Add(v);
                    }

                    if (c.Count > 0)
                        return c;

                    else
                        return Versit.vObjectCollection.Empty;
                }
            }

            /// <summary>
            /// A plain-key read returns at least one node: when no child has the name, a child with
            /// that name and a null raw value is appended to E and returned. Such a child prints
            /// nothing, so getters like vCard.Subject can add nodes without adding output lines.
            /// Path keys go to DecodeVPath with CreateNotExisting false.
            /// </summary>
            public vObjectCollection this[string Key]
            {
                get
                {
                    vObjectCollection c = new vObjectCollection();

                    if ((Key.Contains(@"/") || Key.Contains("[")))
                    {
                        c.Add(this);

                        return DecodeVPath(c, Key.Split('/'), false);

                    }
                    else
                    {
                        foreach (vObject v in E)
                        {
                            if (v.N == Key)
                                c.Add(v);
                        }

                        if (c.Count == 0)
                        {
                            var o = new vObject(Key);
                            c.Add(o);
                            E.Add(o);
                        }
                        return c;
                    }
                }
                set
                {
                    // Only value's raw value is carried over, not its attributes, and it is stored
                    // without escaping: assigning a string here writes it verbatim, whereas
                    // setting .V escapes it. value.N is overwritten with the key along the way.
                    value.N = Key;
                    if ((Key.Contains(@"/") || Key.Contains("[")))
                    {
                        vObjectCollection c = new vObjectCollection();
                        c.Add(this);
                        // Path assignment creates a child carrying the '@' attributes when none
                        // matches, then writes into the first match.
                        DecodeVPath(c, Key.Split('/'), true).RV = value.RV;
                    }
                    else
                    {
                        // The value goes into the first child with this name, which the getter
                        // appends when it is missing.
                        if (this[Key].Count == 0)
                            E.Add(value);
                        else
                            this[Key].RV = value.RV;
                    }
                }
            }

            /// <summary>
            /// Lets a collection stand where a single node is expected by taking its first element;
            /// an empty collection, Empty included, makes the List indexer throw.
            /// </summary>
            public static implicit operator vObject(vObjectCollection c)
            {
                return c[0];
            }


            vObjectCollection DecodeVPath(vObjectCollection Parent, string[] KeysArray, bool CreateNotExisting)
            {
                if (KeysArray.Length == (KeysArray.Length >= 2 && KeysArray[1].StartsWith("@") ? 2 : 1))
                {
                    return DecodeVPathKey(Parent, KeysArray[0], KeysArray.Length >= 2 && KeysArray[1].StartsWith("@") ? KeysArray[1] : "", CreateNotExisting);
                }
                else
                {
                    // SubArray receives the segments left over after the consumed ones.
                    string[] SubArray = new string[KeysArray.Length - (KeysArray.Length >= 2 && KeysArray[1].StartsWith("@") ? 2 : 1)];

                    for (int i = KeysArray.Length >= 2 && KeysArray[1].StartsWith("@") ? 2 : 1; i < KeysArray.Length; i++)
                        SubArray[i - (KeysArray.Length >= 2 && KeysArray[1].StartsWith("@") ? 2 : 1)] = KeysArray[i];
                    
                        // Collection lookups act on their first element, so each deeper level
                        // searches only under the first node matched at the level above.
                        return DecodeVPath(DecodeVPathKey(Parent, KeysArray[0], KeysArray.Length >= 2 && KeysArray[1].StartsWith("@") ? KeysArray[1] : "", CreateNotExisting), SubArray, CreateNotExisting);

                }
            }

            /// <summary>
            /// A key of the form 'NAME[n]' selects the children named NAME under Parent's first
            /// node from position n to the end, not a single child: 'TEL[1]' yields every TEL but
            /// the first. An empty Parent gives Empty, and Convert.ToInt32 throws if the text
            /// between the brackets is not an integer.
            /// </summary>
            vObjectCollection DecodeVPathKey(vObjectCollection Parent, string Key, string Parameters, bool CreateNotExisting)
            {
                if (Key.EndsWith("]") && Key.Contains("["))
                {
                    if (!Parent.IsEmpty)
                        return Parent.E.FilterByName(Key.Substring(0, Key.LastIndexOf("["))).Range(Convert.ToInt32(Key.Substring(Key.LastIndexOf("[") + 1, Key.LastIndexOf("]") - Key.LastIndexOf("[") - 1)));
                    else return Versit.vObjectCollection.Empty;
                }
                else
                {
                    // Parent[Key] goes through the vObject indexer of Parent's first node, which
                    // appends a child named Key with a null raw value when none exists.
                    vObjectCollection c = Parent[Key];
                    string[] Parms = new string[0];

                    if (Parameters != "" && Parameters.StartsWith("@"))
                    {
                        // The text after '@' is split on ';' into filters. A bare name keeps nodes
                        // where that attribute is present, flags stored as empty strings included;
                        // NAME=VALUE keeps nodes whose attribute equals VALUE exactly.
                        // '@HOME;PKEY=3' keeps nodes flagged HOME whose PKEY is '3'.
                        Parms = (Parameters.TrimStart('@').Contains(";")) ? Parameters.TrimStart('@').Split(';') : new string[]{Parameters.TrimStart('@')};

                        foreach (string P in Parms)
                            c = (!P.Contains("=")) ? c.Filter(P) : c.Filter(P.Split('=')[0], P.Split('=')[1]);
                    }


                    // When creation is requested and no node passes every filter, a new child
                    // named Key is appended to Parent's first node and given each filter as an
                    // attribute, a bare name becoming an empty-valued flag. No older node passed
                    // all filters, so re-running them after each attribute leaves only the new
                    // node.
                    if (CreateNotExisting && c.Count == 0)
                    {
                        vObject o = new vObject(Key);
                        Parent.E.Add(o);
                        c = Parent[Key];

                        foreach (string P in Parms)
                        {
                            o.A[P.Contains("=") ? P.Split('=')[0] : P] = P.Contains("=") ? P.Split('=')[1] : "";

                            c = (!P.Contains("=")) ? c.Filter(P) : c.Filter(P.Split('=')[0], P.Split('=')[1]);
                        }

                        return c;
                    }
                    else return c;
                }
            }

            #endregion

            #region To string methods

            /// <summary>
            /// A node with children prints as a BEGIN/END group; a node without children prints as
            /// one field line.
            /// </summary>
            public override string ToString()
            {
                if (E.Count != 0)
                    return GroupToString();
                else
                    return LineToString();
            }

            string LineToString()
            {
                // A null raw value marks an absent field and yields an empty string, which
                // GroupToString skips; an empty but non-null raw value still prints as 'NAME:'.
                if (_rv == null)
                    return string.Empty;

                List<string> aList = new List<string>();

                // Hashtable lists keys newest first and each is inserted at the front here, so
                // attributes print in the order they were first set, e.g. ';CELL;PREF;PKEY=7'.
                // Empty-valued attributes print as bare flags.
                foreach (string a in A.Keys)
                    aList.Insert(0, a + (A[a] != string.Empty ? "=" + A[a] : string.Empty));

                string AString = aList.Count > 0 ? ";" + string.Join(";", aList.ToArray()) : string.Empty;

                // Quoted-printable lines are folded with '=' soft breaks, BASE64 data goes on
                // indented continuation lines under a bare 'NAME;...:' header, and everything else
                // is folded with CRLF plus a space. ENCODING is compared case-sensitively.
                switch (A[vAttribute.Encoding])
                {
                    case vEncoding.QuotedPrintable: return vParser.QuotedPrintable.BuildMultiLine(N + AString + ":" + _rv, vParser.LINE_LENGTH);
                    case vEncoding.Base64:
                        {
                            // Each chunk of LINE_LENGTH characters goes on its own line, starting
                            // with a space and ending in CRLF, so this form ends with a line break
                            // while the other two do not.
                            StringBuilder sb = new StringBuilder();
                            sb.Append(N);
                            sb.Append(AString);
                            sb.Append(":");
                            sb.Append("\r\n");
                            foreach (var x in SplitIntoLines(_rv, vParser.LINE_LENGTH))
                            {
                                sb.Append(" ");
                                sb.Append(x);
                                sb.Append("\r\n");
                            }
                            return sb.ToString();
                        }
                    default: return vParser.DefaultEscaping.BuildMultiLine(N + AString + ":" + _rv, vParser.LINE_LENGTH);
                }
            }

            /// <summary>
            /// Cuts k into consecutive pieces of length characters, the last one shorter: 150
            /// characters at length 72 give 72, 72 and 6. An empty string gives no pieces.
            /// </summary>
            IEnumerable<string> SplitIntoLines(string k, int length)
            {
                var l = new List<string>();
                for (int j = 0; j < k.Length; j += length)
                    l.Add(k.Substring(j, Math.Min(length, k.Length - j)));
                return l;
            }

            /// <summary>
            /// Children print recursively in E order between BEGIN:N and END:N, and absent fields,
            /// which print as empty strings, are dropped. The trailing empty entry makes the joined
            /// text end with CRLF.
            /// </summary>
            string GroupToString()
            {
                List<string> RetString = new List<string>();

                RetString.Add("BEGIN:" + N);
                string EString;
                foreach (vObject o in E)
                {
                    EString = o.ToString();
                    if (!string.IsNullOrEmpty(EString)) RetString.Add(EString);
                }

                RetString.Add("END:" + N);

                RetString.Add(string.Empty);

                return string.Join("\r\n", RetString.ToArray());
            }


            #endregion



        }


        /// <summary>
        /// Event view whose properties read and write named children through the creating indexer.
        /// </summary>
        public class vCalendar : vObject
        {

            /// <summary>
            /// Starts as a bare block named VEVENT with no children.
            /// </summary>
            public vCalendar()
                : base("VEVENT")
            {

            }

            public vCalendar(vObject block)
                : base(block)
            {
                // After the shared copy, DTSTART and DTEND lose their raw value when they hold
                // text no ParseDate form accepts. Reading them also appends empty children when
                // the block lacked them.
                this["DTSTART"].CheckIsProperDate(); this["DTEND"].CheckIsProperDate();
            }

            public string Subject
            {
                get { return this["SUMMARY"].V; }
                set { this["SUMMARY"].V = value; }
            }

            public string Author
            {
                get { return this["ORGANIZER"].V; }
                // The indexer setter stores the text raw, unlike Subject, Location and
                // Description, which go through V and are escaped.
                set { this["ORGANIZER"] = value; }
            }

            public string Location
            {
                get { return this["LOCATION"].V; }
                set { this["LOCATION"].V = value; }
            }

            public DateTime? Start
            {
                get { return this["DTSTART"].ToDateTime(); }
                // The DateTime is stored through vObjectCollection's DateTime conversion as
                // 'yyyy-MM-ddTHH:mm', so seconds are lost; the getter reads it back through
                // ParseDate.
                set { this["DTSTART"] = value; }
            }

            public DateTime? End
            {
                get { return this["DTEND"].ToDateTime(); }
                set { this["DTEND"] = value; }
            }

            public string Description
            {
                get { return this["DESCRIPTION"].V; }
                set { this["DESCRIPTION"].V = value; }
            }


        }


        /// <summary>
        /// Contact view mapping fields onto named children, onto parts of the N and ADR multi-part
        /// values and onto TEL children selected by attribute filters.
        /// </summary>
        public class vCard : vObject
        {
            private const string X_GIGA_CLIPPIC = "X-GIGA-CLIPPIC"; // hack hack; should be part of attribute definition scheme

            public vCard()
                : base("VCARD")
            {
                // Stored raw through the indexer setter; it needs no escaping and prints as
                // VERSION:2.1.
                this["VERSION"] = @"2.1";
            }

            public vCard(vObject block)
                : base(block)
            {
                // A BDAY whose text no ParseDate form accepts loses its raw value; a missing BDAY
                // is appended empty by the lookup.
                this["BDAY"].CheckIsProperDate();
            }

            /// <param name="enc">If not given UTF8 is always assumend.</param>
            public string ToString(Encoding enc)
            {
                // Printing changes the card first: N is padded to two parts and ADR to seven,
                // PHOTO gets TYPE=JPEG when it holds data, BDAY is made to print, and every field
                // with another charset is re-encoded in enc.
                FormatMultiField("N", 2);
                FormatMultiField("ADR", 7);

                var p = Picture;
                if (p != null && p.Length > 0)
                {
                    this["PHOTO"].A["TYPE"] = "JPEG";
                }

                // A BDAY whose value decodes to null, as when the lookup just created it, gets an
                // empty raw value, so the output contains a 'BDAY:' line even without a date.
                if (this["BDAY"].V == null)
                    this["BDAY"] = string.Empty;

                // make sure stuff is encoded with utf8 rather than gb2312, etc.
                foreach (var e in E)
                {
                    // Fields without CHARSET, or whose CHARSET equals enc's body name ignoring
                    // case, are skipped; Encoding.UTF8.BodyName is 'utf-8', so 'UTF-8' fields stay
                    // as they are.
                    var ch = e.A["CHARSET"];
                    if (string.IsNullOrEmpty(ch) || String.Compare(ch, enc.BodyName, true) == 0)
                        continue;
                    // Other fields are split and decoded as quoted-printable in their old charset,
                    // and each part is re-encoded as quoted-printable in enc and rejoined with
                    // ';', with CHARSET rewritten in upper case.
                    var parts = vParser.QuotedPrintable.DecodeAndSplit(e.RV, ch);
                    e.A["CHARSET"] = enc.BodyName.ToUpper();
                    var partsNew = new List<string>();
                    foreach (var x in parts)
                        partsNew.Add(vParser.QuotedPrintable.Encode(x, enc.BodyName.ToUpper()));
                    e.RV = string.Join(";", partsNew.ToArray());
                }

                return base.ToString();
            }

            public override string ToString()
            {
                // Uses UTF-8 as the target charset.
                return ToString(Encoding.UTF8);
            }

            public string LUID
            {
                // FindByLuid compares against this value.
                get { return this["X-IRMC-LUID"].V; }
            }
            public string MUID
            {
                get { return this["X-MUID"].V; }
                set { this["X-MUID"] = value; }
            }
            public string FirstName
            {
                // N is multi-part: part 1 holds FirstName and part 0 Surname, and SetValue keeps
                // the other part when one is written. The indexer always returns a child here, so
                // O returns that child.
                get { return this["N"].O.GetValue(1); }
                set { this["N"].O.SetValue(1, value); }
            }
            public string Surname
            {
                get { return this["N"].O.GetValue(0); }
                set { this["N"].O.SetValue(0, value); }
            }
            public string PhoneNumberHome
            {
                // Reads the first TEL child flagged HOME; the setter creates a TEL with a HOME
                // flag when none exists and stores the number raw.
                get { return this["TEL/@HOME"].V; }
                set { this["TEL/@HOME"] = value; }
            }
            public string PhoneNumberWork
            {
                get { return this["TEL/@WORK"].V; }
                set { this["TEL/@WORK"] = value; }
            }
            public string PhoneNumberCell
            {
                get { return this["TEL/@CELL"].V; }
                set { this["TEL/@CELL"] = value; }
            }
            public string EMailAddress
            {
                get { return this["EMAIL"].V; }
                set { this["EMAIL"].V = value; }
            }
            public DateTime? SpecialDate
            {
                // Uses the BDAY child, the same one ToString forces to print.
                get { return this["BDAY"].ToDateTime(); }
                set { this["BDAY"] = value; }
            }
            public DateTime? AnniversaryDate
            {
                // Selects children of that name whose TYPE equals 'ANNV'; setting creates one with
                // TYPE=ANNV when missing and stores the date as 'yyyy-MM-ddTHH:mm'.
                get { return this["X-OBLENIA-SPECIAL-DATE/@TYPE=ANNV"].ToDateTime(); }
                set { this["X-OBLENIA-SPECIAL-DATE/@TYPE=ANNV"] = value; }
            }
            public DateTime? BirthdayDate
            {
                get { return this["X-OBLENIA-SPECIAL-DATE/@TYPE=BDAY"].ToDateTime(); }
                set { this["X-OBLENIA-SPECIAL-DATE/@TYPE=BDAY"] = value; }
            }
            public string PhoneNumberFax
            {
                get { return this["TEL/@FAX"].V; }
                set { this["TEL/@FAX"] = value; }
            }
            //HACK: apparently phone numbers are treated as urls
            public string PhoneNumberUrl1
            {
                // Selects TEL children flagged INTERNET whose N attribute is '1'; the setter
                // creates 'TEL;INTERNET;N=1' when none exists.
                get { return this["TEL/@INTERNET;N=1"].V; }
                set { this["TEL/@INTERNET;N=1"] = value; }
            }
            public string PhoneNumberUrl
            {
                // Takes the first TEL flagged INTERNET whatever its N attribute, so it returns the
                // same child as PhoneNumberUrl1 when that one comes first.
                get { return this["TEL/@INTERNET"].V; }
                set { this["TEL/@INTERNET"] = value; }
            }
            public string PhoneNumberWork1
            {
                get { return this["TEL/@WORK;N=1"].V; }
                set { this["TEL/@WORK;N=1"] = value; }
            }
            public string PhoneNumberCell1
            {
                get { return this["TEL/@CELL;N=1"].V; }
                set { this["TEL/@CELL;N=1"] = value; }
            }
            public string PhoneNumberHome1
            {
                get { return this["TEL/@HOME;N=1"].V; }
                set { this["TEL/@HOME;N=1"] = value; }
            }
            public string PhoneNumberWork2
            {
                get { return this["TEL/@WORK;N=2"].V; }
                set { this["TEL/@WORK;N=2"] = value; }
            }
            public string PhoneNumberCell2
            {
                get { return this["TEL/@CELL;N=2"].V; }
                set { this["TEL/@CELL;N=2"] = value; }
            }
            public string PhoneNumberHome2
            {
                get { return this["TEL/@HOME;N=2"].V; }
                set { this["TEL/@HOME;N=2"] = value; }
            }
            public string AddressStreet
            {
                // ADR parts 2 to 6 hold street, city, state, postal code and country; ToString
                // pads ADR to seven parts so all of them exist on output.
                get { return this["ADR"].O.GetValue(2); }
                set { this["ADR"].O.SetValue(2, value); }
            }
            public string AddressCity
            {
                get { return this["ADR"].O.GetValue(3); }
                set { this["ADR"].O.SetValue(3, value); }
            }
            public string AddressState
            {
                get { return this["ADR"].O.GetValue(4); }
                set { this["ADR"].O.SetValue(4, value); }
            }
            public string AddressPostalCode
            {
                get { return this["ADR"].O.GetValue(5); }
                set { this["ADR"].O.SetValue(5, value); }
            }
            public string AddressCountry
            {
                get { return this["ADR"].O.GetValue(6); }
                set { this["ADR"].O.SetValue(6, value); }
            }
            public byte[] Picture
            {
                get
                {
                    // The PHOTO value is base64-decoded; an absent or empty value gives an empty
                    // array, and text that is not base64 makes Convert.FromBase64String throw.
                    var s = this["PHOTO"].V;
                    return !string.IsNullOrEmpty(s)
                        ? Convert.FromBase64String(s)
                        : new byte[0];
                }
                set
                {
                    var v = this["PHOTO"];

                    // ENCODING is set to BASE64 before V so the V setter picks backslash escaping,
                    // which leaves base64 text unchanged, and keeps the attribute. A null or empty
                    // array stores a null raw value, so PHOTO prints nothing.
                    v.A["ENCODING"] = "BASE64";
                    v.V = value == null || value.Length == 0
                        ? null
                        : Convert.ToBase64String(value);
                }
            }
            public string PictureFileId // hack hack; everything is core versit data, but this is not
            {
                get { return this[X_GIGA_CLIPPIC].V; }
                set { this[X_GIGA_CLIPPIC].V = value; }
            }
            public string WebPage
            {
                get { return this["URL"].V; }
                set { this["URL"].V = value; }
            }
            public string JobTitle
            {
                get { return this["TITLE"].V; }
                set { this["TITLE"].V = value; }
            }
            public string Company
            {
                get { return this["ORG"].V; }
                set { this["ORG"].V = value; }
            }

            public string Note
            {
                get
                {                    
                    // For BASE64 notes the decoded text is itself base64 and is turned into a
                    // string as UTF-8 when CHARSET is exactly 'UTF-8', otherwise as ASCII; other
                    // notes return V as is.
                    string v = this["NOTE"].V;
                    if (this["NOTE"].A["ENCODING"] == "BASE64")
                    {
                        Encoding e = (this["NOTE"].A["CHARSET"] == "UTF-8" ? Encoding.UTF8 : Encoding.ASCII);
                        v = e.GetString(Convert.FromBase64String(v));
                    }

                    return v;
                }
                set { this["NOTE"].V = value; }
            }

            /// <summary>
            /// Creates a phone number field for number type T, P-Key and value.
            /// </summary>
            public void SetNumber(string telParameter, string pKey, string number, string preferredPKey)
            {
                // Without pKey a new TEL flagged with telParameter is appended on every call, even
                // when an identical one exists, and an empty number adds nothing. With pKey the
                // number goes raw into the TEL flagged telParameter whose PKEY matches, created
                // when missing. ('CELL', '7', n, '7') uses 'TEL/@CELL;PREF;PKEY=7' and creates
                // 'TEL;CELL;PREF;PKEY=7'.
                if (string.IsNullOrEmpty(pKey))
                {
                    if (string.IsNullOrEmpty(number)) return; //We can't build a field with empty number.
                    //This is a custom number, without subtype.
                    E.Add(new vObject("TEL", number, telParameter, ""));
                    return;
                }

                var key = "TEL/@" + telParameter + ";PKEY=" + pKey;

                if (!string.IsNullOrEmpty(pKey)
                    && !string.IsNullOrEmpty(preferredPKey)
                    && pKey == preferredPKey)
                    key = "TEL/@" + telParameter + ";PREF;PKEY=" + pKey; //Preferred number

                this[key] = number;
            }
        }

        public class vCardCollection : List<vCard>
        {
            /// <summary>
            /// Linear scan returning the first card whose LUID equals luid, or null; reading LUID
            /// appends an empty X-IRMC-LUID child to cards that lack one.
            /// </summary>
            public vCard FindByLuid(string luid)
            {
                foreach (var vCard in this)
                    if (vCard.LUID == luid)
                        return vCard;

                return null;
            }

            public static vCardCollection FromBytes(byte[] buffer)
            {
                // A new parser is created because vParser keeps its root and open block between
                // calls; StreamReader reads UTF-8 unless a byte-order mark names another encoding.
                vParser p = new vParser();

                var vo = p.ParseStream(new MemoryStream(buffer), null);
                return FromVObject(vo);
            }

            public static vCardCollection FromVObject(vObject vo)
            {
                vCardCollection l = new vCardCollection();

                // The parser files later top-level blocks under the first, so the cards are the
                // root itself when it is a VCARD plus its direct VCARD children. Each vCard shares
                // children and attributes with the parsed tree, and GetExistingFields adds nothing
                // when no VCARD child exists.
                if (vo.N == "VCARD")
                    l.Add(new vCard(vo));

                foreach (var n in vo.GetExistingFields("VCARD"))
                {
                    l.Add(new vCard(n));
                }

                return l;

            }
        }

        /// <summary>
        /// Typed wrapper over System.Collections.Hashtable: a missing key, or a stored value of
        /// another type, reads as null through 'as'.
        /// </summary>
        public class Hashtable1<K, T> where K : class where T : class
        {
            Hashtable h = new Hashtable();

            public System.Collections.ICollection Keys { get { return h.Keys; } }
            public void Remove(K key) { h.Remove(key); }
            public System.Collections.ICollection Values { get { return h.Values; } }

            public T this[K key]
            {
                get { return h[key] as T; }
                set { h[key] = value; }
            }

            public bool ContainsKey(K key) { return h.ContainsKey(key); }
        }

        /// <summary>
        /// Ordered map in two parallel lists where keys[i] belongs to vals[i]. Lookups scan
        /// linearly with Equals, exact and case-sensitive for strings; a missing key reads as null
        /// and removing one does nothing.
        /// </summary>
        public class Hashtable<K, T> where K : class where T : class
        {
            List<K> keys = new List<K>();
            List<T> vals = new List<T>();

            public System.Collections.ICollection Keys { get { return keys; } }

            int findIndex(K key)
            {
                for (int i = 0; i < keys.Count; ++i)
                    if (key.Equals(keys[i]))
                        return i;

                return -1;
            }

            public void Remove(K key)
            {
                int idx = findIndex(key);
                if (idx == -1) return;

                keys.RemoveAt(idx);
                vals.RemoveAt(idx);
            }

            public System.Collections.ICollection Values { get { return vals; } }

            public T this[K key]
            {
                get
                {
                    int idx = findIndex(key);
                    return idx == -1 ? default(T) : vals[idx];
                }
                set
                {
                    int idx = findIndex(key);

                    if (idx == -1)
                    {
                        // New keys go to the front, so Keys lists the newest first, which
                        // LineToString reverses back into insertion order; replacing a value keeps
                        // its position.
                        keys.Insert(0, key);
                        vals.Insert(0, value);
                    }
                    else
                    {
                        vals[idx] = value;
                    }
                }
            }

            public bool ContainsKey(K key) { return findIndex(key) != -1; }
        }

        /// <summary>
        /// The convenience members V, RV, N, A, E and the string indexer act on the first element,
        /// so a lookup result can be used like a single node.
        /// </summary>
        public class vObjectCollection : List<vObject>
        {
            public vObjectCollection()
            {
            }

            /// <summary>
            /// Returns true if the empty object is referenced.
            /// </summary>
            public bool IsEmpty { get { return this == Empty; } }

            /// <summary>
            /// Shared result of failed lookups; IsEmpty compares by reference to it, so a newly
            /// built empty collection is not IsEmpty.
            /// </summary>
            public static vObjectCollection Empty = new vObjectCollection();

            public static implicit operator vObjectCollection(DateTime n)
            {
                // Yields a nameless node whose raw value is the date in 'yyyy-MM-ddTHH:mm' with
                // the invariant culture, dropping seconds: 14:05:30 becomes 'T14:05'.
                return new vObjectCollection() { new vObject(string.Empty, n.ToString("yyyy-MM-ddTHH:mm", System.Globalization.CultureInfo.InvariantCulture)) };
            }

            public static implicit operator vObjectCollection(string n)
            {
                // The string becomes the raw value of a nameless node without escaping.
                return new vObjectCollection() { new vObject(string.Empty, n) };
            }

            public static implicit operator vObjectCollection(string[] n)
            {
                // String arrays are refused at run time.
                throw new Exception("No longer supported!");
            }

            /// <summary>
            /// Hides List.Add to return the added node; calls made through a List&lt;vObject&gt;
            /// reference reach the base method instead.
            /// </summary>
            public new vObject Add(vObject e)
            {
                base.Add(e);
                return e;
            }

            public vObjectCollection this[string key]
            {
                get
                {
                    // Delegates to the first node's indexer, which can append a child to that
                    // node; an empty collection yields Empty.
                    return Count > 0 ? base[0][key] : Empty;
                }
            }

            public vObjectCollection FindByKey(string key)
            {
                // Returns null, not Empty, both for a collection with no elements and when no
                // element has the name.
                if (Count == 0)
                    return null;

                vObjectCollection c = new vObjectCollection();
                foreach (vObject v in this)
                {
                    if (v.N == key)
                        c.Add(v);
                }

                return c.Count > 0 ? c : null;
            }

            public string V
            {
                // Getters on an empty collection return null; setters write into the first element
                // and throw when there is none.
                get
                {
                    return Count > 0 ? base[0].V : null;
                }
                set
                {
                    base[0].V = value;
                }
            }

            public string RV
            {
                get
                {
                    return Count > 0 ? base[0].RV : null;
                }
                set
                {
                    base[0].RV = value;
                }
            }

            public vObject O
            {
                get
                {
                    // Adds a node when the collection is empty, named after N, which is null at
                    // that point, and added to this collection only.
                    if (Count == 0)
                        base.Add(new vObject(N));
                    return base[0];
                }
            }

            public string N
            {
                get
                {
                    return Count > 0 ? base[0].N : null;
                }
                set
                {
                    base[0].N = value;
                }
            }

            public Versit.Hashtable<string, string> A
            {
                get
                {
                    return Count > 0 ? base[0].A : null;
                }
            }

            public vObjectCollection E
            {
                get
                {
                    return Count > 0 ? base[0].E : null;
                }
            }


            public vObjectCollection Filter(string Name)
            {
                vObjectCollection f = new vObjectCollection();
                foreach (vObject o in this)
                {
                    // Keeps nodes where the attribute is present; flags stored with an empty
                    // string pass.
                    if (o.A[Name] != null) f.Add(o);
                }
                return f;
            }

            public vObjectCollection Filter(string Name, string Value)
            {
                vObjectCollection f = new vObjectCollection();
                foreach (vObject o in this)
                {
                    // Value match is exact and case-sensitive; nodes lacking the attribute are
                    // dropped.
                    if (o.A[Name] != null && o.A[Name] == Value) f.Add(o);
                }
                return f;
            }


            public vObjectCollection FilterByName(string Name)
            {
                vObjectCollection f = new vObjectCollection();
                foreach (vObject o in this)
                {
                    if (o.N == Name) f.Add(o);
                }
                return f;
            }

            public vObjectCollection Range(int Start)
            {
                vObjectCollection f = new vObjectCollection();
                // Copies elements from Start to the end: Start 1 on three elements yields the last
                // two, and Start at or past Count yields an empty collection.
                for (int i = Start; i < Count; i++)
                {
                    f.Add(this[i]);
                }
                return f;
            }


            public DateTime? ToDateTime()
            {
                DateTime parsedDateTime;
                // Null when the collection is empty, the first value is null, or no ParseDate form
                // fits.
                return V != null && ParseDate(V, out parsedDateTime)
                    ? parsedDateTime
                    : (DateTime?)null;
            }

            public bool IsValidDateTime()
            {
                if (V == null) return false;
                DateTime parsedDateTime;
                return ParseDate(V, out parsedDateTime);
            }

            public void CheckIsProperDate()
            {
                DateTime parsedDateTime;
                var val = V;
                // Missing or empty text is left alone; non-empty text that fails ParseDate gets a
                // null raw value, which drops the field from output.
                if (!string.IsNullOrEmpty(val) && !ParseDate(val, out parsedDateTime)) RV = null;
            }

            private static bool ParseDate(string text, out DateTime dt)
            {
                dt = DateTime.MinValue;
                if (string.IsNullOrEmpty(text)) return false;
                // TryParse with the current culture goes first, so its reading of ambiguous text
                // depends on the machine's culture; after it the compact yyyyMMdd, yyyyMMddTHHmmss
                // and the same with a trailing Z are tried with the invariant culture, and the
                // first success wins.
                if (DateTime.TryParse(text, out dt))
                    return true;

                try
                {
                    dt = DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture);
                    return true;
                }
                catch { }

                try
                {
                    dt = DateTime.ParseExact(text, "yyyyMMddTHHmmss", CultureInfo.InvariantCulture);
                    return true;
                }
                catch { }

                try
                {
                    dt = DateTime.ParseExact(text, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                    return true;
                }
                catch { }

                return false;
            }
        }

        /// <summary>
        /// ENCODING values; the vObject code compares against them case-sensitively.
        /// </summary>
        public class vEncoding
        {
            public const string QuotedPrintable = "QUOTED-PRINTABLE";
            public const string Base64 = "BASE64";
        }

        public class vCharset
        {
            public const string Utf8 = "UTF-8";
            public const string GB2312 = "GB2312";
        }

        /// <summary>
        /// An instance keeps the root and the open block in fields across calls, so a second
        /// ParseStream on the same instance adds to the tree of the first.
        /// </summary>
        public class vParser
        {
            #region Some other properties

            /// <summary>
            /// Process-wide switch: when true, every non-null, non-BASE64 value written through V
            /// or SetValue becomes quoted-printable, not only values with a byte that needs hex
            /// escaping.
            /// </summary>
            public static bool AlwaysEscape = false;

            public static bool IsEscapingApplicable(string text, string charSet)
            {
                return AlwaysEscape || QuotedPrintable.IsEscapingApplicable(text, charSet);
            }

            /// <summary>
            /// Static fold width for all three output forms in LineToString, so changing it affects
            /// every later ToString.
            /// </summary>
            public static int LINE_LENGTH = 72;
            /// <summary>
            /// Trimmed from the end of names and attribute parts in FieldBuilder, where regex
            /// captures end in ';'.
            /// </summary>
            static char[] TRIM_CHARS = { ':', ';', '\n', '\r' };

            #endregion

            /// <summary>
            /// Delegate for the main parsing function - ParseStream
            /// </summary>
            /// <param name="block">The parsed block (vObject)</param>
            public delegate void ParsedBlockDelegate(vObject block);

            vObject resultBlock;
            vObject currentBlock;

            /// <summary>
            /// Parses an incoming stream into a collection including all
            /// </summary>
            /// <param name="ParserStream">Stream for reading</param>
            /// <param name="BlockCallback">A delegate to notify the invokee of a finished blck</param>
            public vObject ParseStream(Stream ParserStream, ParsedBlockDelegate BlockCallback)
            {
                // StreamReader reads UTF-8 unless a byte-order mark names another encoding.
                return ParseStreamReader(new StreamReader(ParserStream), BlockCallback);
            }

            public vObject ParseStreamReader(TextReader ParserStream, ParsedBlockDelegate BlockCallback)
            {
                while (true)
                {
                    // Each pass builds one logical line by merging continuation lines, turns it
                    // into a node and handles it as BEGIN, END or a field.
                    var line = ParserStream.ReadLine();
                    if (line == null) break;

                    // At end of input Peek returns -1, which cast to char is U+FFFF, none of the
                    // folding characters, so the loop below stops.
                    var nextChar = (char)ParserStream.Peek();
                    // Quoted-printable mode is decided from the first physical line alone.
                    bool quotedPrintable = vParser.QuotedPrintable.HasQuotedPrintableParameter(line);

                    var lineBuilder = new StringBuilder();

                    // A following line starting with space, tab or CR continues this one, and in
                    // quoted-printable mode so does a trailing '=' soft break:
                    // 'NOTE;ENCODING=QUOTED-PRINTABLE:ab=' followed by 'cd' joins into '...:abcd'.
                    while (nextChar == ' ' || nextChar == '\t' || nextChar == '\r'
                        || (quotedPrintable && (line.EndsWith(@"=")))) // folding
                    {
                        if (quotedPrintable && line.EndsWith(@"="))
                        {
                            // The soft-break '=' is trimmed and the next line is appended whole.
                            line = line.TrimEnd('=');
                        }
                        else
                        {
                            // For whitespace folding only the one leading character is consumed,
                            // so further leading spaces stay in the value.
                            ParserStream.Read();
                        }
                        var nextLine = ParserStream.ReadLine(); // next line
                        // The first physical line enters the builder once, on the first
                        // continuation; later passes only append.
                        if (lineBuilder.Length == 0)
                            lineBuilder.Append(line);
                        line = nextLine;
                        // line keeps its trailing '=' so the loop condition sees the next soft
                        // break, while the appended copy has it removed.
                        if (quotedPrintable && nextLine.EndsWith("="))
                        {
                            nextLine = nextLine.TrimEnd('=');
                        }
                        lineBuilder.Append(nextLine);

                        nextChar = (char)ParserStream.Peek();
                    }

                    // get full joint line (not wrapped up)
                    if (lineBuilder.Length > 0)
                    {
                        line = lineBuilder.ToString();
                    }

                    var o = FieldBuilder(line);


                    if (o != null)
                        switch (o.N)
                        {
                            case "BEGIN":
                                vObject co = new vObject(o);
                                // FieldBuilder read 'BEGIN:VCARD' as name BEGIN with value VCARD;
                                // swapping them names the block after its type.
                                co.N = o.RV;
                                co.RV = o.N;
                                co.P = currentBlock;
                                co.A = o.A;
                                // The first BEGIN becomes the root, and later blocks attach to the
                                // open block, or to the root when none is open.
                                if (resultBlock == null) resultBlock = co;
                                if (co.P != null)
                                    co.P.E.Add(co);
                                else if (co != resultBlock)
                                    resultBlock.E.Add(co); // a later top-level block (the next card of an export) is kept under the first
                                currentBlock = co;
                                break;
                            case "END":
                                // The finished block goes to the callback before the parser moves
                                // up to its parent; the END value is not compared with the block
                                // name.
                                if (BlockCallback != null)
                                    BlockCallback(currentBlock);
                                currentBlock = currentBlock.P;
                                break;
                            default:
                                if (currentBlock != null)
                                {
                                    // Each field is normalised to canonical escaping and
                                    // attributes before it is stored; a field before any BEGIN
                                    // throws.
                                    o.ValidateValueAndAttributes();
                                    currentBlock.E.Add(o);
                                }
                                else
                                    throw new FieldParsingException("Field without containing block :" + o.N);
                                break;
                        }
                }
                // Null when the input held no BEGIN line.
                return resultBlock;
            }

            public vObject FieldBuilder(string line)
            {
                // Escaped semicolons become U+FFFF so the regex does not take them as separators,
                // and are restored in the raw value at the end.
                line = line.Replace("\\;", "\uffff");

                // Group 1 captures each 'segment;' before the last one, group 2 the last segment
                // before the first ':', group 3 everything after that colon. 'TEL;HOME;PKEY=3:555'
                // gives group 1 'TEL;' and 'HOME;', group 2 'PKEY=3' and group 3 '555'.
                var rgx = new System.Text.RegularExpressions.Regex(@"([^:;]+[;])*([^:;]+):(.*)");

                vObject space = null;

                // field should contain at least ':'
                // so like: x:, x:y, x;y:x, etc.
                //
                if (!rgx.IsMatch(line))
                    throw new FieldParsingException(line);
                var colMatch = rgx.Match(line);

                space = new vObject("");
                if (colMatch.Groups[1].Success)
                {
                    // With parameters, the first capture is the name and every later capture plus
                    // group 2 is an attribute, so the example gives name TEL, flag HOME and
                    // PKEY=3; a part without '=' becomes an empty-valued flag.
                    space.N = colMatch.Groups[1].Captures[0].Value.TrimEnd(TRIM_CHARS);
                    for (int i = 1; i < colMatch.Groups[1].Captures.Count + 1; i++)
                    {
                        string am = (i < colMatch.Groups[1].Captures.Count
                            ? colMatch.Groups[1].Captures[i].Value
                            : colMatch.Groups[2].Captures[0].Value);
                        string[] av = am.Split('=');
                        space.A[av[0].TrimEnd(TRIM_CHARS)] =
                            am.Contains("=")
                            ? av[1].TrimEnd(TRIM_CHARS)
                            : "";
                    }
                }
                else
                {
                    // Without parameters group 2 is the name, as in 'FN:Ann'.
                    space.N = colMatch.Groups[2].Captures[0].Value.TrimEnd(TRIM_CHARS);
                }

                // The raw value keeps its escapes and quoted-printable as read; only the
                // placeholder turns back into '\;'.
                space.RV = colMatch.Groups[3].Value.Replace("\uffff", "\\;");

                return space;
            }

            /// <summary>
            /// Exception fired on Error during field parsing
            /// </summary>
            public class FieldParsingException : Exception
            {
                public FieldParsingException(string line)
                    : base("Improper parsing of line : " + line)
                {

                }
            }

            public class DefaultEscaping
            {
                /// <summary>
                /// According to http://en.wikipedia.org/wiki/VCard
                /// </summary>
                public static string Decode(string line)
                {
                    if (string.IsNullOrEmpty(line)) return line;

                    // Null or empty comes back unchanged. The replacements run in this order: '\\'
                    // to '\', '\;' to ';', then '\n' and '\N' to a newline, so 'a\;b\nc' decodes
                    // to 'a;b', a newline, 'c'.
                    line = line.Replace(@"\\", @"\");
                    line = line.Replace(@"\;", @";");
                    line = line.Replace(@"\n", "\n");
                    line = line.Replace(@"\N", "\n");

                    return line;
                }

                public static string Encode(string line)
                {
                    if (string.IsNullOrEmpty(line)) return line;

                    // Backslashes are doubled first so the escapes added next are not doubled
                    // again; 'a;b' becomes 'a\;b', and carriage returns and commas pass through.
                    line = line.Replace(@"\", @"\\");
                    line = line.Replace(@";", @"\;");
                    line = line.Replace("\n", @"\n");

                    return line;
                }

                public static string BuildMultiLine(string line, int length)
                {

                    // Inserts CRLF plus a space every length characters, counted in the growing
                    // string; when a fold already exists, counting restarts length characters
                    // after the last one. A 100-character line at 72 gets one fold at 72, and the
                    // next position, 144, lies past the 103-character result.
                    int s = line.Contains("\r\n ") ? line.LastIndexOf("\r\n ") + length : length;
                    //. Lines of text SHOULD NOT be longer than 75 octets
                    for (; s < line.Length; s = s + length)
                        line = line.Insert(s, "\r\n ");

                    return line;
                }

                /// <summary>
                /// Splits on ';' not preceded by a backslash, then decodes each part: 'a;b\;c'
                /// gives 'a' and 'b;c', ';x' gives an empty part and 'x', and 'a;' gives 'a' and an
                /// empty part, which keeps the padding made by SetValue. Null or empty input gives
                /// no parts.
                /// </summary>
                public static string[] DecodeAndSplit(string line)
                {
                    if (string.IsNullOrEmpty(line))
                        return new string[0];

                    var parts = new List<string>();
                    var sr = new StringReader(line);
                    var sb = (StringBuilder)null;
                    var pr = ' ';
                    for (; ; )
                    {
                        int next = sr.Read();

                        if (next == -1)
                            break;
                        var nc = (char)next;

                        // if we can, treat as a separator
                        if (nc == ';' && pr != '\\')
                        {
                            parts.Add(sb != null ? sb.ToString() : string.Empty);
                            sb = new StringBuilder();
                        }
                        else
                        {
                            // add to current part
                            if (sb == null) sb = new StringBuilder();
                            sb.Append(nc);
                        }

                        // Only the character right before a ';' decides whether it is escaped.
                        pr = nc;
                    }
                    if (sb != null) parts.Add(sb.ToString());

                    var v = parts.ToArray();
                    for (int i = 0; i < v.Length; ++i)
                        v[i] = DefaultEscaping.Decode(v[i]);
                    return v;
                }
            }

            public class QuotedPrintable
            {
                public static string Decode(string line, string charSet)
                {
                    // Each run of consecutive '=XX' escapes is decoded as one byte sequence in
                    // charSet, so multi-byte characters survive: '=C3=A9' in utf-8 gives 'é'.
                    // Backslash escapes for '\' and ';' are removed afterwards, matching Encode.
                    var rgx = new System.Text.RegularExpressions.Regex("(=([0-9A-F]{2}))+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    line = rgx.Replace(line, (match) =>
                    {

                        var decode = new byte[match.Groups[2].Captures.Count];
                        for (int i = 0; i < match.Groups[2].Captures.Count; i++)
                        {
                            decode[i] = Convert.ToByte(Convert.ToInt32(match.Groups[2].Captures[i].Value, 16));
                        }

                        return Encoding.GetEncoding(charSet).GetString(decode);
                    });


                    line = line.Replace(@"=3D", @"=");

                    line = line.Replace(@"\\", @"\");
                    line = line.Replace(@"\;", @";");
                    return line;
                }

                /// <summary>
                /// Splitting happens before hex decoding, so a semicolon produced by decoding does
                /// not split a part; each part is then decoded in charSet.
                /// </summary>
                public static string[] DecodeAndSplit(string line, string charSet)
                {
                    if (string.IsNullOrEmpty(line))
                        return new string[0];

                    var parts = new List<string>();
                    var sr = new StringReader(line);
                    var sb = (StringBuilder)null;
                    var pr = ' ';
                    for (; ; )
                    {
                        int next = sr.Read();

                        if (next == -1)
                            break;
                        var nc = (char)next;

                        // if we can, treat as a separator
                        if (nc == ';' && pr != '\\')
                        {
                            parts.Add(sb != null ? sb.ToString() : string.Empty);
                            sb = new StringBuilder();
                        }
                        else
                        {
                            // add to current part
                            if (sb == null) sb = new StringBuilder();
                            sb.Append(nc);
                        }

                        pr = nc;
                    }
                    if (sb != null) parts.Add(sb.ToString());

                    var v = parts.ToArray();
                    for (int i = 0; i < v.Length; ++i)
                        v[i] = QuotedPrintable.Decode(v[i], charSet);
                    return v;
                }

                /// <summary>
                /// Escape using the "quoted-printable" method
                /// such that it can be represented with ascii 
                /// within versit format.
                /// </summary>
                public static string Encode(string line, string charSet)
                {
                    // Bytes in charSet below 32, from 126 up, and '=' become '=XX' in upper-case
                    // hex, and the rest are copied as characters: 'a=é' in UTF-8 gives
                    // 'a=3D=C3=A9'. Backslashes and ';' are then escaped, so parts can be joined
                    // with ';'.
                    var bytes = Encoding.GetEncoding(charSet).GetBytes(line);
                    var sb = new StringBuilder();
                    foreach (var b in bytes)
                    {
                        if (b >= 126 || b < 32 || b == '=')
                        {
                            sb.Append("=" + b.ToString("X2"));
                        }
                        else
                        {
                            sb.Append(Char.ConvertFromUtf32(b));
                        }
                    }
                    sb = sb.Replace(@"\", @"\\");
                    sb = sb.Replace(@";", @"\;");

                    return sb.ToString();
                }

                public static string BuildMultiLine(string line, int length)
                {
                    // http://tools.ietf.org/html/rfc2045#section-6.7
                    string l = line;
                    string softBreak = "=\r\n";
                    // Places '=' CRLF soft breaks so none lands inside an '=XX' escape. j starts
                    // at length - 2, 70 for 72, and steps back while either of the two characters
                    // before it is '='. With '=C3' at 68 to 70, j moves from 70 to 68 and the
                    // break goes before the '='. The next candidate is length characters further
                    // on.
                    int j = length - softBreak.Length + 1;
                    while (j < line.Length)
                    {
                        // Any line that is longer [should not be longer]
                        // can be folded by the insertion of a line
                        // break immediately preceding the = where the
                        // break is desired.
                        while (l[j - 1] == '=' || l[j - 2] == '=') --j;
                        // We must not break after escape characters,
                        // as e.g. =F0 is split into =F and 0,
                        // which is obviously invalid

                        l = l.Insert(j, softBreak);

                        j = j + length;
                    }

                    return l;
                }

                public static bool IsEscapingApplicable(string line, string charSet)
                {
                    // Same byte test as Encode: true once any byte in charSet would become '=XX',
                    // so 'Cafe' gives false while 'Café' and 'a=b' give true.
                    var bytes = Encoding.GetEncoding(charSet).GetBytes(line);

                    foreach (var b in bytes)
                    {
                        if (b >= 126 || b < 32 || b == '=')
                            return true;
                    }

                    return false;
                }

                public static bool HasQuotedPrintableParameter(string line)
                {
                    // Case-insensitive search for ENCODING=QUOTED-PRINTABLE as a parameter ending
                    // before a ':', e.g. 'NOTE;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:...'.
                    var o = new System.Text.RegularExpressions.Regex(@"([^:;]+);([^:;]+[;])*ENCODING=QUOTED-PRINTABLE([;][^:;]+)*:",
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    return o.IsMatch(line);
                }
            }


        }
        /// <summary>
        /// The two attributes UpdateEscapeAttributes maintains; they equal the 'ENCODING' and
        /// 'CHARSET' literals used elsewhere.
        /// </summary>
        public static class vAttribute
        {
            public const string Encoding = "ENCODING";
            public const string Charset = "CHARSET";
        }
        #endregion
    }
}
