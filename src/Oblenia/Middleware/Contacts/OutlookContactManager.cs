/*
 * Starts and stops a contacts provider reached over named pipes, and wraps one provider endpoint
 * as a contact manager. LaunchProvider starts the provider through
 * Oblenia.Outlook.Program.RunApplicationAsync and polls for its control pipe, while KillProvider
 * asks that pipe to close the server. Each instance runs Connect once from its constructor.
 * Connect asks the endpoint for its identity, maps that to a source type, then selects the first
 * folder the endpoint lists. The instance counts as valid only if each step of that handshake that
 * it reaches gets an acceptable reply.
 */
#region Using Directives

using Melvinor.Contacts;
using static Melvinor.Data.Format.Versit;
using Melvinor.Diagnostics;
using Melvinor.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

#endregion

namespace Oblenia.Middleware.Contacts
{
    public class OutlookContactManager : PipedContactManager
    {
        #region Provider

        private static Logger log = new Logger("OutlookContactManager");

        /// <summary>
        /// Name of the provider's control pipe: LaunchProvider polls for it and KillProvider sends
        /// CloseServer through it.
        /// </summary>
        private static string pathControlCenter = "melvinor.gds.outlookcontrol";

        /// <summary>
        /// If a contact source is already listed, force false returns at once, while force true
        /// first shuts that provider down and waits one second; with no source listed, the provider
        /// is started either way. It then waits up to 15 seconds, checking every 200 ms, for the
        /// control pipe to appear, and enumerates sources again once it does. Every exception is
        /// swallowed, so a failed or timed-out start is silent to the caller.
        /// </summary>
        public static void LaunchProvider(Boolean force)
        {
            try
            {
                if (ContactsSourceInfoCollection.Enumerate(false, false).Count > 0)
                {
                    if (!force)
                        return;

                    KillProvider();
                    log.Sleep(1000, "wait for process been killed!");
                }


                var path = System.IO.Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, "Oblenia.Outlook.exe");
                Oblenia.Outlook.Program.RunApplicationAsync(null);

                var sw = Stopwatch.StartNew();

                Boolean pipeOpen = false;
                while (sw.ElapsedMilliseconds < 15000)
                {
                    Thread.Sleep(200);

                    pipeOpen = FuzzTec.NamedPipes20.NamedPipeClient.NamedPipeExists(pathControlCenter);
                    if (pipeOpen)
                    {
                        ContactsSourceInfoCollection.Enumerate(false, false);
                        sw.Stop();

                        break;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Best effort: if the pipe cannot be reached or the call fails, the exception is
        /// swallowed.
        /// </summary>
        public static void KillProvider()
        {
            try
            {
                using (var ncCom2 = new NamedPipeStringClient(pathControlCenter))
                {
                    ncCom2.Invoke("CloseServer");
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Any exception from Connect is swallowed, leaving _valid at whatever Connect had set
        /// before the failure.
        /// </summary>
        public OutlookContactManager(String path)
            : base(path)
        {
            try
            {
                Connect();
            }
            catch (Exception) { }
        }

        #endregion

        #region Connect

        /// <summary>
        /// Identity strings the endpoint returns for get-id; any other identity leaves the manager
        /// invalid.
        /// </summary>
        private class Known
        {
            public const string WAB = "id-WAB";
            public const string OTL = "id-Outlook";
        }

        /// <summary>
        /// A reply counts only if it is non-null, non-empty and does not start with ERROR.
        /// </summary>
        private static bool IsValidReply(string reply)
        {
            return !string.IsNullOrEmpty(reply) && !reply.StartsWith("ERROR");
        }

        private void Connect()
        {
            // Starts false so that every early return below leaves the manager invalid.
            _valid = false;

            using (var client = new RemoteStringClient(Path))
            {
                // Identity

                string id = client.Invoke("get-id");

                if (!IsValidReply(id))
                    return;

                switch (id)
                {
                    case Known.OTL:
                    {
                        string svers = client.Invoke("get-source-version"),
                               vers;

                        if (!IsValidReply(svers))
                            break;

                        // Only the major number counts, so "16.0.4266" gives "16". Versions 13 to
                        // 16 all map to the Outlook2010 type, and any unlisted version marks the
                        // manager invalid.
                        vers = svers.Split(new char[] { '.' })[0];

                        _valid = true;

                        switch (vers)
                        {
                            case "9": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2000); break;
                            case "10": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2002); break;
                            case "11": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2003); break;
                            case "12": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2007); break;
                            case "13": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2010); break;
                            case "14": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2010); break;
                            case "15": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2010); break;
                            case "16": _mid = new InternalDB.Interfaces.ContactsManagerID(InternalDB.Interfaces.ExternalDBType.Outlook2010); break;
                            default:    // unknown version
                                {
                                    _valid = false;
                                    break;
                                }
                        }
                        break;
                    }
                    case Known.WAB:
                    {
                        _valid = true;
                        // A major OS version below 6 gets the WAB type; 6 and above get the Vista
                        // type.
                        _mid = new InternalDB.Interfaces.ContactsManagerID(Environment.OSVersion.Version.Major < 6 ? InternalDB.Interfaces.ExternalDBType.WAB : InternalDB.Interfaces.ExternalDBType.Vista);
                        break;
                    }
                }

                // An unknown identity or version stops here, before the folder-change handler is
                // attached.
                if (!_valid)
                    return;

                // Folder

                NtFolderChanged += new EventHandler((o, e) => _mid = new InternalDB.Interfaces.ContactsManagerID(_mid.Type, GetCurrentFolderID()));

                // The handler above keeps _mid's type and swaps in the current folder id on each
                // change. Only the first listed folder is used: _mid takes it as its folder id
                // before the endpoint is told to select it.
                string folder = string.Empty,
                       folders = client.Invoke("get-folders");

                if (!IsValidReply(folders))
                {
                    _valid = false;
                    return;
                }

                string[] lines = rxSplitLines.Split(folders);

                folder = lines[0];
                _mid = new InternalDB.Interfaces.ContactsManagerID(_mid.Type, folder);

                // Valid only if the reply is exactly OK; any other reply, including an error text,
                // leaves the manager invalid.
                this._valid = client.Invoke("set-folder n=" + folder) == "OK";
            }
        }

        /// <summary>
        /// Same rebuild as the folder-change handler: the type is kept and the folder id comes from
        /// GetCurrentFolderID.
        /// </summary>
        private void es(object o, EventArgs e)
        {
            this._mid = new InternalDB.Interfaces.ContactsManagerID(_mid.Type, this.GetCurrentFolderID());
        }

        #endregion
    }
}
