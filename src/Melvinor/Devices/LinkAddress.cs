/*
 * Splits a link address into scheme and remainder; when no scheme is given, it infers one from the
 * text's shape. ToString joins the two again with "://".
 */
using System;
using System.Net;

namespace Melvinor.Devices
{
    /// <summary>
    /// Address of a handset's data link as a URI: oblenia-ip://host[:port], oblenia-sp://port,
    /// oblenia-bt://(00-11-22-33-44-55), oblenia-dv://serial. A bare address gets the scheme its form tells.
    /// </summary>
    public class LinkAddress
    {
        #region Constants

        public const string SchemeIP = "oblenia-ip";
        public const string SchemeSerial = "oblenia-sp";
        public const string SchemeBluetooth = "oblenia-bt";
        public const string SchemeDevice = "oblenia-dv";
        /// <summary>
        /// Port the TCP link uses when the address names none.
        /// </summary>
        public const int DefaultTcpPort = 650;
        private const string Separator = "://";

        #endregion

        #region Properties

        public string Protocol { get; private set; }

        public string Address { get; private set; }

        #endregion

        private LinkAddress(string protocol, string address)
        {
            Protocol = protocol;
            Address = address;
        }

        #region Parsing

        public static LinkAddress FromString(string s)
        {
            // Null or empty input gives an empty scheme and address, which LinkProvider.Create
            // rejects.
            if (string.IsNullOrEmpty(s))
                return new LinkAddress(string.Empty, string.Empty);
            int i = s.IndexOf(Separator);
            if (i > 0)
                return new LinkAddress(s.Substring(0, i), s.Substring(i + Separator.Length));
            return new LinkAddress(GuessProtocol(s), s);
        }

        /// <summary>Formats a typed network address as a URI, e.g. "127.0.0.1:650" as "oblenia-ip://127.0.0.1:650".</summary>
        public static string FormatUri(string address)
        {
            return new LinkAddress(SchemeIP, address).ToString();
        }

        private static string GuessProtocol(string s)
        {
            if (s.StartsWith("("))
                return SchemeBluetooth;
            if (s.StartsWith("COM", StringComparison.OrdinalIgnoreCase) || s.StartsWith("/"))
                return SchemeSerial;
            IPAddress ip;
            string host = s.Split(':')[0];
            if (IPAddress.TryParse(host, out ip) || host == "localhost")
                return SchemeIP;
            return SchemeDevice;
        }

        #endregion

        public override string ToString()
        {
            return Protocol + Separator + Address;
        }
    }
}
