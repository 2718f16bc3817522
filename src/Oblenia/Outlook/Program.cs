using System;
using System.Collections.Specialized;
using System.Threading;
using Melvinor.Contacts;
using Melvinor.Diagnostics;
using Melvinor.IO;

namespace Oblenia.Outlook
{
    /// <summary>
    /// The host of the Outlook-family contacts sources (Outlook, and the Windows Address Book or, from Windows Vista
    /// on, Windows Contacts) inside the program: a thread of its own makes and calls their COM objects, and the pipe
    /// "melvinor.gds.outlookcontrol" closes it on "CloseServer". The sources answer on their pipes once started; while
    /// the host is closed they answer with an error.
    /// </summary>
    public static class Program
    {
        #region fields

        private const string CONTROL_PIPE = "melvinor.gds.outlookcontrol";

        private static readonly Logger Log = new Logger("Oblenia.Outlook");
        private static readonly object _sync = new object();
        private static readonly HostInvoker _invoker = new HostInvoker();

        private static Thread _host;
        private static bool _started;

        #endregion

        #region run

        public static void RunApplicationAsync(object args)
        {
            lock (_sync) {
                // Only one host thread runs at a time; a call while it is alive does nothing.
                if (_host != null && _host.IsAlive) {
                    return;
                }
                // CloseServer and a failure both close the invoker, so each new start opens it
                // again.
                _invoker.Open();
                _host = new Thread(RunApplication);
                _host.Name = "Oblenia.Outlook";
                _host.IsBackground = true;
                // The thread makes and calls the sources' COM objects, so it must be a
                // single-threaded apartment.
                _host.SetApartmentState(ApartmentState.STA);
                _host.Start(args);
            }
        }

        /// <summary>
        /// Waits until the host has closed (after "CloseServer"); returns at once if it was never started.
        /// </summary>
        public static void WaitForFinish()
        {
            // Kept in a local so a restart that replaces the field cannot change the thread
            // between the check and the Join.
            Thread host = _host;
            if (host != null) {
                host.Join();
            }
        }

        private static void RunApplication(object args)
        {
            try {
                // The servers are started only once per process; a restarted host only runs the
                // invoker again.
                if (!_started) {
                    _started = true;
                    new SocketContactsServer(new OutlookContactsServer(_invoker)).Run(true);
                    // Major version 6 and up is Windows Vista on, which has Windows Contacts
                    // instead of the Windows Address Book.
                    new SocketContactsServer(Environment.OSVersion.Version.Major >= 6
                        ? new OutlookExpressAsWindowsContactsServer(_invoker)
                        : new OutlookExpressContactsServer(_invoker)).Run(true);
                    new NamedPipeStringServer(new Control()).Run();
                }
                Log.WriteInfo("contacts sources running");
                _invoker.Run();
            } catch (Exception ex) {
                Log.WriteError("host failed: {0}", ex.Message);
                // Closed so that the sources answer with an error instead of waiting on a host
                // that is gone.
                _invoker.Close();
            }
            Log.WriteInfo("closed");
        }

        #endregion

        #region control pipe

        private class Control : CommandDispatcher
        {
            public Control()
                : base(CONTROL_PIPE)
            {
                _dispatch.Add("CloseServer", CloseServer);
            }

            private string CloseServer(NameValueCollection args)
            {
                _invoker.Close();
                return ContactsSourceServer.Result.S_OK;
            }
        }

        #endregion
    }
}
