namespace InternalDB.Interfaces
{
    /// <summary>
    /// A contacts data base the synchronisation reads and writes: the handset's phone book or a PC contact source.
    /// GetContacts and SetContacts end with IProgressNotification.OnFinish; GetResults gives what the last of them
    /// produced.
    /// </summary>
    public interface IContactsManager
    {
        /// <summary>Reads all contacts of the current folder.</summary>
        ContactCollection GetContacts(IProgressNotification progressNotification);

        /// <summary>Applies the contacts' operations (add, modify, delete); returns the contacts as written.</summary>
        ContactCollection SetContacts(IProgressNotification progressNotification, ContactCollection contactsToChange);

        /// <summary>The contacts of the last GetContacts or SetContacts.</summary>
        ContactCollection GetResults();

        /// <summary>Stops the running GetContacts or SetContacts at the next contact.</summary>
        void Cancel();

        bool IsValid();

        ContactsManagerID GetID();

        /// <summary>The manager's folders; null if it has none.</summary>
        ContactsFolders GetFolders();

        bool SetCurrentFolderID(string ManagerFolderID);

        void SetSpecialDateMapping(MapSpecialDate msd);
    }
}
