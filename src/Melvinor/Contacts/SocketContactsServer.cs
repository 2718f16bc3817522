/*
 * Publishes a ContactsServer over TCP on a system-chosen local port and announces that port
 * through a named pipe named after the server, where a PortProvider answers "get-port". A
 * background STA thread accepts one client at a time. For each framed request it splits out the
 * command, the space-separated key=value arguments and a CRLF payload, dispatches them and writes
 * the reply back. Run can block until the listener and the port pipe thread have been started.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Melvinor.IO;

namespace Melvinor.Contacts
{
    public class SocketContactsServer
    {
        private static Regex rxSplitLines = new Regex(@"\r\n", RegexOptions.Compiled | RegexOptions.Multiline);

        private ContactsServer _contactsServer ;
        private ManualResetEvent _flagReady = new ManualResetEvent(false);
        private NamedPipeStringServer _srvPort;
        private Thread _thServer;

        public SocketContactsServer(ContactsServer contactsServer)
        {
            _contactsServer = contactsServer;
        }

        public void Run(bool waitUntilReady)
        {
            _thServer = new Thread(ServeClients);
            _thServer.SetApartmentState(ApartmentState.STA);
            _thServer.IsBackground = true;
            _thServer.Name = "SocketcontactsServer:"+_contactsServer.Name;
            _thServer.Start();
            if (waitUntilReady)
                _flagReady.WaitOne();
        }

        private void ServeClients()
        {
            // Listens on the first address "localhost" resolves to, with port 0 so the system
            // picks a free one; the chosen port is read back from LocalEndpoint.
            var hostAddress = Dns.GetHostEntry("localhost").AddressList[0];
            TcpListener listener = new TcpListener(new IPEndPoint(hostAddress, 0));

            listener.Start();

            _srvPort = new NamedPipeStringServer(new PortProvider(_contactsServer.Name, (listener.LocalEndpoint as IPEndPoint).Port));
            _srvPort.Run();
            // A short pause so the pipe thread can start before readiness is signalled; it does
            // not wait for the pipe to exist.
            Thread.Sleep(100);

            _flagReady.Set();

            while (true) {
                var tcpClient = listener.AcceptTcpClient();
                try {
                    // Any exception, including a client disconnect surfacing from ReadString, ends
                    // this client's session, and the outer loop goes back to accepting the next
                    // one.
                    using (var con = new RemoteStringClient(tcpClient)) {
                        while (true) {
                            // Example: "find-by-phone num=123 x\r\nA\r\nB" gives cmd
                            // "find-by-phone", num="123", x=null and payload "A\r\nB". A value
                            // containing '=' keeps only the text before its second '=', and a
                            // space always separates arguments.
                            var lines = rxSplitLines.Split(con.ReadString());
                            var cmds = lines[0].Split(' ');
                            var cmd = cmds[0];

                            var nvc = new NameValueCollection();
                            for (int i = 1; i < cmds.Length; i++) {
                                var kv = cmds[i].Split('=');
                                nvc.Add(kv[0], kv.Length > 1 ? kv[1] : null);
                            }
                            if (lines.Length > 1)
                                nvc.Add(ContactsSourceServer.Const.PAYLOAD, String.Join("\r\n", lines, 1, lines.Length - 1));

                            string rc = _contactsServer.Dispatch(cmd, nvc);
                            if (rc != null)
                                con.WriteString(rc);
                            else
                                con.WriteString(ContactsSourceServer.Result.S_ERR);
                        }
                    }
                }
                catch (Exception) {
                    // we never die!
                }
            }
        }

        public void Release()
        {
            _contactsServer.Release();
        }

        // serve port
        class PortProvider : CommandDispatcher
        {
            private string _port;

            public PortProvider(string path, int port)
                : base(path)
            {
                _port = port.ToString();
                _dispatch.Add("get-port", GetPort);
            }

            private string GetPort(NameValueCollection nvc)
            {
                return _port;
            }
        }
    }
}
