namespace InternalDB.Interfaces
{
    /// <summary>
    /// The kind of contacts manager (data base) a contact comes from.
    /// </summary>
    public enum ContactsManagerType
    {
        Unknown = 0,
        Outlook2000,
        Outlook2002,
        Outlook2003,
        Outlook2007,
        Outlook2010,
        WAB,
        Vista,
        GoogleContacts,
        Handset,

        CONTACTS_OUTLOOK2010MAPI = Outlook2010,
        Brussel = Handset,
    }

    /// <summary>
    /// The PC data bases: the same values as <see cref="ContactsManagerType"/>.
    /// </summary>
    public enum ExternalDBType
    {
        Outlook2000 = ContactsManagerType.Outlook2000,
        Outlook2002 = ContactsManagerType.Outlook2002,
        Outlook2003 = ContactsManagerType.Outlook2003,
        Outlook2007 = ContactsManagerType.Outlook2007,
        Outlook2010 = ContactsManagerType.Outlook2010,
        WAB = ContactsManagerType.WAB,
        Vista = ContactsManagerType.Vista,
    }
}
