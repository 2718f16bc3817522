using System;
using System.Collections.Generic;

namespace InternalDB
{
    /// <summary>
    /// Collection of lists of metadata only (not conatining contal collection).
    /// </summary>
    /// <remarks>
    /// Used for serialization/deserialization of the <c>ContactCollectionWithMetaData</c> class, marked as
    /// obsolete.
    /// </remarks>
    [Serializable]
    public class ContactWithMetaDataCollection : List<ContactWithMetaData>
    {
        /// <summary>
        /// The value of the version of this object.
        /// </summary>
        private int _version;

        /// <summary>
        /// Set only by the two-argument constructor. With the default constructor both stay at
        /// their default value.
        /// </summary>
        private InternalDB.Interfaces.ContactsManagerID _hsID;
        private InternalDB.Interfaces.ContactsManagerID _pcID;
        /// <summary>
        /// Ctor.
        /// </summary>
        public ContactWithMetaDataCollection() : base() 
        {
        }

        /// <summary>
        /// Create with knowledge of handset and pc IDs
        /// </summary>
        /// <param name="hsID"></param>
        /// <param name="pcID"></param>
        public ContactWithMetaDataCollection(InternalDB.Interfaces.ContactsManagerID hsID, InternalDB.Interfaces.ContactsManagerID pcID) : base()
        {
            _hsID = hsID;
            _pcID = pcID;
        }

        /// <summary>
        /// The original HSID, 
        /// </summary>
        public InternalDB.Interfaces.ContactsManagerID HSID
        {
            get
            {
                return _hsID;
            }
        }
        public InternalDB.Interfaces.ContactsManagerID PCID
        {
            get
            {
                return _pcID;
            }
        }

        /// <summary>
        /// Version of this object. Allows for the on-the-fly conversion of the older file formats.
        /// </summary>
        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Returns the conflict resolving preference for the contact that matches on both sides.
        /// </summary>
        /// <param name="pcID"></param>
        /// <param name="hsID"></param>
        /// <returns></returns>
        /// <remarks>
        /// <para>
        /// If either of the arguments is <c>null</c> or empty string, the method cannot return contact. In
        /// this case there is no contact that would match both sides and <c>Unknown</c> is returned.
        /// </para>
        /// <para>
        /// Otherwise the method performs an exact match of both, pcID and hsID arguments with PCID and HandsetID
        /// fields of contained entries. If a single match is found, the <c>ConflictResolvePreference</c> of that
        /// entry is returned.
        /// </para>
        /// </remarks>
        public ConflictResolveType FindContactForConflictResolving(string pcID, string hsID)
        {
            ConflictResolveType retval = ConflictResolveType.Unknown;

            // Matching contacts present on the both sides is impossible when either PCID or HandsetID is empty.
            if (string.IsNullOrEmpty(pcID) || string.IsNullOrEmpty(hsID)) return retval;

            // Find returns the first match in list order, so if several entries share both IDs,
            // the first entry's preference wins.
            ContactWithMetaData contactMeta = Find(delegate(ContactWithMetaData contact)
                {
                    // Plain string equality, so the comparison is ordinal and case-sensitive.
                    if (contact.PCID == pcID && contact.HandsetID == hsID) return true;
                    return false;
                }
                );

            if (contactMeta != null)
            {
                retval = contactMeta.ConflictResolvePreference;
            }

            return retval;
        }

        public override string ToString()
        {
            string retval = "";

            foreach (ContactWithMetaData meta in this)
            {
                // Entries are separated by "\n" with no trailing newline. An empty collection
                // gives "".
                if (!string.IsNullOrEmpty(retval))
                {
                    retval += "\n";
                }
                retval += meta.ToString();
            }

            return retval;
        }

        /// <summary>
        /// Updates the contacts stored in this collection.
        /// </summary>
        /// <remarks>
        /// This method should be called every time after this object is deserialized.
        /// </remarks>
        public void PerformUpgrades()
        {
            // Each case falls through to the next, so version 3 runs all three steps and ends at
            // 6. Version 6, versions below 3, and any other value are left unchanged. Because
            // every step advances _version, calling this again after reaching 6 does nothing.
            switch (_version)
            {
                case 3:
                    PerformUpgrade3To4();
                    goto case 4;

                case 4:
                    PerformUpgrade4To5();
                    goto case 5;

                case 5:
                    PerformUpgrade5To6();
                    break;
            }
        }

        /// <summary>
        /// Updates the version in this instance. Currently does nothing else.
        /// </summary>
        private void PerformUpgrade3To4()
        {
            _version = 4;
        }

        /// <summary>
        /// Updates the version in this instance. Currently does nothing else.
        /// </summary>
        private void PerformUpgrade4To5()
        {
            _version = 5;
        }

        /// <summary>
        /// Updates the version in this instance. Updates the contacts held in this instance to be as if
        /// version 6 was saved.
        /// </summary>
        private void PerformUpgrade5To6()
        {
            // The version is raised before the contacts are converted. Each contact's upgrade
            // reads that contact's obsolete flags.
            _version = 6;

            // From this moment on, every change to contacts in our collection is non-breaking, since it is
            // the same as if we are saving file format 6 from now on.
            foreach (ContactWithMetaData contact in this)
            {
                contact.PerformUpgrade5To6();
            }
        }
    }
}
