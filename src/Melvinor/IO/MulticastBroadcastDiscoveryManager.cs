/*
 * Looks for handsets with a single datagram. SearchDevices sends the query text to the group
 * address read from the environment, then collects answers until the timeout runs out or a receive
 * fails. Each answer with at least three ';'-separated fields becomes an Entry whose address joins
 * the sender's IP to the port the answer names. Shorter answers are dropped. Without the setting
 * the search returns an empty list at once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Melvinor.Diagnostics;

namespace Melvinor.IO
{
    /// <summary>
    /// Finds handsets on the local network: a discovery datagram to the group of the setting QUICKSYNC_DISCOVERY
    /// (environment, "address:port"; no search when unset); each handset answers "serial;product;port" from the
    /// address its link listens on.
    /// </summary>
    public class MulticastBroadcastDiscoveryManager
    {
        public const string Setting = "QUICKSYNC_DISCOVERY";
        public const string Query = "OBLENIA-DISCOVER";
        private static Logger log = new Logger("Discovery");

        public class Entry
        {
            public string SerialNumber;
            public string ProductName;
            public IPEndPoint Address;
        }

        public List<Entry> SearchDevices(int timeoutMs)
        {
            List<Entry> found = new List<Entry>();
            string setting = Environment.GetEnvironmentVariable(Setting);
            if (string.IsNullOrEmpty(setting))
                return found;
            string[] ap = setting.Split(':');
            IPEndPoint group = new IPEndPoint(IPAddress.Parse(ap[0]), int.Parse(ap[1]));
            // Port 0 lets the system pick a free local port, and the answers are sent back to that
            // port.
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                byte[] q = Encoding.ASCII.GetBytes(Query);
                udp.Send(q, q.Length, group);
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (true)
                {
                    // The wait left is recomputed on each pass, so the whole search stays within
                    // about timeoutMs. With 1000 ms and an answer after 300 ms, the next receive
                    // waits about 700 ms.
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        break;
                    udp.Client.ReceiveTimeout = left;
                    IPEndPoint from = null;
                    byte[] answer;
                    try
                    {
                        answer = udp.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        // A receive timeout surfaces as a SocketException, which ends the search
                        // and keeps what was found.
                        break;
                    }
                    string[] f = Encoding.UTF8.GetString(answer).Split(';');
                    if (f.Length < 3)
                        continue;
                    Entry e = new Entry();
                    e.SerialNumber = f[0];
                    e.ProductName = f[1];
                    e.Address = new IPEndPoint(from.Address, int.Parse(f[2]));
                    found.Add(e);
                    log.WriteInfo("{0} {1} at {2}", e.SerialNumber, e.ProductName, e.Address);
                }
            }
            return found;
        }
    }
}
