/*
 * Defines the command surface of a contacts source as an abstract base. Its constructor binds each
 * protocol command name to an abstract handler that a concrete source must implement, plus a
 * plugin-version handler it answers itself. Requests arrive through the inherited Dispatch, which
 * picks the handler by name. Release is an overridable hook whose default does nothing.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;

namespace Melvinor.Contacts
{
    public class ContactsServerException : Exception
    {
        public ContactsServerException(string msg) : base(msg) { }

        /// <summary>
        /// A single shared static instance, so every throw of it reuses the same exception object.
        /// </summary>
        public static ContactsServerException MissingPayload = new ContactsServerException("Payload needed!");
    }

    public abstract class ContactsServer : CommandDispatcher
    {   // bare sources service only former .COM API
        public abstract string GetId(NameValueCollection args);
        public abstract string GetName(NameValueCollection args);
        public abstract string GetPrio(NameValueCollection args);
        public abstract string GetStatus(NameValueCollection args);
        public abstract string GetSourceVersion(NameValueCollection args);

        public abstract string GetContactsCount(NameValueCollection args);
        public abstract string GetNextContact(NameValueCollection args);
        public abstract string ResetCursor(NameValueCollection args);

        public abstract string ModContact(NameValueCollection args);
        public abstract string DelContact(NameValueCollection args);
        public abstract string AddContact(NameValueCollection args);
        public abstract string GetFolders(NameValueCollection args);
        public abstract string SetFolder(NameValueCollection args);
        public abstract string FindByPhone(NameValueCollection args);
        public abstract string GetProviderInfo(NameValueCollection args);

        /// <summary>
        /// Each name is added once; Dictionary.Add throws on a duplicate key, so a subclass that
        /// registers one of these names again fails during construction. The literals here must
        /// stay in step with ContactsSourceServer.Commands, which clients use to build requests.
        /// </summary>
        public ContactsServer(string name) : base(name)
        {
            _dispatch.Add("get-id", GetId);
            _dispatch.Add("get-name", GetName);
            _dispatch.Add("get-prio", GetPrio);
            _dispatch.Add("get-plugin-version", GetPluginVersion);
            _dispatch.Add("get-source-version", GetSourceVersion);

            _dispatch.Add("get-count", GetContactsCount);
            _dispatch.Add("reset-cursor", ResetCursor);
            _dispatch.Add("get-next-contact", GetNextContact);


            _dispatch.Add("mod-contact", ModContact);
            _dispatch.Add("del-contact", DelContact);
            _dispatch.Add("add-contact", AddContact);

            _dispatch.Add("get-folders", GetFolders);
            _dispatch.Add("set-folder", SetFolder);
            _dispatch.Add("find-by-phone", FindByPhone);

            _dispatch.Add("get-status", GetStatus);

            _dispatch.Add("get-provider-info", GetProviderInfo);
        }

        private string GetPluginVersion(NameValueCollection args)
        {
            // Reports the version of the process's entry assembly, not of the assembly that
            // defines the concrete source.
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        public virtual void Release()
        {
            return;
        }
    }
}
