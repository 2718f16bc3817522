/*
 * Connects to the Google Contacts provider process through the request/reply string channel of the
 * shared piped contact manager. `LaunchProvider` starts that provider and then waits until the
 * contact source enumeration sees at least one source. The constructor asks the provider for its
 * id and folders, marks the manager valid only on the expected id, and subscribes to folder
 * changes so that the manager id follows the current folder.
 */
using System;
using InternalDB.Interfaces;
using static Melvinor.Data.Format.Versit; 
using Melvinor.Diagnostics;
using Melvinor.Middleware.Utils;
using Melvinor.IO;
using Melvinor.Exceptions;
using Newtonsoft.Json;
using Melvinor.Contacts;
using System.Diagnostics;
using System.Threading;

namespace Oblenia.Middleware.Contacts
{
    /// <summary>
    /// PC Address book manager that communicates with the Google Contacts provider.
    /// </summary>
    public class GoogleContactManager : PipedContactManager
    {
        private static readonly Logger log = new Logger("GoogleContactManager");

        /// <summary>
        /// Starts the provider server, then polls every 200 ms for up to 15 seconds until a fresh,
        /// unvalidated enumeration finds any source. Every exception is swallowed, so callers get
        /// no signal of failure or of a timeout.
        /// </summary>
        public static void LaunchProvider()
        {
            try
            {
                SocketContactsServer scs = new SocketContactsServer(new Oblenia.GoogleContacts.GoogleContactsServer());
                scs.Run(true);
                Stopwatch sw = Stopwatch.StartNew();
                bool started = false;
                while (sw.ElapsedMilliseconds < 15000)
                {
                    Thread.Sleep(200);
                    started = (ContactsSourceInfoCollection.Enumerate(false, false).Count != 0);
                    if (started)
                    {
                        sw.Stop();
                        break;
                    }      
                }
            }
            catch (Exception)
            {
            }
        }
 
        /// <summary>
        /// Connection errors are swallowed, so a failed connection shows only through `IsValid()`
        /// returning false.
        /// </summary>
        public GoogleContactManager(string path)
            : base(path)
        {
            try
            {
                Connect();
            }
            catch (Exception)
            {
            }
        }


        private void Connect()
        {
            _valid = false;
            using (var psc = new RemoteStringClient(Path))
            {
                // Only the exact reply "id-GoogleContacts" makes the manager valid; any other
                // reply returns with `_valid` false.
                string id = psc.Invoke("get-id");
                if (id.Equals("id-GoogleContacts"))
                {
                    _mid = ContactsManagerID.GoogleContacts;
                    _valid = true;
                }

                if (!_valid)
                {
                    return;
                }
                string folder = string.Empty;

                string reply = psc.Invoke("get-folders");
                if (!IsValidReply(reply))
                {
                    return;
                }

                string[] ss = rxSplitLines.Split(reply);
                // The first line of the folder reply is used as the initial folder in the manager
                // id.
                folder = ss[0];

                // After each successful `SetCurrentFolderID`, this rebuilds the manager id with
                // the same type and the newly set folder id.
                EventHandler nvfct = delegate(object a, EventArgs b)
                {
                    _mid = new ContactsManagerID(_mid.Type, GetCurrentFolderID());
                    
                };
                NtFolderChanged += nvfct;
                _mid = new ContactsManagerID(_mid.Type, folder);
            }
        }



        static bool IsValidReply(string reply)
        {
            // A reply counts as valid when it is non-empty and does not begin with "ERROR".
            return !string.IsNullOrEmpty(reply) && !reply.StartsWith("ERROR");
        }

        /// <summary>
        /// Rebuilds the manager id with the current folder id, keeping its type.
        /// </summary>
        void er(object a, EventArgs b)
        {
            _mid = new ContactsManagerID(_mid.Type, GetCurrentFolderID());
        }
    }
}
