/*
 * Finds contact source providers by listing named pipes with a fixed name prefix and queries each
 * through the same string channel. Name and priority are fetched once per instance and then kept.
 * Status is asked on every read. `Enumerate` keeps a static cache of the last non-empty result and
 * sorts sources by priority text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melvinor.Contacts;
using Melvinor.IO;

namespace Oblenia.Middleware
{
    public class ContactsSourceInfo
    {
        string _path;
        string _name;
        string _prio;

        public ContactsSourceInfo(string fn)
        {
            _path = fn;
        }

        /// <summary>
        /// Opens a new client per command, writes the command and returns the single reply.
        /// </summary>
        string Exec(string command)
        {
            using (RemoteStringClient rsc = new RemoteStringClient(_path))
            {
                rsc.WriteString(command);
                return rsc.ReadString();
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
        }

        public string Name
        {
            get
            {
                if (_name == null)
                {
                    string ret = Exec("get-name");
                    // An "ERROR" reply is stored as an empty name so it is not asked again.
                    this._name = ret.StartsWith("ERROR") ? string.Empty : ret;
                }
                return this._name;
            }
        }

        public string Prio
        {
            get
            {
                if (_prio == null)
                {
                    string ret = Exec("get-prio");
                    // Without a priority reply the source gets "9". Priorities are compared as
                    // text, so "10" sorts before "9".
                    this._prio = ret.StartsWith("ERROR") ? "9" : ret;
                }
                return this._prio;
            }
        }

        public bool IsValid
        {
            get
            {
                // Asks the provider on every read; only an exact "OK" counts as valid.
                string ret = Exec("get-status");
                return ret == "OK";
            }
        }
    }

    public class ContactsSourceInfoCollection : List<ContactsSourceInfo>
    {
        /// <summary>
        /// With `fromCache` true, a non-empty earlier result is returned as is, and `validate` is
        /// then ignored. Otherwise the pipes are listed again, and with `validate` each matching
        /// pipe is asked for its status. A pipe whose query throws is skipped. An empty result is
        /// stored but not reused, so the next call lists the pipes again.
        /// </summary>
        public static ContactsSourceInfoCollection Enumerate(bool validate, bool fromCache)
        {
            if (!fromCache)
            {
                _cache = null;
            }
            if (_cache != null && _cache.Count > 0)
            {
                return (_cache);
            }
            ContactsSourceInfoCollection result = new ContactsSourceInfoCollection();
            try
            {
                FilesEnumerator fe = new FilesEnumerator("\\\\.\\pipe\\*.*");
                foreach (string fn in fe)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(fn) && fn.StartsWith("melvinor.gds.contactsource."))
                        {
                            ContactsSourceInfo csi = new ContactsSourceInfo(fn);
                            bool Match = validate ? csi.IsValid : true;
                            if (Match)
                            {
                                result.Add(csi);
                            }
                        }
                    }
                    catch { }
                }
                // Sorting reads `Prio`, which queries each source once.
                result.Sort(Comparision);
            }
            catch (Exception)
            {
            }
            return _cache = result;
        }

        static int Comparision(ContactsSourceInfo a, ContactsSourceInfo b)
        {
            return string.Compare(a.Prio, b.Prio);
        }

        static ContactsSourceInfoCollection _cache = null;

        /// <summary>
        /// Exact, case-sensitive match on the pipe path; null or empty paths never match.
        /// </summary>
        public bool ContainsPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            foreach (ContactsSourceInfo csi in this)
            {
                if (csi.Path == path)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
