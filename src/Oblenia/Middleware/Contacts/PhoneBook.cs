/*
 * Looks up one contact by phone number on a remote contacts endpoint and turns the vCard text it
 * returns into a vCard object.
 */
using System;
using System.IO;
using static Melvinor.Data.Format.Versit;
using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.Contacts;

namespace Oblenia.Middleware.Contacts
{
    public class PhoneBook
    {
        public PhoneBook(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Parse errors are not caught here; FindContactByPhone catches them.
        /// </summary>
        public static vCard vCardFromString(string s)
        {
            vParser parser = new vParser();
            vObject o = parser.ParseStreamReader(new StringReader(s), null);
            vCard result = new vCard(o);
            return result;
        }

        private static Logger log = new Logger("PB");

        /// <summary>
        /// Opens a new client for each call and selects the folder first. Spaces become %20, so
        /// "555 0100" is sent as "555%200100". Null, empty or ERROR replies and unparsable vCards
        /// give null, but a null phone throws.
        /// </summary>
        public vCard FindContactByPhone(string phone, string folder)
        {
            using(var client = new RemoteStringClient(this._path))
            {
                var folder_change = client.Invoke("set-folder n=" + folder) == "OK";

                string response = client.Invoke("find-by-phone phone=" + phone.Replace(" ", "%20"));

                if(response == null || response == "" || response.StartsWith("ERROR")) return null;

                vCard result = null;
                try
                {
                    result = vCardFromString(response);
                }
                catch(Exception)
                {
                    result = null;
                }

                return result;
            }
        }

        private readonly string _path;
    }
}
