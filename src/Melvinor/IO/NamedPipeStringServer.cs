/*
 * Serves a CommandDispatcher over a named pipe named after it, on a background STA thread.
 * Requests use the same format as the TCP server: the first line holds the command and
 * space-separated key=value arguments, and later lines become the payload argument. The pipe
 * serves one client at a time. When a session ends in an exception, the pipe is disposed and a new
 * one is created, so the loop never exits.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Threading;
using AppModule.NamedPipes;
using FuzzTec.NamedPipes20;
using Melvinor.Contacts;

namespace Melvinor.IO
{
    public class NamedPipeStringServer
    {
        private Thread _thServer;
        private static Regex rxSplitLines = new Regex(@"\r\n", RegexOptions.Compiled | RegexOptions.Multiline);
        private CommandDispatcher _dispatcher;

        public NamedPipeStringServer() { }
        
        public CommandDispatcher Dispatcher
        {
            get { return _dispatcher; }
            set { _dispatcher = value; }
        }

        public NamedPipeStringServer(CommandDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void Run()
        {
            _thServer = new Thread(ServeClients);
            _thServer.SetApartmentState(ApartmentState.STA);
            _thServer.IsBackground = true;
            _thServer.Name = "NamedPipeStringServer";
            _thServer.Start();
        }

        public static string FormatError(string error)
        {
            return String.Format("{0}: '{1}'", ContactsSourceServer.Result.S_ERR, error);
        }

        private void ServeClients()
        {
            // restart anytime the resources are available:
            while (true)
            {
                try {
                    // A fresh pipe is created for each session, reading the dispatcher's Name each
                    // time. After a NamedPipeIOException it restarts at once; other exceptions are
                    // traced and followed by a one-second pause.
                    using (var host = new NamedPipeServer(_dispatcher.Name)) {
                        using (var con = host.Accept()) {
                            while (true) {
                                var lines = rxSplitLines.Split(con.ReadString());
                                var cmds = lines[0].Split(' ');
                                var cmd = cmds[0];

                                var nvc = new NameValueCollection();
                                for (int i = 1; i < cmds.Length; i++)
                                {
                                    var kv = cmds[i].Split('=');
                                    nvc.Add(kv[0], kv.Length > 1 ? kv[1] : null);
                                }
                                if (lines.Length > 1)
                                    nvc.Add(ContactsSourceServer.Const.PAYLOAD, String.Join("\r\n", lines, 1, lines.Length - 1));

                                // A null reply from a handler is sent as the bare "ERROR" word.
                                string rc = _dispatcher.Dispatch(cmd, nvc);
                                if (rc != null)
                                    con.WriteString(rc);
                                else
                                    con.WriteString(ContactsSourceServer.Result.S_ERR);
                            }
                        }
                    }
                } catch (NamedPipeIOException ex) {
                    var errorRc = ex.ErrorCode;
                } catch (Exception ex) {
                    System.Diagnostics.Trace.WriteLine("NamedPipeStringServer: " + ex);
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
