/*
 * Sends OBEX requests over a stream and reads each answer synchronously before the next request
 * goes out. Connect has to come first: it stores the connection id the handset answers with, which
 * WithId then adds to every later request, and it may lower the packet limit that Put uses to cut
 * data into chunks. Every exchange goes through Request, where Encode lays out code, length,
 * optional fixed fields and headers, and ReadPacket turns the answer back into a Packet. Get keeps
 * asking while the handset answers Continue and collects the body; Put sends packets until the one
 * with the final bit. Refusals become ObexException through FromCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvinor.Diagnostics;

namespace Melvinor.Protocols.Obex
{
    /// <summary>
    /// OBEX client over the handset's data link: connect, set path, get, put, delete, move (action), with headers
    /// as the handset's file system and phonebook use them.
    /// </summary>
    public class ObexClient
    {
        #region Codes

        /// <summary>
        /// Codes at 0x80 and above already carry the final bit; Put and Get are combined with
        /// FinalBit where they are sent.
        /// </summary>
        public const byte OpConnect = 0x80;
        public const byte OpDisconnect = 0x81;
        public const byte OpPut = 0x02;
        public const byte OpGet = 0x03;
        public const byte OpSetPath = 0x85;
        public const byte OpAction = 0x86;
        public const byte FinalBit = 0x80;

        public const byte RspContinue = 0x90;
        public const byte RspOK = 0xA0;

        /// <summary>
        /// The top two bits of a header id choose its encoding, which Encode and ReadPacket switch
        /// on: 0x00 Unicode text and 0x40 bytes (both with a two-byte length), 0x80 one byte, 0xC0
        /// four bytes. So HdLength (0xC3) is four bytes and HdActionId (0x94) one.
        /// </summary>
        public const byte HdName = 0x01;
        public const byte HdType = 0x42;
        public const byte HdLength = 0xC3;
        public const byte HdTarget = 0x46;
        public const byte HdBody = 0x48;
        public const byte HdEndOfBody = 0x49;
        public const byte HdAppParameters = 0x4C;
        public const byte HdConnectionId = 0xCB;
        public const byte HdDestName = 0x15;
        public const byte HdActionId = 0x94;

        #endregion

        /// <summary>Called for every packet of a transfer: bytes done, bytes expected (0 if unknown).</summary>
        public delegate void ProgressHandler(int currentCount, int expectedTotal, byte[] data, object param);

        /// <summary>A packet: its code and headers by id.</summary>
        public class Packet
        {
            /// <summary>
            /// The fixed fields of a connect answer after the length (version, flags, maximum
            /// packet size); null in other packets.
            /// </summary>
            public byte Code;
            public byte[] Prefix;
            /// <summary>
            /// A list, so headers keep their order and an id may appear twice; Get returns the
            /// first match.
            /// </summary>
            public readonly List<KeyValuePair<byte, byte[]>> Headers = new List<KeyValuePair<byte, byte[]>>();

            public byte[] Get(byte id)
            {
                foreach (KeyValuePair<byte, byte[]> h in Headers)
                {
                    if (h.Key == id)
                        return h.Value;
                }
                return null;
            }

            public Packet Add(byte id, byte[] value)
            {
                Headers.Add(new KeyValuePair<byte, byte[]>(id, value));
                return this;
            }

            public Packet Add(byte id, string unicode)
            {
                return Add(id, Unicode(unicode));
            }
        }

        #region Data

        private static Logger log = new Logger("OBEX");
        private readonly Stream _link;
        private byte[] _connectionId;
        /// <summary>
        /// Largest packet this side offers in Connect (8192 bytes); Connect lowers it to the
        /// handset's figure when that is smaller.
        /// </summary>
        private int _maxPacket = 0x2000;

        #endregion

        public ObexClient(Stream link)
        {
            _link = link;
        }

        #region Session

        public void Connect(byte[] target)
        {
            Packet p = new Packet();
            p.Code = OpConnect;
            if (target != null)
                p.Add(HdTarget, target);
            // Fixed connect fields: version 0x10, flags 0, then _maxPacket as two big-endian bytes
            // (0x20, 0x00).
            Packet r = Request(p, new byte[] { 0x10, 0x00, (byte)(_maxPacket >> 8), (byte)_maxPacket });
            Check(r);
            // Null when the handset sends no connection id; WithId then adds nothing.
            _connectionId = r.Get(HdConnectionId);
            // Bytes 2 and 3 of the prefix are the handset's packet limit; the smaller one wins, so
            // a handset answering 0x0400 makes every Put packet fit in 1024 bytes.
            if (r.Prefix != null && r.Prefix.Length >= 4)
                _maxPacket = Math.Min(_maxPacket, (r.Prefix[2] << 8) | r.Prefix[3]);
        }

        public void Disconnect()
        {
            Packet p = new Packet();
            p.Code = OpDisconnect;
            Check(Request(WithId(p), null));
        }

        #endregion

        #region Folders

        /// <summary>Goes to a folder from the root, one SetPath a step.</summary>
        public void SetPathAbsolute(string path)
        {
            // Going to the root first makes the path absolute whatever the current folder; empty
            // parts are dropped, so "/a//b" becomes root, a, b.
            SetPath(null);
            foreach (string part in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                SetPath(part);
        }

        /// <summary>Into a sub-folder, or to the root when name is null.</summary>
        public void SetPath(string name)
        {
            Packet p = new Packet();
            p.Code = OpSetPath;
            WithId(p);
            if (name != null)
                p.Add(HdName, name);
            // Flags 0x02 ask the handset not to create the folder if it is missing; the second
            // byte is the constants field.
            Check(Request(p, new byte[] { 0x02, 0x00 }));
        }

        #endregion

        #region Objects

        /// <summary>Gets an object by name and/or type; the answer's application parameters go to appParamsOut.</summary>
        public byte[] Get(string name, string type, byte[] appParams, ProgressHandler progress, object param, List<byte[]> appParamsOut)
        {
            Packet p = new Packet();
            // Every Get packet has the final bit; a Continue answer means more data is waiting and
            // another request is needed.
            p.Code = OpGet | FinalBit;
            WithId(p);
            if (name != null)
                p.Add(HdName, name);
            if (type != null)
                p.Add(HdType, Ascii(type));
            if (appParams != null)
                p.Add(HdAppParameters, appParams);

            MemoryStream body = new MemoryStream();
            int expected = 0;
            while (true)
            {
                Packet r = Request(p, null);
                if (r.Code != RspContinue && r.Code != RspOK)
                    throw ObexException.FromCode(r.Code);
                foreach (KeyValuePair<byte, byte[]> h in r.Headers)
                {
                    if (h.Key == HdBody || h.Key == HdEndOfBody)
                        body.Write(h.Value, 0, h.Value.Length);
                    else if (h.Key == HdLength)
                        expected = ReadInt(h.Value);
                    else if (h.Key == HdAppParameters && appParamsOut != null)
                        appParamsOut.Add(h.Value);
                }
                if (progress != null)
                    progress((int)body.Length, expected, null, param);
                if (r.Code == RspOK)
                    break;
                // Follow-up requests carry only the connection id; name, type and parameters went
                // in the first one.
                p = WithId(new Packet { Code = OpGet | FinalBit });
            }
            return body.ToArray();
        }

        /// <summary>Puts an object in packets; null data deletes it. Application parameters of the answer go to appParamsOut.</summary>
        public void Put(string name, byte[] data, ProgressHandler progress, object param, List<byte[]> appParamsOut)
        {
            int chunk;
            int done = 0;
            bool first = true;
            while (true)
            {
                Packet p = new Packet();
                WithId(p);
                if (first)
                {
                    p.Add(HdName, name);
                    if (data != null)
                        p.Add(HdLength, Int(data.Length));
                }
                // Room left for body data: packet limit minus the packet so far minus 3 for the
                // body header's id and length. First packet, 8192 limit, connection id (5), name
                // "a.txt" (15), length (5), head (3): 8192 - 28 - 3 = 8161.
                chunk = _maxPacket - Encode(p, null).Length - 3;
                // With null data this is a single final packet holding only the name; empty data
                // gives one final packet with an empty end-of-body header.
                bool last = data == null || data.Length - done <= chunk;
                if (data != null)
                {
                    int n = Math.Min(chunk, data.Length - done);
                    byte[] part = new byte[n];
                    Array.Copy(data, done, part, 0, n);
                    p.Add(last ? HdEndOfBody : HdBody, part);
                    done += n;
                }
                p.Code = (byte)(OpPut | (last ? FinalBit : 0));
                Packet r = Request(p, null);
                if (appParamsOut != null && r.Get(HdAppParameters) != null)
                    appParamsOut.Add(r.Get(HdAppParameters));
                if (progress != null && data != null)
                    progress(done, data.Length, null, param);
                if (last)
                {
                    // Only the last answer must be OK; every answer before it must be Continue.
                    Check(r);
                    return;
                }
                if (r.Code != RspContinue)
                    throw ObexException.FromCode(r.Code);
                first = false;
            }
        }

        /// <summary>Moves or renames an object (OBEX action "move").</summary>
        public void Move(string name, string destName)
        {
            Packet p = new Packet();
            p.Code = OpAction | FinalBit;
            WithId(p);
            p.Add(HdName, name);
            p.Add(HdDestName, destName);
            // Action id 0x01 is the OBEX move/rename action.
            p.Add(HdActionId, new byte[] { 0x01 });
            Check(Request(p, null));
        }

        #endregion

        #region Packets

        private Packet WithId(Packet p)
        {
            if (_connectionId != null)
                p.Add(HdConnectionId, _connectionId);
            return p;
        }

        private static void Check(Packet r)
        {
            if (r.Code != RspOK)
                throw ObexException.FromCode(r.Code);
        }

        private Packet Request(Packet p, byte[] prefix)
        {
            byte[] raw = Encode(p, prefix);
            _link.Write(raw, 0, raw.Length);
            _link.Flush();
            // A connect answer has 4 fixed bytes after the length, which ReadPacket keeps as
            // Prefix instead of parsing them as headers.
            return ReadPacket(_link, p.Code == OpConnect ? 4 : 0);
        }

        /// <summary>A packet as bytes: code, length, the fields that follow the length (connect, set path), headers.</summary>
        public static byte[] Encode(Packet p, byte[] prefix)
        {
            MemoryStream ms = new MemoryStream();
            ms.WriteByte(p.Code);
            // Placeholder for the two-byte length, filled in once the whole packet is written.
            ms.WriteByte(0);
            ms.WriteByte(0);
            if (prefix != null)
                ms.Write(prefix, 0, prefix.Length);
            foreach (KeyValuePair<byte, byte[]> h in p.Headers)
            {
                ms.WriteByte(h.Key);
                switch (h.Key & 0xC0)
                {
                    case 0x00:
                    case 0x40:
                        // The header length counts its id and two length bytes: a 6-byte value is
                        // written as length 9.
                        int len = h.Value.Length + 3;
                        ms.WriteByte((byte)(len >> 8));
                        ms.WriteByte((byte)len);
                        ms.Write(h.Value, 0, h.Value.Length);
                        break;
                    case 0x80:
                        // One-byte and four-byte headers write only the first one or four bytes of
                        // the value, so a four-byte value needs at least 4 bytes (as Int gives).
                        ms.WriteByte(h.Value[0]);
                        break;
                    default:
                        ms.Write(h.Value, 0, 4);
                        break;
                }
            }
            byte[] raw = ms.ToArray();
            raw[1] = (byte)(raw.Length >> 8);
            raw[2] = (byte)raw.Length;
            return raw;
        }

        /// <summary>Reads one packet; skip is the count of fixed bytes after the length (4 in a connect answer).</summary>
        public static Packet ReadPacket(Stream s, int skip)
        {
            byte[] head = ReadExactly(s, 3);
            // The packet length includes the 3-byte head already read, so len - 3 bytes remain.
            int len = (head[1] << 8) | head[2];
            byte[] rest = ReadExactly(s, len - 3);
            Packet p = new Packet();
            p.Code = head[0];
            // Without enough bytes the prefix stays null, but parsing still starts at skip.
            if (skip > 0 && rest.Length >= skip)
            {
                p.Prefix = new byte[skip];
                Array.Copy(rest, 0, p.Prefix, 0, skip);
            }
            int i = skip;
            while (i < rest.Length)
            {
                byte id = rest[i++];
                byte[] v;
                switch (id & 0xC0)
                {
                    case 0x00:
                    case 0x40:
                        // i points at the header's length field; its value minus the id and two
                        // length bytes is the value length.
                        int hl = ((rest[i] << 8) | rest[i + 1]) - 3;
                        v = new byte[hl];
                        Array.Copy(rest, i + 2, v, 0, hl);
                        i += 2 + hl;
                        break;
                    case 0x80:
                        v = new byte[] { rest[i] };
                        i += 1;
                        break;
                    default:
                        v = new byte[4];
                        Array.Copy(rest, i, v, 0, 4);
                        i += 4;
                        break;
                }
                p.Add(id, v);
            }
            return p;
        }

        public static byte[] ReadExactly(Stream s, int count)
        {
            byte[] buf = new byte[count];
            int got = 0;
            while (got < count)
            {
                // Read may return fewer bytes than asked for, hence the loop; 0 means the stream
                // has ended.
                int n = s.Read(buf, got, count - got);
                if (n <= 0)
                    throw new EndOfStreamException("OBEX link closed");
                got += n;
            }
            return buf;
        }

        #endregion

        #region Header values

        /// <summary>Unicode header: UTF-16 big endian with a closing zero.</summary>
        public static byte[] Unicode(string s)
        {
            // For example "ab" becomes 00 61 00 62 00 00.
            return Encoding.BigEndianUnicode.GetBytes(s + "\0");
        }

        public static string FromUnicode(byte[] b)
        {
            // Removes the closing zero that Unicode adds.
            return Encoding.BigEndianUnicode.GetString(b).TrimEnd('\0');
        }

        public static byte[] Ascii(string s)
        {
            return Encoding.ASCII.GetBytes(s + "\0");
        }

        public static byte[] Int(int v)
        {
            // Big-endian: 1000 becomes 00 00 03 E8, as HdLength expects.
            return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        public static int ReadInt(byte[] b)
        {
            int v = 0;
            // Reads any number of bytes big-endian, so 00 00 03 E8 gives 1000.
            foreach (byte x in b)
                v = (v << 8) | x;
            return v;
        }

        #endregion
    }
}
