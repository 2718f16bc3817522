using System;

namespace InternalDB.Interfaces
{
    /// <summary>
    /// Names a contacts manager: its type and its identifier (the PC folder, or the handset's serial number).
    /// Two IDs are equal when type and identifier are; a handset's ID carries its field constraints.
    /// </summary>
    [Serializable]
    public struct ContactsManagerID
    {
        #region fields

        private readonly ContactsManagerType _type;
        private readonly string _identifier;
        private readonly ContactFieldsConstraintsBase _constraints;

        #endregion

        #region constructors

        public ContactsManagerID(ContactsManagerType type, string identifier)
            : this(type, identifier, null)
        {
        }

        public ContactsManagerID(ExternalDBType type)
            : this((ContactsManagerType)type, string.Empty, null)
        {
        }

        private ContactsManagerID(ContactsManagerType type, string identifier, ContactFieldsConstraintsBase constraints)
        {
            _type = type;
            _identifier = identifier;
            _constraints = constraints;
        }

        public static ContactsManagerID GoogleContacts
        {
            get { return new ContactsManagerID(ContactsManagerType.GoogleContacts, string.Empty); }
        }

        /// <summary>
        /// The ID of a handset with the fields its phone book format can hold.
        /// </summary>
        public static ContactsManagerID Brussel(string serial, HSCodePage codePage, bool multiFields, bool extendedFields, bool multiFieldsWithEmail)
        {
            return new ContactsManagerID(ContactsManagerType.Handset, serial,
                new ContactFieldsConstraintsBase(codePage, multiFields, extendedFields, multiFieldsWithEmail));
        }

        #endregion

        #region properties

        public ContactsManagerType Type
        {
            get { return _type; }
        }

        public string Identifier
        {
            get { return _identifier; }
        }

        public bool IsHS
        {
            get { return _type == ContactsManagerType.Handset; }
        }

        public bool IsPC
        {
            get { return !IsHS; }
        }

        /// <summary>
        /// The handset's field constraints; null for a PC manager.
        /// </summary>
        public ContactFieldsConstraintsBase Constraints
        {
            get { return _constraints; }
        }

        #endregion

        #region equality

        public static bool operator ==(ContactsManagerID a, ContactsManagerID b)
        {
            return a._type == b._type && a._identifier == b._identifier;
        }

        public static bool operator !=(ContactsManagerID a, ContactsManagerID b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is ContactsManagerID && this == (ContactsManagerID)obj;
        }

        public override int GetHashCode()
        {
            return _type.GetHashCode() ^ (_identifier ?? string.Empty).GetHashCode();
        }

        #endregion
    }
}
