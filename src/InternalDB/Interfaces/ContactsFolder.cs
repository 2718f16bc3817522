/*
 * Describes one folder of a contacts manager by its manager-side ID and display name, both fixed
 * at construction; ContactsFolders is the plain list that IContactsManager.GetFolders returns.
 */
using System.Collections.Generic;

namespace InternalDB.Interfaces
{
    /// <summary>
    /// A folder (address book, group) of a contacts manager.
    /// </summary>
    public class ContactsFolder
    {
        private readonly string _managerFolderID;
        private readonly string _name;

        public ContactsFolder(string managerFolderID, string name)
        {
            _managerFolderID = managerFolderID;
            _name = name;
        }

        public string ManagerFolderID
        {
            get { return _managerFolderID; }
        }

        public string Name
        {
            get { return _name; }
        }
    }

    public class ContactsFolders : List<ContactsFolder>
    {
    }
}
