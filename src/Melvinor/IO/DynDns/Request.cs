using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Melvinor.Devices;
using Melvinor.Diagnostics;

namespace Melvinor.IO.DynDns
{
    /// <summary>A handset the vendor's DynDns service knows.</summary>
    public class Record
    {
        public string Serial;
        public string IP;
        public string Device;
        public string VoipName;
    }

    public class RecordCollection : List<Record>
    {
    }

    /// <summary>
    /// Asks the vendor's DynDns service for the handsets registered from this network. The service's address is the
    /// setting QUICKSYNC_DYNDNS_URL (environment); it answers
    /// &lt;devices&gt;&lt;device serial="" ip="" name="" voip=""/&gt;...&lt;/devices&gt;.
    /// </summary>
    public class Request
    {
        public const string Setting = "QUICKSYNC_DYNDNS_URL";
        private static Logger log = new Logger("DynDns");

        public RecordCollection QueryAllDevicesFast(int timeoutMs)
        {
            string url = Environment.GetEnvironmentVariable(Setting);
            if (string.IsNullOrEmpty(url))
                return null;
            HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
            wr.Timeout = timeoutMs;
            XmlDocument doc = new XmlDocument();
            using (WebResponse r = wr.GetResponse())
            using (Stream s = r.GetResponseStream())
                doc.Load(s);
            RecordCollection rc = new RecordCollection();
            foreach (XmlElement e in doc.SelectNodes("/devices/device"))
            {
                Record rec = new Record();
                rec.Serial = e.GetAttribute("serial");
                rec.IP = e.GetAttribute("ip");
                rec.Device = e.GetAttribute("name");
                rec.VoipName = e.GetAttribute("voip");
                rc.Add(rec);
            }
            log.WriteInfo("{0} devices", rc.Count);
            return rc;
        }

        /// <summary>True when the handset at the address takes a connection on its link port.</summary>
        public static bool ValidateDevice(string ip)
        {
            try
            {
                LinkAddress la = LinkAddress.FromString(ip);
                string[] hp = la.Address.Split(':');
                using (LinkProvider.Connect(hp[0], hp.Length > 1 ? int.Parse(hp[1]) : LinkAddress.DefaultTcpPort))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
