/*
 * Manages a contacts provider reached over a string request/reply channel at `_path`. Each
 * operation opens its own client and sends text commands, and multi-line replies are split on
 * CRLF. Contacts travel as vCards, with the X-MUID property carrying the provider's contact id,
 * and the special-date mapping decides which vCard attribute holds the special date. `GetContacts`
 * and `SetContacts` wrap the internal loops, turn exceptions into progress results, clear the
 * cancel flag and return `_lastResults`. `Cancel` only sets a flag, which the loops check before
 * each contact.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.Exceptions;
using static Melvinor.Data.Format.Versit;
using Melvinor.Middleware.Utils;
using Oblenia.Wording;
using InternalDB;
using InternalDB.Interfaces;
using Melvinor.Contacts;

using Newtonsoft.Json;

namespace Oblenia.Middleware.Contacts
{
    public abstract class PipedContactManager : IContactsManager
    {
        /// <summary>
        /// Splits provider replies into lines on CRLF.
        /// </summary>
        protected static Regex rxSplitLines = new Regex("\r\n", RegexOptions.Multiline | RegexOptions.Compiled);

        private static readonly Logger log = new Logger("PiCoMr");

        /// <summary>
        /// Set by derived classes once they have identified the provider; returned by `IsValid()`.
        /// </summary>
        protected bool _valid;
        private string _path;
        private bool _cancel;
        /// <summary>
        /// Replaced at the start of each read or write loop and filled as it runs, so after a
        /// failure or cancel it holds the partial results.
        /// </summary>
        private ContactCollection _lastResults;
        /// <summary>
        /// Placeholder until a derived class identifies the provider.
        /// </summary>
        protected ContactsManagerID _mid = new ContactsManagerID(ContactsManagerType.Unknown, "DUMMY");
        private string _folder_id = string.Empty;
        private MapSpecialDate _msd;

        public string Path
        {
            get
            {
                return _path;
            }
        }


        public bool Exists
        {
            get
            {
                return NamedPipeStringClient.Exists(_path);
            }
        }


        public ContactsFolders GetFolders()
        {
            ContactsFolders folders = new ContactsFolders();
            using (var psc = new RemoteStringClient(_path))
            {
                string reply = psc.Invoke("get-folders");
                // Replies beginning with "ERROR" give an empty collection.
                if (!reply.StartsWith("ERROR"))
                {
                    string[] ss = rxSplitLines.Split(reply);

                    // Reads the reply as pairs of consecutive lines, one folder per pair.
                    // "a\r\nA\r\nb\r\nB" gives two folders, and an odd trailing line is ignored.
                    for (int i = 0; i + 1 < ss.Length; i += 2)
                    {
                        folders.Add(new ContactsFolder(ss[i], ss[i + 1]));
                    }
                }
            }
            return folders;
        }
        private static EventHandler ep;

        /// <summary>
        /// Subscribers are kept in `eo`; add and remove are synchronized so that concurrent
        /// subscription does not lose handlers.
        /// </summary>
        protected event EventHandler NtFolderChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eo += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eo -= value;
            }
        }
        /// <summary>
        /// Starts with an empty handler so that `SetCurrentFolderID` can raise it without a null
        /// check.
        /// </summary>
        private EventHandler eo = new EventHandler(delegate { });

        public PipedContactManager(string path)
        {
            _path = path;
        }


        public string GetCurrentFolderID()
        {
            return _folder_id;
        }


        /// <summary>
        /// Sends "set-folder n=&lt;id&gt;". Only an exact "OK" reply stores the id and raises the
        /// folder-changed event; otherwise the stored folder stays as it was.
        /// </summary>
        public bool SetCurrentFolderID(string ManagerFolderID)
        {
            using (var psc = new RemoteStringClient(_path))
            {
                bool Result = psc.Invoke(string.Format("set-folder n={0}", ManagerFolderID)) == "OK";
                if (Result)
                {
                    _folder_id = ManagerFolderID;
                    eo(this, EventArgs.Empty);
                }
                return Result;
            }
        }


        public void SetSpecialDateMapping(MapSpecialDate msd)
        {
            _msd = msd;
        }


        /// <summary>
        /// Name of the vCard attribute the special date maps to, or null when no mapping applies;
        /// passed to every vCard conversion.
        /// </summary>
        private string SpecialDateAttribute
        {
            get
            {
                switch (_msd)
                {
                    case MapSpecialDate.Anniversary:
                        return "ANNV";
                    case MapSpecialDate.Birthday:
                        return "BDAY";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// A null progress sink is replaced with a dummy so the loop can report without checks. A
        /// cancel gives a Cancel finish, and any other exception gives an error message plus
        /// FatalError. If cancel was already requested before the call, the loop throws before
        /// replacing `_lastResults`, so the previous results come back.
        /// </summary>
        public ContactCollection GetContacts(IProgressNotification progressNotification)
        {
            if (progressNotification == null)
            {
                progressNotification = new DummyProgress();
            }
            try
            {
                InternalGetContacts(progressNotification);
                progressNotification.OnFinish(FinishResult.Success, UserHelpContext.None);
            }
            catch (UserAbortException)
            {
                progressNotification.OnFinish(FinishResult.Cancel, UserHelpContext.None);
            }
            catch (Exception)
            {
                progressNotification.OnMessage(
                    CommonWording.PCABMGR_READ_BUT_FAILED, MessageType.Error, UserHelpContext.NotSet);
                progressNotification.OnFinish(FinishResult.FatalError, UserHelpContext.None);
            }
            // Clears the cancel request so the next operation is not aborted by it.
            _cancel = false;
            return _lastResults;
        }

        private void InternalGetContacts(IProgressNotification progressNotification)
        {
            if (_cancel)
            {
                throw new UserAbortException();
            }
            ContactCollection contacts = _lastResults = new ContactCollection();
            progressNotification.OnProgress(0);
            progressNotification.OnMessage(CommonWording.PCABMGR_READING_PC_CONTACTS, MessageType.Info, UserHelpContext.None);
            using (RemoteStringClient pc = new RemoteStringClient(_path))
            {
                // The provider hands out contacts one at a time from a cursor, so it is reset
                // before counting and reading.
                pc.Invoke("reset-cursor");
                int cNoc = 0;
                string count = pc.Invoke("get-count");
                // A count reply that is not an integer, such as an error reply, aborts the read
                // with a fatal result.
                if (!int.TryParse(count, out cNoc))
                {
                    throw new Exception("get-count parse error");
                }
                for (int i = 0; i < cNoc; i++)
                {
                    if (_cancel)
                    {
                        throw new UserAbortException();
                    }
                    string rVCard = pc.Invoke("get-next-contact");
                    // An empty reply is skipped, but it still counts toward progress.
                    if (!string.IsNullOrEmpty(rVCard))
                    {
                        vCard vc = VersitHelper.vCardFromString(rVCard);
                        Contact c = VersitHelper.MakeContactFromVCard(vc, VersitHelper.VCardFormat.ExtendedContactFields, SpecialDateAttribute);
                        // Stores the provider's own id from X-MUID so later modifications can
                        // address this contact.
                        c.ManagerContactID = vc["X-MUID"].V;
                        c.ManagerID = GetID();
                        contacts.Add(c);
                    }
                    // Progress after each contact, clamped to 0..100; with 4 contacts the first
                    // gives 25 and the last gives 100.
                    float pct = Math.Min(100, Math.Max(0, 100f * (i + 1) / cNoc));
                    progressNotification.OnProgress(pct);
                    progressNotification.OnContactTransfer(i + 1, cNoc, Contact.ContactOperationType.Read);
                }
            }
            progressNotification.OnProgress(100);
            progressNotification.OnMessage(
                string.Format(CommonWording.PCABMGR_READ_SUCCESS, contacts.Count), 
                MessageType.Info, 
                UserHelpContext.None);
        }


        /// <summary>
        /// Marks a contact returned by the provider as belonging to this manager and carries over
        /// the source contact's internal database id, or null when there is no source.
        /// </summary>
        private void FormatContact(Contact nc, Contact c)
        {
            nc.ManagerID = GetID();
            nc.InternalDBContactID = c != null ? c.InternalDBContactID : null;
        }


        /// <summary>
        /// Sends "add-contact" followed by the vCard on the next line. The provider replies with
        /// its stored vCard, whose X-MUID is the new contact id. An empty reply or one beginning
        /// with "ERR" gives null.
        /// </summary>
        private Contact AddContact(RemoteStringClient pc, Contact c)
        {
            vCard vc = VersitHelper.MakeVCardFromContact(c, VersitHelper.VCardFormat.ExtendedContactFields, SpecialDateAttribute);
            string replyAdd = pc.Invoke("add-contact\r\n" + vc.ToString());
            if (string.IsNullOrEmpty(replyAdd) || replyAdd.StartsWith("ERR"))
            {
                return null;
            }
            vCard vcr = VersitHelper.vCardFromString(replyAdd);
            Contact cr = VersitHelper.MakeContactFromVCard(vcr, VersitHelper.VCardFormat.ExtendedContactFields, SpecialDateAttribute);
            cr.InternalDBContactID = c.InternalDBContactID;
            cr.ManagerContactID = vcr["X-MUID"].V;
            return cr;
        }

        private Contact ModContact(RemoteStringClient pc, Contact c)
        {
            vCard vc = VersitHelper.MakeVCardFromContact(c, VersitHelper.VCardFormat.ExtendedContactFields, SpecialDateAttribute);
            // Puts the known provider id into X-MUID so the provider knows which contact to
            // change.
            vc["X-MUID"].V = c.ManagerContactID;
            string replyMod = pc.Invoke("mod-contact\r\n" + vc.ToString());
            if (string.IsNullOrEmpty(replyMod) || replyMod.StartsWith("ERR"))
            {
                return null;
            }
            vCard vcr = VersitHelper.vCardFromString(replyMod);
            Contact cr = VersitHelper.MakeContactFromVCard(vcr, VersitHelper.VCardFormat.ExtendedContactFields, SpecialDateAttribute);
            cr.InternalDBContactID = c.InternalDBContactID;
            // Keeps the caller's provider id instead of reading one from the reply.
            cr.ManagerContactID = c.ManagerContactID;
            return cr;
        }

        /// <summary>
        /// Same wrapping as `GetContacts`, with the write failure message.
        /// </summary>
        public ContactCollection SetContacts(IProgressNotification progressNotification, ContactCollection contactsToChange)
        {
            if (progressNotification == null)
            {
                progressNotification = new DummyProgress();
            }
            try
            {
                InternalSetContacts(progressNotification, contactsToChange);
                progressNotification.OnFinish(FinishResult.Success, UserHelpContext.None);
            }
            catch (UserAbortException)
            {
                progressNotification.OnFinish(FinishResult.Cancel, UserHelpContext.None);
            }
            catch (Exception)
            {
                progressNotification.OnMessage(
                    CommonWording.PCABMGR_WRITE_BUT_FATALERR, 
                    MessageType.Error, 
                    UserHelpContext.None);
                progressNotification.OnFinish(FinishResult.FatalError, UserHelpContext.None);
            }
            _cancel = false;
            return _lastResults;
        }

        /// <summary>
        /// Produces one result contact per input, in input order. New and Modified contacts are
        /// sent to the provider, and any that fail become copies marked Failed. None becomes a copy
        /// marked Success. Deleted, Read and other types become copies marked WasUnchanged and are
        /// not sent. An empty input opens no channel.
        /// </summary>
        private void InternalSetContacts(IProgressNotification progressNotification, ContactCollection contactsToChange)
        {
            if (_cancel)
            {
                throw new UserAbortException();
            }
            int ccc = 0;
            ContactCollection newcontacts = _lastResults = new ContactCollection();
            progressNotification.OnProgress(0);
            int cClen = contactsToChange.Count;
            if (cClen > 0)
            {
                using (RemoteStringClient pc = new RemoteStringClient(_path))
                {
                    for (int i = 0; i < cClen; i++)
                    {
                        if (_cancel)
                        {
                            throw new UserAbortException();
                        }
                        Contact.OperationResult res = Contact.OperationResult.WasUnchanged;
                        Contact c = contactsToChange[i];
                        Contact nc = null;

                        // Progress is reported before each contact is processed, so the last
                        // report is 100 even if that contact then fails.
                        float pct = Math.Min(100, Math.Max(0, 100f * (i + 1) / cClen));
                        progressNotification.OnProgress(pct);
                        progressNotification.OnContactTransfer(i + 1, cClen, c.OperationType);

                        switch (c.OperationType)
                        {
                            case Contact.ContactOperationType.New:
                                // `ccc` counts New, Modified and Deleted requests; when it stays
                                // zero the user is told there was nothing to write.
                                ccc++;
                                nc = AddContact(pc, c);
                                if (nc != null) FormatContact(nc, c);
                                res = nc == null ? Contact.OperationResult.Failed : Contact.OperationResult.Success;
                                break;
                            case Contact.ContactOperationType.Modified:
                                ccc++;
                                nc = ModContact(pc, c);
                                if (nc != null) FormatContact(nc, c);
                                res = nc == null ? Contact.OperationResult.Failed : Contact.OperationResult.Success;
                                break;
                            case Contact.ContactOperationType.None:
                                nc = new Contact(c);
                                res = Contact.OperationResult.Success;
                                break;
                            case Contact.ContactOperationType.Deleted:
                                ccc++;
                                res = Contact.OperationResult.WasUnchanged;
                                break;
                            case Contact.ContactOperationType.Read:
                                res = Contact.OperationResult.WasUnchanged;
                                break;
                            default:
                                res = Contact.OperationResult.WasUnchanged;
                                break;
                        }
                        if (nc == null)
                        {
                            nc = new Contact(c);
                        }
                        nc.Result = res;
                        newcontacts.Add(nc);
                    }
                }
            }
            if (ccc == 0)
            {
                progressNotification.OnMessage(CommonWording.PCABMGR_WRITE_NOTHING_TO_WRITE, MessageType.Info, UserHelpContext.None);
            }
            progressNotification.OnProgress(100);
        }


        public void Cancel()
        {
            _cancel = true;
        }


        public ContactCollection GetResults()
        {
            return _lastResults;
        }


        public bool IsValid()
        {
            return _valid;
        }


        public ContactsManagerID GetID()
        {
            return _mid;
        }


        /// <summary>
        /// Returns the provider info decoded from the second reply line as JSON. An "ERROR" reply,
        /// a missing line or bad JSON gives null.
        /// </summary>
        public ProviderInfo GetProviderInfo()
        {
            ProviderInfo pi = null;
            using (RemoteStringClient psc = new RemoteStringClient(_path))
            {
                string reply = psc.Invoke("get-provider-info");
                if (!reply.StartsWith("ERROR"))
                {
                    try
                    {
                        string[] ss = rxSplitLines.Split(reply);
                        string sjpi = ss[1];
                        pi = JsonConvert.DeserializeObject<ProviderInfo>(sjpi);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return pi;
        }
    }
}
