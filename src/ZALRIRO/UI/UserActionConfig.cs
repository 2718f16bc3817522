/*
 * Keeps the user action configuration as one Hive.Entry tree, loaded from db.nsq under
 * Paths.DataRoot when the class is first used, and writes the whole tree back to that file through
 * Serialize. The nested classes are typed views over subtrees: App reads the "app" node,
 * UIWindowPlacement the "WindowPlacement" node, and the device classes the node named by the key
 * passed to their constructor. Each setter changes the tree and then calls Serialize straight
 * away, so every change rewrites the whole file. ContactSource also builds contact managers from
 * its stored provider and folder, falling back to a default provider and the first available
 * folder.
 */
using System;
using System.IO;
using Melvinor.Data;
using ZALRIRO;
using Oblenia.Middleware;
using Oblenia.Middleware.Contacts;
using InternalDB.Interfaces;

namespace ZALRIRO.UI
{
    public static class UserActionConfig
    {
        // (user action)
        private static Hive.Entry _uaConfig = Hive.DeserializeFromFile(Paths.DataRoot, @"db.nsq");

        private static readonly PipedContactManagerFactory
            _pipedContactManagerFactory = new PipedContactManagerFactory();

        public static Hive.Entry Data
        {
            get { return _uaConfig; }
        }

        public static void Serialize()
        {
            // The root entry serves as the lock object, so concurrent Serialize calls write the
            // file one at a time.
            lock (_uaConfig)
            {
                Hive.SerializeToFile(Paths.DataRoot, @"db.nsq", _uaConfig);
            }
        }

        // Consumes and provides additional connection points of OBLENIA.
        public class App
        {
            private abstract class Key
            {
                /// <summary>
                /// The string is the key under which entries are saved, so its spelling must stay
                /// exactly as written or existing connection points are no longer found.
                /// </summary>
                public const string AdditionalConnectionPoints = "AdditionalConnecitonPoints";
            }

            public string[] AdditionalConnectionPoints
            {
                get
                {
                    var list = new System.Collections.Generic.List<string>();
                    var acp = Data.get["app"].get[Key.AdditionalConnectionPoints];
                    // Addresses are kept as the keys of the node's values with a fixed "acp"
                    // payload, so the returned array holds each address once.
                    foreach (string key in acp.values.Keys)
                    {
                        list.Add(key);
                    }
                    return list.ToArray();
                }
            }

            public void AddAdditionalConnectionPoint(string addr)
            {
                // Null or empty addresses are ignored and nothing is saved; adding an address that
                // is already present only overwrites its entry.
                if (string.IsNullOrEmpty(addr)) return;
                Data.get["app"].get[Key.AdditionalConnectionPoints].set[addr] = "acp";
                Serialize();
            }
        }

        public class UIWindowPlacement
        {
            private abstract class Key
            {
                public const string WindowPlacement = "WindowPlacement";
            }

            public void SetWindowPlacement(string formName, string windowPlacement)
            {
                Data.get[Key.WindowPlacement].set[formName] = windowPlacement;
                Serialize();
            }
            public string GetWindowPlacement(string formName)
            {
                // Returns null when the stored payload is not a string.
                return Data.get[Key.WindowPlacement].get[formName].payload as string;
            }
        }

        public class GenericDeviceDataAccess
        {
            /// <summary>
            /// Name of the top-level node that holds this device's settings; every derived class
            /// reads and writes beneath it.
            /// </summary>
            private readonly string _key;

            public GenericDeviceDataAccess(string key)
            {
                _key = key;
            }

            /// <summary>
            /// Returns the config container for the devices key. 
            /// </summary>
            protected Hive.Entry Config
            {
                get { return Data.get[_key]; }
            }
        }

        public class Connection : GenericDeviceDataAccess
        {
            private abstract class Key
            {
                public const string SystemPIN = "SystemPIN";
                public const string AdditionalConnectionPoints = "AdditionalConnecitonPoints";
            }

            public Connection(string key) : base(key)
            {
            }

            public string SystemPIN
            {
                get { return Config.get[Key.SystemPIN].payload as string; }
                set
                {
                    Config.set[Key.SystemPIN] = value;
                    Serialize();
                }
            }

            /// <summary>
            /// Returns the serialized addional connection points.
            /// </summary>
            public string[] AdditionalConnectionPoints
            {
                get
                {
                    var list = new System.Collections.Generic.List<string>();
                    // Same layout as App.AdditionalConnectionPoints, but under the device node
                    // instead of "app".
                    var acp = Config.get[Key.AdditionalConnectionPoints];
                    foreach (string key in acp.values.Keys)
                    {
                        list.Add(key);
                    }
                    return list.ToArray();
                }
            }

            /// <summary>
            /// Writes the added connectoin point into the configuration database.
            /// </summary>
            /// <remarks>This does not alter any objects which use this ctx and this object just enables consecutive call
            /// of this addition function.
            /// </remarks>
            public void AddAdditionalConnectionPoint(string addr)
            {
                if (string.IsNullOrEmpty(addr)) return;
                Config.get[Key.AdditionalConnectionPoints].set[addr] = "acp";
                Serialize();
            }
        }

        public class Firmware : GenericDeviceDataAccess
        {
            private abstract class Key
            {
                public const string UpdateRequired = "UpdateRequired";
            }

            public Firmware(string key) : base(key)
            {
            }

            public void ClearQuc()
            {
                // Removes the entry itself rather than storing "False".
                Config.values.Remove(Key.UpdateRequired);
                Serialize();
            }

            public DateTime LastQucDate
            {
                get
                {
                    // Reads the modification time kept on the UpdateRequired entry.
                    return Config.get[Key.UpdateRequired].modified;
                }
            }

            public bool UpdateRequired
            {
                // Stored as bool.ToString(), that is "True" or "False", and parsed back by
                // Convert.ToBoolean; a null payload converts to false.
                get { return Convert.ToBoolean(Config.get[Key.UpdateRequired].payload); }
                set
                {
                    Config.set[Key.UpdateRequired] = value.ToString();
                    Serialize();
                }
            }
        }

        public class ContactSource : GenericDeviceDataAccess
        {
            #region Inner classes

            private class DummyPipedContactManager : PipedContactManager
            {
                public DummyPipedContactManager(string path) : base(path)
                {
                    // _valid is set from the base class's Exists rather than from a provider
                    // check.
                    _valid = Exists;
                }
            }

            #endregion Inner classes

            public ContactSource(string key) : base(key)
            {
                // Any exception while reading the provider counts as having none, so a missing or
                // unreadable contacts node leads to ResetToDefault.
                bool hasProvider = false;
                try
                {
                    string provider = Provider;
                    hasProvider = !string.IsNullOrEmpty(provider);
                }
                catch { }
                if (!hasProvider)
                {
                    ResetToDefault();
                }
            }

            public void ResetToDefault()
            {
                // Provider is set first because Folder is stored under the current provider's
                // node; when the provider lists no folders, Folder is left unchanged.
                Provider = DefaultProvider;
                ContactsFolders pcs = new DummyPipedContactManager(Provider).GetFolders();
                if (pcs.Count > 0)
                {
                    Folder = pcs[0].ManagerFolderID;
                }
            }


            public static string DefaultProvider
            {
                get {
                    // Major version 6 or higher selects Windows Contacts; older systems get the
                    // Outlook Express provider.
                    if (Environment.OSVersion.Version.Major >= 6)
                    {
                        return "melvinor.gds.contactsource.windowscontacts";
                    }

                    return "melvinor.gds.contactsource.outlookexpress";
                }
            }

            public string Provider
            {
                get { return Config.get["contacts"].get["provider"].payload as string; }
                set { Config.get["contacts"].set["provider"] = value;
                    Serialize();
                }
            }

            public string Folder
            {
                // The path is contacts/provider/<Provider>/folder, so each provider keeps its own
                // folder and the result follows whatever Provider currently holds.
                get { return Config.get["contacts"].get["provider"].get[Provider].get["folder"].payload as string; }
                set { Config.get["contacts"].get["provider"].get[Provider].set["folder"] = value;
                    Serialize();
                }
            }

            public string GetFolderName(string provider, string folder)
            {
                var pcm = new DummyPipedContactManager(provider);
                ContactsFolders pcs = pcm.GetFolders();
                // Matches on ManagerFolderID and returns the first match's display name, or null
                // when no folder matches.
                foreach (ContactsFolder contactsFolder in pcs)
                {
                    if (contactsFolder.ManagerFolderID == folder)
                    {
                        return contactsFolder.Name;
                    }
                }
                return null;
            }

            public string FormatHumanReadable()
            {
                try
                {
                    string provider = Provider;
                    string folder = GetFolderName(provider, Folder);
                    ContactsSourceInfo csi = (new ContactsSourceInfo(provider));
                    provider = csi.Name;
                    // Example: a provider named "Contacts" with a folder that is not found gives
                    // "Contacts/", since string.Format writes null as empty; any exception on the
                    // way yields "-/-".
                    return string.Format("{0}/{1}", provider, folder);
                }
                catch (Exception)
                {
                    return "-/-";
                }
            }

            public PipedContactManager CreateContactManager()
            {
                try
                {
                    // Returns null both on any exception and when the created manager reports
                    // itself invalid, so callers must check for null.
                    return InternalCreateContactManager();
                }
                catch (Exception)
                {
                    return null;
                }
            }

            public PipedContactManager CreateDummyContactManager(string path)
            {
                return new DummyPipedContactManager(path);
            }

            private PipedContactManager InternalCreateContactManager()
            {
                ContactSource cs = this;
                string provider = cs.Provider;
                // An empty stored provider is replaced by the default and saved before the manager
                // is created.
                if (string.IsNullOrEmpty(provider))
                {
                    provider = DefaultProvider;
                    cs.Provider = provider;
                }
                Program.ValidateContactProvider();
                PipedContactManager pcm = _pipedContactManagerFactory.Create(provider);

                if (!pcm.IsValid()) return null;

                // Verify the possible correctness of the folder.
                string folder = cs.Folder;
                // If the stored folder is rejected, the provider's first folder is selected and
                // saved; with no folders, the rejected folder stays stored and no folder is set.
                if(pcm.SetCurrentFolderID(folder) == false)
                {
                    // Folder must have been removed. Getting default.
                    ContactsFolders pcs = pcm.GetFolders();
                    if(pcs.Count > 0)
                    {
                        folder = pcs[0].ManagerFolderID;

                        pcm.SetCurrentFolderID(folder);
                        cs.Folder = folder;
                    }
                }
                // The date mapping from the settings is applied on the only path that returns a
                // manager.
                pcm.SetSpecialDateMapping(SettingsSupport.SpecialDateMapping);
                return pcm;
            }
        }
    }
}
