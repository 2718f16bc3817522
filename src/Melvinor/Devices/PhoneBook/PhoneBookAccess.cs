/*
 * Reads and writes the phonebook with OBEX GET and PUT on fixed IrMC object names, each request
 * going through a client whose path SetPath(null) resets first. vCard text is encoded and decoded
 * in the charset the handset reports, or in UTF-8 when it reports none. New entries get their luid
 * back from the reply's application parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvinor.Protocols.Obex;
using static Melvinor.Data.Format.Versit;

namespace Melvinor.Devices.PhoneBook
{
    /// <summary>What the phonebook holds and takes (IrMC telecom/pb/info.log) and the charset of its vCards.</summary>
    public class Caps
    {
        public int TotalRecords;
        public int MaximumRecords;
        public Encoding CharsetAsEncoding;
    }

    /// <summary>
    /// The handset's phonebook over OBEX as IrMC lays it out: telecom/pb.vcf for all entries, telecom/pb/luid/&lt;luid&gt;.vcf
    /// for one; a new entry goes to telecom/pb/luid/.vcf and the handset answers its luid.
    /// </summary>
    public class PhoneBookAccess
    {
        public delegate void ContactReadHandler();

        private const string All = "telecom/pb.vcf";
        private const string Info = "telecom/pb/info.log";
        private const string Entry = "telecom/pb/luid/{0}.vcf";
        private const byte TagLuid = 0x01;

        private readonly Handset _handset;

        internal PhoneBookAccess(Handset handset)
        {
            _handset = handset;
        }

        private ObexClient Obex
        {
            get
            {
                ObexClient obex = _handset.Driver.Obex;
                // Every access resets the path, so the relative telecom names do not depend on
                // where earlier requests left the client.
                obex.SetPath(null);
                return obex;
            }
        }

        public Caps GetCaps()
        {
            Caps c = new Caps();
            c.CharsetAsEncoding = (_handset.Caps.Charset.Value as Encoding) ?? Encoding.UTF8;
            string info = Encoding.ASCII.GetString(Obex.Get(Info, null, null, null, null, null));
            // Each "Key: value" line is split at its first colon and trimmed, so "Total-Records:
            // 12\r" gives 12. Lines without a colon and other keys are skipped, and a missing key
            // leaves 0.
            foreach (string line in info.Split('\n'))
            {
                string[] kv = line.Split(new char[] { ':' }, 2);
                if (kv.Length < 2)
                    continue;
                if (kv[0].Trim() == "Total-Records")
                    c.TotalRecords = int.Parse(kv[1].Trim());
                else if (kv[0].Trim() == "Maximum-Records")
                    c.MaximumRecords = int.Parse(kv[1].Trim());
            }
            return c;
        }

        /// <summary>Reads all entries (one vCard after the other); onContact is called once for each entry read.</summary>
        public vCardCollection GetAllContactsWithProgress(ContactReadHandler onContact)
        {
            const string end = "END:VCARD";
            string all = Charset.GetString(Obex.Get(All, null, null, null, null, null));
            vCardCollection cards = new vCardCollection();
            // Cuts the text after each END:VCARD, so every card ends with that line and text after
            // the last one is dropped. For "BEGIN:VCARD…END:VCARD\r\nBEGIN:VCARD…END:VCARD\r\n"
            // two cards are parsed; Trim removes the line break that starts the second.
            for (int i = all.IndexOf(end); i >= 0; i = all.IndexOf(end))
            {
                string one = all.Substring(0, i + end.Length);
                all = all.Substring(i + end.Length);
                cards.Add(new vCard(new vParser().ParseStreamReader(new StringReader(one.Trim()), null)));
                if (onContact != null)
                    onContact();
            }
            return cards;
        }

        public byte[] GetRawContact(string luid)
        {
            return Obex.Get(string.Format(Entry, luid), null, null, null, null, null);
        }

        /// <summary>Adds an entry; gives its luid.</summary>
        public string PutContact(string vcard)
        {
            List<byte[]> ap = new List<byte[]>();
            // An empty luid makes the name "telecom/pb/luid/.vcf", under which the handset creates
            // the entry; the luid is looked for in the first reply parameter block only.
            Obex.Put(string.Format(Entry, ""), Charset.GetBytes(vcard), null, null, ap);
            return ap.Count > 0 ? FileSystem.AppParam(ap[0], TagLuid) : null;
        }

        public void ModContact(string luid, string vcard)
        {
            Obex.Put(string.Format(Entry, luid), Charset.GetBytes(vcard), null, null, null);
        }

        public void DelContact(string luid)
        {
            // In OBEX, a PUT with no body deletes the entry.
            Obex.Put(string.Format(Entry, luid), null, null, null, null);
        }

        private Encoding Charset
        {
            get { return (_handset.Caps.Charset.Value as Encoding) ?? Encoding.UTF8; }
        }
    }
}
