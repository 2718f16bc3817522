namespace InternalDB
{
    /// <summary>
    /// The other names under which the sync engine reaches fields of a contact through <see cref="Contact.Fields"/>.
    /// </summary>
    public partial class Contact
    {
        /// <summary>
        /// Each of these names must match a Contact.Fields member, because the indexer finds
        /// properties through reflection by the enum name. Each property only forwards to the main
        /// property.
        /// </summary>
        public string PhoneNumberHome1
        {
            get { return PhoneNumberHome; }
            set { PhoneNumberHome = value; }
        }

        public string PhoneNumberOffice1
        {
            get { return PhoneNumberOffice; }
            set { PhoneNumberOffice = value; }
        }

        public string PhoneNumberCell1
        {
            get { return PhoneNumberCell; }
            set { PhoneNumberCell = value; }
        }

        /// <summary>
        /// The contact's ID in its manager (on the handset: its LUID).
        /// </summary>
        public string HandsetContactID
        {
            get { return ManagerContactID; }
            set { ManagerContactID = value; }
        }

        public string InternalDBContactId
        {
            get { return InternalDBContactID; }
            set { InternalDBContactID = value; }
        }
    }
}
