using System;
using System.Linq;

namespace InternalDB
{
    /// <summary>
    /// Represents a contact with applicable metadata like information about synchronization.
    /// </summary>
    /// <remarks>
    /// The rules to be followed by this class are as follows:
    /// * when metadata is deserialized, only the SynchAction, PCID and HandsetID are considered filled in
    /// properties. Other fields are <c>null</c>.
    /// * during the synchronization process PCID and HandsetID are ignored. They become meaningful only after
    /// the synchronization is complete and part of the CMD object in InternalDB.
    /// </remarks>
    [Serializable]
    public class ContactWithMetaData
    {
        /// <summary>
        /// Unlike _handsetContact and _pcContact, these two fields have no [NonSerialized]
        /// attribute, so they are written and restored along with the metadata.
        /// </summary>
        private Contact _internalPCContact;
        private Contact _internalHSContact;

        private string _handsetID;
        private string _pcID;

        private SynchronisationAction _synchAction;

        /// <summary>
        /// Still read by PerformUpgrade5To6 to build _synchAction from data saved as version 5 or
        /// older. Field-based serialization matches stored values by field name, so renaming or
        /// removing these fields would lose those values.
        /// </summary>
        [Obsolete("Use _synchAction")]
        private bool _toSynchronize;
        [Obsolete("Use _synchAction")]
        private bool _toDeleteFromHS;

        private ConflictResolveType _conflictResolvePreference;

        /// <summary>
        /// Contact as it exists on the handset. Can be null.
        /// </summary>
        [NonSerialized()]
        private Contact _handsetContact;

        /// <summary>
        /// Contact as it existed on the PC on the end of last synchronization.
        /// If the contact hasn't been stored to the PC yet, will be <c>null</c>
        /// </summary>
        [NonSerialized()]
        private Contact _pcContact;

        /// <summary>
        /// (For synchronisation only!) Holds names of already read fields in the handset contact, that are in conflict.
        /// </summary>
        /// <remarks>
        /// <para>
        /// From this string we determine which fields has been already read from the handset and stored in the
        /// cache. When there is a field name on those fields, then the ones that are not read, are guaranteed
        /// to be not in conflict.
        /// </para>
        /// <para>
        /// The second reason for this string is that we need to remember which fields are conflicting for
        /// the purpose of prompting to user.
        /// </para>
        /// </remarks>
        [NonSerialized()]
        private string _conflictingFields;

        /// <summary>
        /// Ctor.
        /// </summary>
        public ContactWithMetaData()
        {
            // A newly created entry is synchronized by default. PerformUpgrade5To6 overwrites this
            // for upgraded data.
            _synchAction = SynchronisationAction.ToSynchronize;
            _conflictResolvePreference = ConflictResolveType.Unknown;

            // Field-based deserialization does not run this constructor, so a deserialized
            // instance has null here instead of "". IsConflict checks for that case.
            _conflictingFields = "";
        }

        #region Properties

        /// <summary>
        /// ManagerContactID of the handset contact.
        /// </summary>
        public string HandsetID
        {
            get { return _handsetID; }
            set { _handsetID = value; }
        }

        /// <summary>
        /// ManagerContactID of the pc contact.
        /// </summary>
        public string PCID
        {
            get { return _pcID; }
            set { _pcID = value; }
        }

        /// <summary>
        /// Contact as it exists on the handset. Can be null. Throws exception if
        /// set to <c>null</c>.
        /// </summary>
        public Contact HandsetContact
        {
            set
            {
                // The field is assigned before the ID is read. Setting null stores null here and
                // then throws, which leaves HandsetID at its old value.
                _handsetContact = value;
                HandsetID = _handsetContact.ManagerContactID;
            }
            get { return _handsetContact; }
        }

        /// <summary>
        /// Contact as it exists on the PC. Can be null. Throws exception if
        /// set to <c>null</c>.
        /// </summary>
        public Contact PCContact
        {
            set
            {
                // Same order as HandsetContact: a null value is stored first, then the ID read
                // throws and PCID keeps its old value.
                _pcContact = value;
                PCID = _pcContact.ManagerContactID;
            }
            get { return _pcContact; }
        }

        /// <summary>
        /// The internal PC contact; the one managed by Conflict and Synch managers. Can be
        /// <c>null</c>.
        /// </summary>
        public Contact InternalPCContact
        {
            set { _internalPCContact = value; }
            get { return _internalPCContact; }
        }

        /// <summary>
        /// The internal HS contact; the one managed by Conflict and Synch managers. Can be
        /// <c>null</c>.
        /// </summary>
        public Contact InternalHSContact
        {
            set { _internalHSContact = value; }
            get { return _internalHSContact; }
        }

        /// <summary>
        /// Returns <c>true</c> when the contact is found on the handset.
        /// </summary>
        public bool IsFoundOnHS
        {
            get
            {
                // This depends only on the non-serialized contact. After deserialization it
                // returns false even when HandsetID is filled in.
                return HandsetContact != null;
            }
        }

        /// <summary>
        /// returns <c>true</c> when the contact is found on the pc.
        /// </summary>
        public bool IsFoundOnPC
        {
            get
            {
                return PCContact != null;
            }
        }

        /// <summary>
        /// Directs synchronization algorithm to handle this contact in a certain way.
        /// </summary>
        public SynchronisationAction SynchAction
        {
            get { return _synchAction; }
            set { _synchAction = value; }
        }

        /// <summary>
        /// Reflects the result of the conflict resolving process.
        /// </summary>
        /// <remarks>
        /// Set to Unknown when the conflict resolving preference is not applicable for the contact.
        /// </remarks>
        public ConflictResolveType ConflictResolvePreference
        {
            get { return _conflictResolvePreference; }
            set { _conflictResolvePreference = value; }
        }

        /// <summary>
        /// Read <c>_conflictingFields</c>' docs for explanation.
        /// </summary>
        public string ConflictingFields
        {
            set { _conflictingFields = value; }
            get { return _conflictingFields; }
        }

        #endregion

        /// <summary>
        /// Returns the other side contact, namely the one not passed as argument.
        /// </summary>
        /// <param name="contact"></param>
        /// <returns>Valid value or <c>null</c>.</returns>
        public Contact GetOppositeSideContact(Contact contact)
        {
            // The contact must not be null. The result may be null when the other side has no
            // match yet.
            if (contact.IsFromHS) return PCContact;
            return HandsetContact;
        }

        /// <summary>
        /// Returns <c>true</c> when this manager contact can be matched with the given <paramref name="contact"/>.
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        /// <remarks>
        /// This method returns <c>true</c> only when the manager contact does not contain contact from the
        /// same side.
        /// </remarks>
        public bool CanBeMatchedToThisContact(Contact contact)
        {
            if (contact.IsFromHS)
            {
                if (HandsetContact != null) return false;
            }
            else
            {
                if (PCContact != null) return false;
            }
            return true;
        }

        /// <summary>
        /// Matches the given contact to this manager contact.
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        public void AddMatch(Contact contact)
        {
            // Checking first means an existing match is never silently replaced. The property
            // setters below also copy the contact's ManagerContactID into HandsetID or PCID.
            if (!CanBeMatchedToThisContact(contact))
            {
                if (contact.IsFromHS) { throw new Exception("There is already a match with handset contact."); }
                else { throw new Exception("There is already a match with PC contact."); }
            }

            if (contact.IsFromHS) HandsetContact = contact;
            else PCContact = contact;
        }

        /// <summary>
        /// Returns the proper value for display name of the contact.
        /// </summary>
        /// <remarks>
        /// The value is preferably the PC contact display name. If the PC contact proves to be <c>null</c>,
        /// the value of the HS name is returned instead. When both names are non-empty and different, the
        /// returned value is separated with a "/" string.
        /// </remarks>
        public string DisplayName
        {
            get
            {
                string retval = "";
                if (PCContact != null && !string.IsNullOrEmpty(PCContact.DisplayName))
                {
                    retval = PCContact.DisplayName;
                }

                // Returns "" when neither side has a display name.
                if (HandsetContact != null && !string.IsNullOrEmpty(HandsetContact.DisplayName))
                {
                    if (string.IsNullOrEmpty(retval))
                    {
                        retval = HandsetContact.DisplayName;
                    }
                    else
                    {
                        // Here retval is non-empty, so PCContact is non-null. The test compares
                        // FirstName and Surname, not DisplayName. For example, PC "John Smith" and
                        // handset "Johnny" with different first names gives "John Smith / Johnny".
                        // Names that differ only in case give just the PC name.
                        if (!Conversion.StringsEqualsCaseInsensitive(HandsetContact, PCContact, Contact.Fields.FirstName) ||
                            !Conversion.StringsEqualsCaseInsensitive(HandsetContact, PCContact, Contact.Fields.Surname))
                        {
                            retval += " / ";
                            retval += HandsetContact.DisplayName;
                        }
                    }
                }

                return retval;
            }
        }

        public override string ToString()
        {
            return "HSID:" + _handsetID + " PCID:" + _pcID + " SynchAction" + _synchAction.ToString()
                + "\nINT_PC:" + (_internalPCContact == null ? "NULL" : _internalPCContact.ToString())
                + "\nINT_HS:" + (_internalHSContact == null ? "NULL" : _internalHSContact.ToString())
                + "\nHS:" + (_handsetContact == null ? "NULL" : _handsetContact.ToString())
                + "\nPC:" + (_pcContact == null ? "NULL" : _pcContact.ToString());
        }


        /// <summary>
        /// Returns <c>true</c> when the contact is conflicting w.r.t. given field.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public bool IsConflict(Contact.Fields field)
        {
            if (_conflictingFields == null) return false;
            // The list is stored as each field name followed by ";". For example,
            // "FirstName;Surname;" makes IsConflict(Surname) return true.
            return _conflictingFields.Contains(field.ToString() + ";");
        }

        /// <summary>
        /// Meta data of this contact will be updated as if version was upgraded from 5 to 6.
        /// </summary>
        /// <remarks>
        /// This method is meant only to update properties of a contact of version 5 or older.
        /// </remarks>
        public void PerformUpgrade5To6()
        {
            // The two old flags map onto one action. All four combinations are covered, so
            // _synchAction is always overwritten whatever the constructor set.
            if (_toSynchronize && !_toDeleteFromHS)
            {
                _synchAction = SynchronisationAction.ToSynchronize;
            }

            if (!_toSynchronize && _toDeleteFromHS)
            {
                _synchAction = SynchronisationAction.ToDeleteFromHS;
            }

            if (!_toSynchronize && !_toDeleteFromHS)
            {
                _synchAction = SynchronisationAction.ToIdle;
            }

            // Do not think you can match this case above. Before it is not specified which condition
            // has priority. Here we state clearly that ToIdle has priority over ToSynchronize.
            if (_toSynchronize && _toDeleteFromHS)
            {
                _synchAction = SynchronisationAction.ToIdle;
            }
        }
    }
}
