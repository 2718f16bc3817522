/*
 * Maps an AT command to the parser class for its answer and turns the answer text into a typed
 * value. GetParserType looks up the command name in a fixed table and falls back to Text. Each
 * nested parser overrides Parse and mostly relies on Value, which strips the "+CMD:" or "^CMD:"
 * prefix and quotes, and Fields, which splits that value on commas. Malformed numbers surface as
 * int.Parse exceptions and too few fields as index exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melvinor.Protocols.AT.Struct;

namespace Melvinor.Protocols.AT
{
    /// <summary>
    /// Turns the text of an AT answer into the value the caller works with; GetParserType picks the parser of a command.
    /// </summary>
    public abstract class ResponseParser
    {
        #region Parser table

        /// <summary>
        /// Keys are command names exactly as sent, including a trailing "?" where the command has
        /// one.
        /// </summary>
        private static readonly Dictionary<string, Type> _parsers = new Dictionary<string, Type>
        {
            { "AT^SGST", typeof(Connection) },
            { "AT^HSMM?", typeof(MultimediaFolders) },
            { "AT^WPPS", typeof(RectSize) },
            { "AT+CBC", typeof(Battery) },
            { "AT+CSQ", typeof(Signal) },
            { "AT^HMWI?", typeof(MessageWaiting) },
            { "AT^WPCS?", typeof(Charset) },
        };

        /// <summary>The parser for a command: by its name, the text before a blank; plain text for the others.</summary>
        public static Type GetParserType(string command)
        {
            // "AT^WPPS 1" is looked up as "AT^WPPS"; any name missing from the table gets Text.
            string name = command.Split(' ')[0];
            Type t;
            return _parsers.TryGetValue(name, out t) ? t : typeof(Text);
        }

        #endregion

        public abstract object Parse(string response);

        /// <summary>The value part of an answer line: "+CMD: v" or "^CMD: v" gives v, without quotes.</summary>
        protected static string Value(string line)
        {
            line = line.Trim();
            // Lines without a + or ^ prefix are only trimmed and unquoted; a colon must come after
            // the first character to count.
            if (line.StartsWith("+") || line.StartsWith("^"))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    line = line.Substring(colon + 1).Trim();
            }
            return line.Trim('"');
        }

        protected static string[] Fields(string line)
        {
            // Each field is trimmed and unquoted, so "+CBC: 0, \"80\"" gives ["0", "80"].
            string[] f = Value(line).Split(',');
            for (int i = 0; i < f.Length; i++)
                f[i] = f[i].Trim().Trim('"');
            return f;
        }

        #region Parsers

        public class Text : ResponseParser
        {
            public override object Parse(string response)
            {
                // An empty answer gives null; otherwise only the first line is used.
                if (string.IsNullOrEmpty(response))
                    return null;
                return Value(response.Split('\n')[0]);
            }
        }

        /// <summary>"176x220" or "176,220"</summary>
        public class RectSize : ResponseParser
        {
            public override object Parse(string response)
            {
                // "176x220" gives Width 176, Height 220; fewer than two parts throws.
                string[] wh = Value(response).Split('x', 'X', ',');
                ImageResolution ir = new ImageResolution();
                ir.Width = int.Parse(wh[0].Trim());
                ir.Height = int.Parse(wh[1].Trim());
                return ir;
            }
        }

        /// <summary>"^SGST: 0" or "^SGST: 0,0": state, interface</summary>
        public class Connection : ResponseParser
        {
            public override object Parse(string response)
            {
                ConnectionInterface ci = new ConnectionInterface();
                string[] f = Fields(response);
                ci.State = (ConnectionInterface.StateEnum)int.Parse(f[0]);
                // Without a second field Interface keeps its default, 0, USB_UART.
                if (f.Length > 1)
                    ci.Interface = (ConnectionInterface.InterfaceEnum)int.Parse(f[1]);
                return ci;
            }
        }

        /// <summary>One line a folder: "^HSMM: Clip,30720,jpg,bmp"</summary>
        public class MultimediaFolders : ResponseParser
        {
            public override object Parse(string response)
            {
                // The whole answer is kept so Multimedia.ToString can return it.
                Multimedia mm = new Multimedia(response);
                foreach (string line in response.Split('\n'))
                {
                    if (line.Trim().Length == 0)
                        continue;
                    // "^HSMM: Clip,30720,jpg,bmp" gives name Clip, limit 30720, extensions jpg and
                    // bmp.
                    string[] f = Fields(line);
                    Multimedia.FolderInfo fi = new Multimedia.FolderInfo();
                    fi.Limit = int.Parse(f[1]);
                    fi.Exts = new string[f.Length - 2];
                    Array.Copy(f, 2, fi.Exts, 0, fi.Exts.Length);
                    // The name is matched case-insensitively; one that is no FolderName throws,
                    // and a repeated name replaces the earlier entry.
                    mm.SetFolder((Multimedia.FolderName)Enum.Parse(typeof(Multimedia.FolderName), f[0], true), fi);
                }
                return mm;
            }
        }

        /// <summary>"+CBC: 0,80": state, percent</summary>
        public class Battery : ResponseParser
        {
            public override object Parse(string response)
            {
                string[] f = Fields(response);
                BatteryState bs = new BatteryState();
                bs.State = (BatteryState.StateEnum)int.Parse(f[0]);
                // "+CBC: 0,80" gives state Battery and value 80.
                bs.Value = int.Parse(f[1]);
                return bs;
            }
        }

        /// <summary>"+CSQ: 25,99": 0..31 as in GSM, 99 unknown</summary>
        public class Signal : ResponseParser
        {
            public override object Parse(string response)
            {
                int rssi = int.Parse(Fields(response)[0]);
                SignalState ss = new SignalState();
                // Scales 0..31 to percent with integer division: 25 gives 2500/31 = 80, 31 gives
                // 100; 99 gives 0, and values above 31 are capped at 100.
                ss.Percentage = rssi == 99 ? 0 : Math.Min(100, rssi * 100 / 31);
                return ss;
            }
        }

        public class MessageWaiting : ResponseParser
        {
            public override object Parse(string response)
            {
                return new MWI();
            }
        }

        /// <summary>"^WPCS: UTF-8": the charset of the phonebook's vCards</summary>
        public class Charset : ResponseParser
        {
            public override object Parse(string response)
            {
                // The value is passed as an encoding name, so "UTF-8" gives UTF8; an unknown name
                // throws.
                return Encoding.GetEncoding(Value(response));
            }
        }

        #endregion
    }
}
