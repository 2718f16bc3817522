/*
 * Holds the string constants shared by both ends of the contacts protocol. They cover the argument
 * key under which multi-line payloads are delivered, the command names a client sends, and the
 * status words that begin replies. The handler map in ContactsServer repeats the command names as
 * literals, so a renamed command has to be changed in both places.
 */
namespace Melvinor.Contacts
{
    public static class ContactsSourceServer
    {
        public static class Const
        {
            /// <summary>
            /// Key under which the servers store every request line after the first, rejoined with
            /// CRLF.
            /// </summary>
            public const string PAYLOAD = "payload";
            public const string MUID = "X-MUID";
        }

        public static class Commands
        {
            // Generic provider
            public const string GetId = "get-id";
            public const string GetName = "get-name";
            public const string GetPrio = "get-prio";
            public const string GetStatus = "get-status";

            // Plugin api
            public const string GetPluginVersion = "get-plugin-version";
            
            // Source api
            public const string GetSourceVersion = "get-source-version";

            public const string GetFolders = "get-folders";
            public const string SetFolder = "set-folder";

            public const string GetContactsCount = "get-count";
            public const string ResetCursor = "reset-cursor";
            public const string GetNextContact = "get-next-contact";
            public const string FindContactByPhone = "find-by-phone";
            public const string ModContact = "mod-contact";
            public const string AddContact = "add-contact";
            public const string DelContact = "del-contact";
            public const string GetContact = "get-contact";
            public const string GetProviderInfo = "get-provider-info";
        }

        public static class Result
        {
            public const string S_OK = "OK";
            /// <summary>
            /// FormatError begins each error reply with this word followed by a colon.
            /// </summary>
            public const string S_ERR = "ERROR";
        }
    }
}
