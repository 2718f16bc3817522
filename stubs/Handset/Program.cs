// Stands in for a DECT handset on its data link (USB/serial, Bluetooth or TCP): listens on 127.0.0.1 and answers the
// AT commands and, after AT^SQWE=3, the OBEX requests that Melvinor.Devices sends, from state it keeps in a folder.
//
//   mono Handset.exe --port N --state DIR [--ring NUMBER[,NAME]] [--discovery PORT]
//
// --port 0 takes a free port; the first line printed is "LISTENING <port>". --discovery answers the program's network
// discovery datagrams on 127.0.0.1:PORT with "serial;product;port" (0 takes a free port, printed as "DISCOVERY <port>"). Each connection it takes prints "CONNECTED"; every command it gets is printed
// ("AT> ...", "OBEX> ..."). DIR holds settings.txt (serial, product, firmware, firmwareUrl, interface, reboot, pin, ...; written with
// defaults when missing), the media folders under files/, the phonebook as vCards under pb/ and the memory image (handset
// image) dump.bin, made from the rest when missing. Lines typed on standard
// input: "ring NUMBER [NAME]" sends RING, +CLIP and +CNIP to the connected programs, "hangup" sends NO CARRIER,
// "battery STATE,PERCENT" and "signal RSSI,BER" set what AT+CBC and AT+CSQ answer, "quit" ends it; --ring sends a call every 5 seconds. A firmware update (AT^SFWH/SFWD/SFWC/SFWR, see DeviceUpdater)
// takes a binary whose header names "product;version;size" and whose last two bytes are its CRC-16; the handset is silent
// for "reboot" ms after AT^SFWR and then runs the new version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HandsetStandIn
{
    internal static class Program
    {
        private static readonly object Out = new object();
        private static readonly List<Session> Sessions = new List<Session>();
        internal static State State;
        internal static bool InCall;
        internal static DateTime RebootUntil;

        private static int Main(string[] args)
        {
            int port = 650;
            string dir = Path.Combine(Path.GetTempPath(), "handset");
            string ring = null;
            int discovery = -1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--state": dir = args[i + 1]; break;
                    case "--ring": ring = args[i + 1]; break;
                    case "--discovery": discovery = int.Parse(args[i + 1]); break;
                }
            }
            State = new State(dir);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Print("LISTENING " + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() => Accept(listener)) { IsBackground = true }.Start();
            if (discovery >= 0)
            {
                UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, discovery));
                Print("DISCOVERY " + ((IPEndPoint)udp.Client.LocalEndPoint).Port);
                int tcp = ((IPEndPoint)listener.LocalEndpoint).Port;
                new Thread(() => Discovery(udp, tcp)) { IsBackground = true }.Start();
            }
            if (ring != null)
            {
                string[] nn = ring.Split(',');
                new Thread(() => { while (true) { Thread.Sleep(5000); Ring(nn[0], nn.Length > 1 ? nn[1] : null); } }) { IsBackground = true }.Start();
            }
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(new char[] { ' ' }, 3);
                if (w[0] == "ring" && w.Length > 1)
                    Ring(w[1], w.Length > 2 ? w[2] : null);
                else if (w[0] == "hangup")
                    Broadcast("NO CARRIER");
                else if ((w[0] == "battery" || w[0] == "signal") && w.Length > 1)
                    State.Settings[w[0]] = w[1];
                else if (w[0] == "quit")
                    break;
            }
            if (Console.IsInputRedirected && line == null)
                Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        internal static void Print(string s)
        {
            lock (Out)
            {
                Console.Out.WriteLine(s);
                Console.Out.Flush();
            }
        }

        private static void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                Print("CONNECTED");
                Session s = new Session(c.GetStream());
                lock (Sessions) Sessions.Add(s);
                new Thread(() =>
                {
                    try { s.Run(); }
                    catch (Exception ex) { Print("closed: " + ex.Message); }
                    lock (Sessions) Sessions.Remove(s);
                    c.Close();
                }) { IsBackground = true }.Start();
            }
        }

        private static void Discovery(UdpClient udp, int tcpPort)
        {
            while (true)
            {
                IPEndPoint from = null;
                string q = Encoding.ASCII.GetString(udp.Receive(ref from));
                Print("UDP> " + q);
                if (q != "OBLENIA-DISCOVER")
                    continue;
                byte[] a = Encoding.UTF8.GetBytes(State["serial"] + ";" + State["product"] + ";" + tcpPort);
                udp.Send(a, a.Length, from);
            }
        }

        private static void Ring(string number, string name)
        {
            Broadcast("RING", "+CLIP: \"" + number + "\",129", name == null ? null : "+CNIP: \"" + name + "\"");
        }

        internal static void Broadcast(params string[] lines)
        {
            lock (Sessions)
            {
                foreach (Session s in Sessions)
                    s.Unsolicited(lines);
            }
        }
    }

    /// <summary>The handset's settings, media folders and phonebook in its state folder.</summary>
    internal class State
    {
        public readonly string Dir;
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        public static readonly string[] Folders = { "Clip Pictures", "Pictures", "Sounds" };

        private static readonly string[] Defaults =
        {
            "serial=3C0A4B1F2E", "product=SL400H", "firmware=02.50", "firmwareUrl=", "interface=0", "reboot=2000", "dectName=INT 1", "pin=",
            "features=CTI,DUMP", "charset=UTF-8", "connection=0", "battery=0,80", "signal=25,99", "memory=1048576",
            "pbMax=500", "clip=128x128", "screen=240x320",
            "mm.Clip=30720,jpg,bmp", "mm.Pict=65536,jpg,bmp,gif,png", "mm.Ringtone=131072,722,L22",
        };

        public State(string dir)
        {
            Dir = dir;
            Directory.CreateDirectory(Path.Combine(dir, "pb"));
            foreach (string f in Folders)
                Directory.CreateDirectory(Path.Combine(dir, "files", f));
            string fn = Path.Combine(dir, "settings.txt");
            List<string> lines = File.Exists(fn) ? File.ReadAllLines(fn).ToList() : new List<string>();
            foreach (string l in lines)
            {
                int i = l.IndexOf('=');
                if (i > 0)
                    Settings[l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim();
            }
            bool added = false;
            foreach (string d in Defaults)
            {
                string k = d.Substring(0, d.IndexOf('='));
                if (!Settings.ContainsKey(k))
                {
                    Settings[k] = d.Substring(d.IndexOf('=') + 1);
                    lines.Add(d);
                    added = true;
                }
            }
            if (added)
                File.WriteAllLines(fn, lines.ToArray());
        }

        public string this[string key]
        {
            get { return Settings[key]; }
        }

        /// <summary>An update was installed: the handset reboots into it.</summary>
        public bool Installed;

        public string FilesRoot
        {
            get { return Path.Combine(Dir, "files"); }
        }

        public string PbDir
        {
            get { return Path.Combine(Dir, "pb"); }
        }

        public int MemoryTotal
        {
            get { return int.Parse(this["memory"]); }
        }

        public int MemoryUsed
        {
            get { return (int)new DirectoryInfo(FilesRoot).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length); }
        }

        public string[] Luids
        {
            get { return Directory.GetFiles(PbDir, "*.vcf").Select(Path.GetFileNameWithoutExtension).OrderBy(l => int.Parse(l)).ToArray(); }
        }
    }

    /// <summary>One connection: AT lines, then OBEX packets after AT^SQWE=3 until "+++".</summary>
    internal class Session
    {
        private readonly Stream _s;
        private readonly object _write = new object();
        private bool _authorized;
        private string _folder = "";
        private readonly uint _connectionId = (uint)Environment.TickCount;

        public Session(Stream s)
        {
            _s = s;
            _authorized = Program.State["pin"].Length == 0;
        }

        private static State St
        {
            get { return Program.State; }
        }

        public void Run()
        {
            StringBuilder line = new StringBuilder();
            while (true)
            {
                int b = _s.ReadByte();
                if (b < 0)
                    return;
                if (b == '\n')
                    continue;
                if (b != '\r')
                {
                    line.Append((char)b);
                    // The escape is taken as soon as the line buffer holds exactly "+++", with no
                    // guard pause before or after, and is answered OK even in command mode; a
                    // Hayes-style modem honours it only after a silent guard time.
                    if (line.ToString() == "+++")
                    {
                        line.Length = 0;
                        Reply("OK");
                    }
                    continue;
                }
                string cmd = line.ToString().Trim();
                line.Length = 0;
                if (cmd.Length == 0)
                    continue;
                Program.Print("AT> " + cmd);
                if (cmd == "AT^SQWE=3" && _authorized)
                {
                    Reply("OK");
                    Obex();
                    continue;
                }
                if (DateTime.UtcNow >= Program.RebootUntil)
                    Reply(Answer(cmd));
            }
        }

        public void Unsolicited(string[] lines)
        {
            Reply(lines.Where(l => l != null).ToArray());
        }

        private void Reply(params string[] lines)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string l in lines)
                sb.Append("\r\n").Append(l).Append("\r\n");
            Send(Encoding.UTF8.GetBytes(sb.ToString()));
        }

        private void Send(byte[] b)
        {
            lock (_write)
            {
                _s.Write(b, 0, b.Length);
                _s.Flush();
            }
        }

        #region AT

        private string[] Answer(string cmd)
        {
            if (cmd == "AT^SPIN?")
                return new[] { "^SPIN: " + (_authorized ? "0" : "1"), "OK" };
            if (cmd.StartsWith("AT^SPIN="))
            {
                _authorized = cmd.Substring(8).Trim('"') == St["pin"];
                return new[] { _authorized ? "OK" : "ERROR" };
            }
            if (!_authorized)
                return new[] { "ERROR" };
            switch (cmd)
            {
                case "AT":
                // ATZ leaves the PIN check and the call state as they are, whereas a V.250 device
                // restores its stored settings on ATZ.
                case "ATZ":
                // No command is ever echoed here, so ATE0 just answers OK; a V.250 device echoes
                // by default until it gets ATE0.
                case "ATE0":
                case "AT^SSPK":
                    return new[] { "OK" };
                case "AT+CGSN": return Value(St["serial"]);
                case "AT^WPPN": return Value(St["product"]);
                case "AT+CGMR": return Value(St["firmware"]);
                case "AT^SHSN?": return Value("^SHSN: \"" + St["dectName"] + "\"");
                case "AT^SURL": return Value("^SURL: \"" + St["firmwareUrl"] + "\"");
                case "AT^SGST": return Value("^SGST: " + St["connection"] + "," + St["interface"]);
                case "AT^LOSF=?": return Value("^LOSF: (" + St["features"] + ")");
                case "AT+CBC": return Value("+CBC: " + St["battery"]);
                case "AT+CSQ": return Value("+CSQ: " + St["signal"]);
                case "AT^HMWI?": return Value("^HMWI: 0");
                case "AT^WPCS?": return Value("^WPCS: \"" + St["charset"] + "\"");
                case "AT^WPPS CLIP": return Value("^WPPS: " + St["clip"]);
                case "AT^WPPS SCR": return Value("^WPPS: " + St["screen"]);
                case "AT^HSMM?":
                    return new[] { "Clip", "Pict", "Ringtone" }.Select(f => "^HSMM: " + f + "," + St["mm." + f]).Concat(new[] { "OK" }).ToArray();
                case "ATA":
                    Program.InCall = true;
                    return new[] { "OK", "CONNECT" };
                case "ATH":
                    bool was = Program.InCall;
                    Program.InCall = false;
                    return was ? new[] { "OK", "NO CARRIER" } : new[] { "OK" };
            }
            if (cmd.StartsWith("AT^SFW"))
                return Update(cmd);
            if (cmd.StartsWith("ATD") && cmd.Length > 3)
            {
                Program.InCall = true;
                return new[] { "OK", "CONNECT" };
            }
            return new[] { "ERROR" };
        }

        private static string[] Value(string v)
        {
            return new[] { v, "OK" };
        }

        #endregion

        #region Firmware update

        private string[] _fwHeader;
        private readonly MemoryStream _fw = new MemoryStream();

        private string[] Update(string cmd)
        {
            string arg = cmd.Substring(cmd.IndexOf('=') + 1);
            switch (cmd.Substring(0, Math.Min(cmd.Length, 8)))
            {
                case "AT^SFWH=":
                    byte[] h = Unhex(arg);
                    _fwHeader = Encoding.ASCII.GetString(h, 4, (h[2] | h[3] << 8) - 4).Split(';');
                    _fw.SetLength(0);
                    // in emergency mode it takes any firmware of its product
                    bool newer = _fwHeader[0] == St["product"] && (string.CompareOrdinal(_fwHeader[1], St["firmware"]) > 0 || St["connection"] == "1");
                    return Value("^SFWH: transfer_header," + (newer ? _fwHeader[2] : "0"));
                case "AT^SFWD=":
                    byte[] b = Unhex(arg);
                    _fw.Write(b, 0, b.Length);
                    return new[] { "OK" };
                case "AT^SFWC":
                    return Value("^SFWC: " + (CrcOk() ? "crc_ok" : "crc_nok,1"));
                case "AT^SFWR":
                    if (!CrcOk())
                        return new[] { "ERROR" };
                    St.Installed = true;
                    St.Settings["firmware"] = _fwHeader[1];
                    Program.RebootUntil = DateTime.UtcNow.AddMilliseconds(int.Parse(St["reboot"]));
                    return Value("^SFWR: up_brb," + St["reboot"]);
                case "AT^SFWS?":
                    return Value("^SFWS: " + (St.Installed ? "up_fin" : "up_inc"));
            }
            return new[] { "ERROR" };
        }

        private bool CrcOk()
        {
            byte[] d = _fw.ToArray();
            return d.Length > 2 && Melvinor.Crc16.ComputeChecksum(0x55AA, d, 0, d.Length - 2) == (d[d.Length - 2] | d[d.Length - 1] << 8);
        }

        private static byte[] Unhex(string hex)
        {
            byte[] b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++)
                b[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return b;
        }

        #endregion

        #region OBEX

        /// <summary>
        /// Each Get response carries at most 4000 body bytes, whatever maximum packet length the
        /// client announced at connect, which is never read; OBEX keeps every packet within the
        /// size the peer announced.
        /// </summary>
        private const int Chunk = 4000;
        private byte[] _pending;
        private int _sent;
        private readonly MemoryStream _put = new MemoryStream();
        private bool _putHasBody;
        private string _putName;

        /// <summary>OBEX packets until "+++".</summary>
        private void Obex()
        {
            while (true)
            {
                int op = _s.ReadByte();
                if (op < 0)
                    throw new EndOfStreamException();
                if (op == '+')
                {
                    _s.ReadByte();
                    _s.ReadByte();
                    Program.Print("OBEX> +++");
                    Reply("OK");
                    return;
                }
                int len = (_s.ReadByte() << 8) | _s.ReadByte();
                byte[] rest = new byte[len - 3];
                for (int got = 0; got < rest.Length;)
                {
                    int n = _s.Read(rest, got, rest.Length - got);
                    if (n <= 0)
                        throw new EndOfStreamException();
                    got += n;
                }
                int skip = op == 0x80 ? 4 : op == 0x85 ? 2 : 0;
                var h = Headers(rest, skip);
                Packet(op, skip > 0 ? rest[0] : (byte)0, h);
            }
        }

        private void Packet(int op, byte flags, Dictionary<byte, byte[]> h)
        {
            string name = h.ContainsKey(0x01) ? Text(h[0x01]) : null;
            switch (op)
            {
                case 0x80:
                    Program.Print("OBEX> connect");
                    // Every Connect succeeds with the fixed part version 1.0, no flags and an
                    // 8192-byte maximum packet, plus a Connection ID. Any Target header is not
                    // looked at, and no Who header comes back as it would on a directed OBEX
                    // connection.
                    Respond(0xA0, new byte[] { 0x10, 0x00, 0x20, 0x00 }, Hd(0xCB, Int((int)_connectionId)));
                    return;
                case 0x81:
                    Program.Print("OBEX> disconnect");
                    Respond(0xA0, null);
                    return;
                // Abort drops only a Get in progress; a buffered Put body stays until the next Put
                // that names an object, whereas OBEX Abort ends whatever operation is under way.
                case 0xFF:
                    _pending = null;
                    Respond(0xA0, null);
                    return;
                case 0x85:
                    Program.Print("OBEX> setpath " + (name ?? ((flags & 1) != 0 ? ".." : "/")));
                    // When a Name is present the backup flag is not applied, so a sibling folder
                    // is not reached in one step as OBEX SetPath does by backing up first. A
                    // missing Name with the flag goes one level up, and without the flag it goes
                    // to the root.
                    if (name == null)
                        _folder = (flags & 1) != 0 && _folder.Contains("/") ? _folder.Substring(0, _folder.LastIndexOf('/')) : "";
                    else if (Directory.Exists(FilePath((_folder.Length > 0 ? _folder + "/" : "") + name)))
                        _folder = (_folder.Length > 0 ? _folder + "/" : "") + name;
                    else if (name != "luid")
                    {
                        Respond(0xC4, null);
                        return;
                    }
                    Respond(0xA0, null);
                    return;
                case 0x03:
                case 0x83:
                    Get(name, h);
                    return;
                case 0x02:
                case 0x82:
                    Put(op == 0x82, name, h);
                    return;
                // The Action Id header, which in OBEX picks copy, move or set-permissions, is not
                // read; every action is done as a move of the file to the path in the DestName
                // header.
                case 0x86:
                case 0x06:
                    Move(name, Text(h[0x15]));
                    return;
            }
            Respond(0xD1, null);
        }

        private void Get(string name, Dictionary<byte, byte[]> h)
        {
            if (_pending == null)
            {
                string type = h.ContainsKey(0x42) ? Encoding.ASCII.GetString(h[0x42]).TrimEnd('\0') : null;
                Program.Print("OBEX> get " + (name ?? type ?? "memory"));
                if (h.ContainsKey(0x4C) && h[0x4C][0] == 0x32)
                {
                    int v = h[0x4C][2] == 1 ? St.MemoryTotal : St.MemoryTotal - St.MemoryUsed;
                    Respond(0xA0, null, Hd(0x4C, new byte[] { 0x32, 4 }.Concat(Int(v)).ToArray()));
                    return;
                }
                byte[] data = type == "x-obex/folder-listing" ? Listing() : type == "x-melvinor/memory-dump" ? Dump()
                    : name != null && name.StartsWith("telecom/") ? Phonebook(name) : ReadFile(name);
                if (data == null)
                {
                    Respond(0xC4, null);
                    return;
                }
                _pending = data;
                _sent = 0;
            }
            int n = Math.Min(Chunk, _pending.Length - _sent);
            byte[] part = new byte[n];
            Array.Copy(_pending, _sent, part, 0, n);
            bool first = _sent == 0;
            _sent += n;
            bool last = _sent >= _pending.Length;
            var hs = new List<byte[]>();
            if (first)
                hs.Add(Hd(0xC3, Int(_pending.Length)));
            hs.Add(Hd(last ? (byte)0x49 : (byte)0x48, part));
            if (last)
                _pending = null;
            Respond(last ? 0xA0 : 0x90, null, hs.ToArray());
        }

        private void Put(bool final, string name, Dictionary<byte, byte[]> h)
        {
            if (name != null)
            {
                _putName = name;
                _put.SetLength(0);
                _putHasBody = false;
            }
            foreach (byte id in new byte[] { 0x48, 0x49 })
            {
                if (h.ContainsKey(id))
                {
                    _put.Write(h[id], 0, h[id].Length);
                    _putHasBody = true;
                }
            }
            if (!final)
            {
                Respond(0x90, null);
                return;
            }
            Program.Print("OBEX> " + (_putHasBody ? "put " : "delete ") + _putName);
            byte[] data = _putHasBody ? _put.ToArray() : null;
            if (_putName.StartsWith("telecom/"))
                PutPhonebook(_putName, data);
            else
                PutFile(_putName, data);
        }

        private void Move(string name, string dest)
        {
            Program.Print("OBEX> move " + name + " " + dest);
            string src = FilePath(Rel(name));
            string dst = FilePath(dest.StartsWith("/") ? dest.Substring(1) : Rel(dest));
            if (!File.Exists(src))
            {
                Respond(0xC4, null);
                return;
            }
            File.Move(src, dst);
            Respond(0xA0, null);
        }

        #endregion

        #region Files

        private string Rel(string name)
        {
            return (_folder.Length > 0 ? _folder + "/" : "") + name;
        }

        private static string FilePath(string rel)
        {
            return Path.Combine(St.FilesRoot, rel.Replace("/luid/", "/").Replace('/', Path.DirectorySeparatorChar));
        }

        private byte[] ReadFile(string name)
        {
            string p = FilePath(Rel(name));
            return File.Exists(p) ? File.ReadAllBytes(p) : null;
        }

        private void PutFile(string name, byte[] data)
        {
            string p = FilePath(Rel(name));
            if (data == null)
            {
                if (!File.Exists(p))
                {
                    Respond(0xC4, null);
                    return;
                }
                File.Delete(p);
                Respond(0xA0, null);
                return;
            }
            if (St.MemoryUsed + data.Length > St.MemoryTotal)
            {
                Respond(0xE0, null);
                return;
            }
            File.WriteAllBytes(p, data);
            byte[] id = Encoding.UTF8.GetBytes(name);
            Respond(0xA0, null, Hd(0x4C, new byte[] { 0x01, (byte)id.Length }.Concat(id).ToArray()));
        }

        private byte[] Listing()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\"?>\r\n<!DOCTYPE folder-listing SYSTEM \"obex-folder-listing.dtd\">\r\n<folder-listing version=\"1.0\">\r\n");
            DirectoryInfo d = new DirectoryInfo(FilePath(_folder.Length > 0 ? _folder : "."));
            foreach (DirectoryInfo sub in d.GetDirectories())
                sb.AppendFormat("<folder name=\"{0}\"/>\r\n", Esc(sub.Name));
            foreach (FileInfo f in d.GetFiles())
                sb.AppendFormat("<file name=\"{0}\" size=\"{1}\" modified=\"{2:yyyyMMdd'T'HHmmss}\" user-perm=\"RWD\" group-perm=\"RWD\" id=\"{0}\"/>\r\n",
                    Esc(f.Name), f.Length, f.LastWriteTime);
            sb.Append("</folder-listing>\r\n");
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>The memory image: DIR/dump.bin, made from the state (settings, files, phonebook) when missing.</summary>
        private static byte[] Dump()
        {
            string fn = Path.Combine(St.Dir, "dump.bin");
            if (!File.Exists(fn))
                File.WriteAllBytes(fn, Directory.GetFiles(St.Dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .SelectMany(File.ReadAllBytes).ToArray());
            return File.ReadAllBytes(fn);
        }

        private static string Esc(string s)
        {
            return System.Security.SecurityElement.Escape(s);
        }

        #endregion

        #region Phonebook

        private static byte[] Phonebook(string name)
        {
            if (name == "telecom/pb.vcf")
                return Encoding.UTF8.GetBytes(string.Concat(St.Luids.Select(Card)));
            if (name == "telecom/pb/info.log")
                return Encoding.ASCII.GetBytes("Total-Records:" + St.Luids.Length + "\r\nMaximum-Records:" + St.Settings["pbMax"] + "\r\n");
            string luid = LuidOf(name);
            return luid != null && File.Exists(CardPath(luid)) ? Encoding.UTF8.GetBytes(Card(luid)) : null;
        }

        private void PutPhonebook(string name, byte[] data)
        {
            string luid = LuidOf(name);
            if (luid == null)
            {
                Respond(0xC0, null);
                return;
            }
            if (data == null)
            {
                if (!File.Exists(CardPath(luid)))
                {
                    Respond(0xC4, null);
                    return;
                }
                File.Delete(CardPath(luid));
                Respond(0xA0, null);
                return;
            }
            if (luid.Length == 0)
            {
                if (St.Luids.Length >= int.Parse(St.Settings["pbMax"]))
                {
                    Respond(0xE0, null);
                    return;
                }
                luid = (St.Luids.Select(int.Parse).DefaultIfEmpty(0).Max() + 1).ToString();
            }
            File.WriteAllBytes(CardPath(luid), data);
            byte[] id = Encoding.ASCII.GetBytes(luid);
            Respond(0xA0, null, Hd(0x4C, new byte[] { 0x01, (byte)id.Length }.Concat(id).ToArray()));
        }

        /// <summary>"telecom/pb/luid/12.vcf" gives "12", "telecom/pb/luid/.vcf" gives "".</summary>
        private static string LuidOf(string name)
        {
            const string prefix = "telecom/pb/luid/";
            if (!name.StartsWith(prefix) || !name.EndsWith(".vcf"))
                return null;
            return name.Substring(prefix.Length, name.Length - prefix.Length - 4);
        }

        private static string CardPath(string luid)
        {
            return Path.Combine(St.PbDir, luid + ".vcf");
        }

        /// <summary>The stored vCard with its luid (X-IRMC-LUID) after BEGIN.</summary>
        private static string Card(string luid)
        {
            var lines = File.ReadAllText(CardPath(luid), Encoding.UTF8).Replace("\r\n", "\n").Split('\n')
                .Where(l => l.Length > 0 && !l.StartsWith("X-IRMC-LUID")).ToList();
            lines.Insert(1, "X-IRMC-LUID:" + luid);
            return string.Join("\r\n", lines) + "\r\n";
        }

        #endregion

        #region Packets

        private static Dictionary<byte, byte[]> Headers(byte[] b, int i)
        {
            var h = new Dictionary<byte, byte[]>();
            while (i < b.Length)
            {
                byte id = b[i++];
                int len = (id & 0xC0) == 0x80 ? 1 : (id & 0xC0) == 0xC0 ? 4 : ((b[i] << 8) | b[i + 1]) - 3;
                if ((id & 0xC0) < 0x80)
                    i += 2;
                h[id] = b.Skip(i).Take(len).ToArray();
                i += len;
            }
            return h;
        }

        private static byte[] Hd(byte id, byte[] v)
        {
            if ((id & 0xC0) >= 0x80)
                return new[] { id }.Concat(v).ToArray();
            int len = v.Length + 3;
            return new[] { id, (byte)(len >> 8), (byte)len }.Concat(v).ToArray();
        }

        private void Respond(int code, byte[] fixedPart, params byte[][] headers)
        {
            var body = (fixedPart ?? new byte[0]).Concat(headers.SelectMany(x => x)).ToArray();
            int len = body.Length + 3;
            Send(new[] { (byte)code, (byte)(len >> 8), (byte)len }.Concat(body).ToArray());
        }

        private static string Text(byte[] b)
        {
            return Encoding.BigEndianUnicode.GetString(b).TrimEnd('\0');
        }

        private static byte[] Int(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        #endregion
    }
}
