using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using InternalDB;
using InternalDB.Interfaces;

namespace OBLENIA.Synchronization {
    /// <summary>
    /// Class that encapsulate the algorithm to produce different objects based on two sets of contacts. By default, our requirement is to
    /// have the same set of contacts in both DBs. This class contain three interacting algorithms: "ProduceFilteringContacts" (or "Match"), 
    /// "ProduceCommandsForManager", and "UpdateResultsFromManager". Each of theses algorithms should be called sequentially by classes as
    /// Outlook engine.
    /// The filtering algorithm works like this. A group of selected contacts in Outlook has to sychronize with the handset.
    /// These Contacts will generate one InternalDB.AccountingContact.
    /// Then, with the heuristic algorithm "Match" we know with which element of this group of inserted contacts it is compatible,
    /// then we can produce the proper InternalDB.AccountingContact with which to produce methods
    /// </summary>
    public class ContactEngine {
        /// <summary>
        /// Temporary variable to be used as place holder of non-accessible fields. Such fields only to store things into CTIDB.
        /// </summary>
        private const string UNIQUE_NAME = @"{5C71C025-DC5C-42d2-A356-20AC5C1CAD5E}";
        private static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("ContactEngine");

#region Config log service

        private static void TraceCollection(
            object col,
            string name) {
        }

#endregion Config log service

        /// <summary>
        /// Prepares the group of contacts that will go fo Sync with selected and stored contacts
        /// </summary>
        /// <param name="metaContacts">empty blocking group of contacts that will produce heuristic match</param>
        /// <param name="contactPC">Group of contacts where we had previously inserted our contacts to sync</param>
        /// <param name="parameters">Contains the parameters we want to produce synch</param>
        public static void ProduceFilteringContacts(
            ContactWithMetaDataCollection metaContacts,
            ContactCollection contactPC,
            SynchronizationParameters parameters) {
            // Step 1: Check for every temporal contact, if using the id of the database (PC db) we know to which one corresponds
            ContactCollection pcManagerContactsLeft = MatchOneManagerContactsByID(metaContacts, contactPC);
            // Step 2: Check for every contact left (without InternalDB) if based on the heuristic rules it corresponds to
            // a contact of the other database (HS db)
            ContactEngine.MatchOneManagerContactsByContent(
                metaContacts,
                pcManagerContactsLeft,
                parameters);
            // Step 3: Clean the contacts with meta data (e.g. remove those contacts that have already existed in other
            // synchronization process).
            ContactEngine.CleanContactsWithMetaDataAfterProduceFiltering(metaContacts);
        }

        /// <summary>
        /// When we call ProduceFilteringContacts with our collections for Sync, this function is called inmediatly to clean
        /// the ContactsWithMetaData collection.
        /// 
        /// There are two main requisites for a contact to be cleaned:
        /// (MainReq1) if the contact's phone numbers are empty
        /// (MainReq2) if the contact is not from PC DB or Handset DB
        /// </summary>
        /// <param name="metaContacts"></param>
        private static void CleanContactsWithMetaDataAfterProduceFiltering(
            ContactWithMetaDataCollection metaContacts) {
            // Removals are collected first and applied after the loop, so the collection is not
            // changed while it is being enumerated.
            List<ContactWithMetaData> lst = new List<ContactWithMetaData>();
            foreach (ContactWithMetaData cont in metaContacts) {
                // True for a PC contact without a handset id whose cell, home and office numbers
                // are all empty after ValidateStringToNumber. Only these three fields are checked.
                Boolean mainReq1PCHS = cont.PCContact != null && cont.HandsetID == null &&
                   String.IsNullOrEmpty(ConversionNumbers.ValidateStringToNumber(cont.PCContact.PhoneNumberCell)) &&
                   String.IsNullOrEmpty(ConversionNumbers.ValidateStringToNumber(cont.PCContact.PhoneNumberHome)) &&
                   String.IsNullOrEmpty(ConversionNumbers.ValidateStringToNumber(cont.PCContact.PhoneNumberOffice));

                if (cont.PCContact != null && mainReq1PCHS) {
                    lst.Add(cont);
                } else if (cont.PCContact == null && cont.SynchAction != SynchronisationAction.SYNCH_DELETE_ACTION) {
                    lst.Add(cont);
                } else if (cont.PCContact != null && cont.HandsetID == null && cont.PCID == null) {
                    // A PC-only contact kept for sync takes its PC id from its manager id if none
                    // is recorded yet.
                    cont.PCID = cont.PCContact.ManagerContactID;
                }
            }

            foreach (ContactWithMetaData cont in lst) {
                metaContacts.Remove(cont);
            }
        }

        /// <summary>
        /// This function takes a ContactWithMetaDataCollection and stablishes, depending on certain criteria, whether they
        /// are valid to be sinchronized. This version of the function is only called from PC DB is the one containing
        /// the changes to synchronize. The other models (TSP or USB) support changes in both directions.
        /// </summary>
        /// <param name="metaContacts">The collection where we've stored our contacts to sharing methods:</param>
        public static void FilteringUpdateInternal(ContactWithMetaDataCollection metaContacts) {
            // The two tests run in this order on every entry. A delete is first turned into a null
            // action, and then any null action with a non-empty HandsetID becomes a delete. The
            // net result: an entry that was a delete or null action and has a handset id ends up
            // as a delete, while a delete without a handset id (null or "") ends up as a null
            // action. Update actions are untouched.
            foreach (ContactWithMetaData cont in metaContacts) {
                // Changed for new DB synch deleting policy (only accepted from TSP to PC DB). It means now that
                // we support contacts deletion for only TSP DB.
                if (cont.SynchAction == SynchronisationAction.SYNCH_DELETE_ACTION) {
                    cont.SynchAction = SynchronisationAction.SYNCH_NULL_ACTION;
                }

                if (cont.SynchAction == SynchronisationAction.SYNCH_NULL_ACTION && ((cont.HandsetID != null) && (cont.HandsetID != ""))) {
                    cont.SynchAction = SynchronisationAction.SYNCH_DELETE_ACTION;
                }
            }
        }

        ///<summary>
        /// Produces a match between the contacts of the metaContacts collection and the contacts of the
        /// other two.
        /// The MetaContact where this contact is stored is selected in accordance to the following algorithm:
        /// If one contact from one of the sides has an InternalDB Id that match with the one in the metaContact, the
        /// metaContact will be selected.
        /// If this is not the case, a heuristic function will be calculated to know with which metaContact the contact shares methods:
        /// <param name="metaContacts">The collection where we've stored our contacts to sharing methods:</param>
        /// <param name="pcManagerContacts">group of contacts owned by PC Database</param>
        /// <param name="hsManagerContacts">group of contacts owned by HS Database</param>
        ///</summary>
        public static void Match(
            ContactWithMetaDataCollection metaContacts,
            ContactCollection pcManagerContacts,
            ContactCollection hsManagerContacts,
            SynchronizationParameters parameters) {
            // Step 1: Check for every temporal contact, if having the id of the database (PC db) we know to which one corresponds
            ContactCollection pcManagerContactsLeft = MatchOneManagerContactsByID(metaContacts, pcManagerContacts);

            // Step 2: Check for every temporal contact, if having the id of the handset (HS db) we know to which one corresponds.
            ContactCollection hsManagerContactsLeft = MatchOneManagerContactsByID(metaContacts, hsManagerContacts);

            // Step 3: Check for every pc contact left (without InternalDB) if due to the heuristic rules we have to attach
            // it to the corresponding set that we know, and get a new ContactWithMetadata.
            MatchOneManagerContactsByContent(metaContacts, pcManagerContactsLeft, parameters);

            // Step 4: Check for every hs contact left (without InternalDB) if due to the heuristic rules we have to attach it to
            //  the corresponding set that we know, and get a new ContactWithMetadata
            MatchOneManagerContactsByContent(metaContacts, hsManagerContactsLeft, parameters);

            // Step 5: Clean the contacts with meta data, removing empty contacts
            CleanContactsWithMetaDataAfterMatch(metaContacts, parameters);
        }

        ///<summary>
        /// Function for producing matches between manager and the metadata contact
        /// </summary>
        /// <param name="metaContacts">
        /// The collection where we've stored our contacts to sharing methods
        /// </param>
        /// <param name="managerContacts">
        /// The contacts that came from the collection of contacts provided by a concrete database manager
        /// </param>
        /// <returns>
        /// A collection of contacts that haven't found its corresponding set of methods in the metaContact, and have to be analized
        /// in the heurístic-production process). (IE: Same contacts in different dbs with differents InternalDB ids. with a  heurístic
        /// process we know we are dealing with the same object)
        /// </returns>
        /// <remarks>
        /// Notice this function, first to search for a similar contact in the 
        /// manager we were asking ceated a matching with InternalDB id. Now we first create a matching in which the 
        /// contacts have the same InternalDB id and returns the non matched ones. Then the funcition:
        /// MatchOneManagerContactsByContent will try to match the rest of contacts creating matchings by content,
        /// This is the way the final matching will guarante consistency, by changing the order of the parameters in the
        /// private function we could get a matching where contnt with different ids were together in the same
        /// ContactWithMetaData.
        /// </remarks>
        private static ContactCollection MatchOneManagerContactsByID(
            ContactWithMetaDataCollection metaContacts,
            ContactCollection managerContacts) {
            ContactCollection returnedCollection = new ContactCollection();
            // The first entry whose id matches wins; the break ensures a contact is attached to at
            // most one entry. Contacts with no id match are returned for content matching.
            int metaCount = metaContacts.Count;

            foreach (Contact contactManager in managerContacts) {
                bool matched = false;
                for (int i = 0; i < metaCount; i++) {
                    ContactWithMetaData metaContact = metaContacts[i];
                    matched = MatchContactByIDIfPossible(metaContact, contactManager);
                    if (matched) {
                        metaContact.AddMatch(contactManager);
                        break;
                    }
                }

                if (matched == false) {
                    returnedCollection.Add(contactManager);
                }
            }

            return returnedCollection;
        }

        /// <summary>
        /// Function for producing matches between manager and the metadata contact
        /// </summary>
        /// <param name="metaContacts">
        /// The collection where we've stored our contacts to sharing methods
        /// </param>
        /// <param name="managerContactsLeft">
        /// The contacts that came from the collection of contacts provided by a concrete database manager
        /// </param>
        private static void MatchOneManagerContactsByContent(
            ContactWithMetaDataCollection metaContacts,
            ContactCollection managerContactsLeft,
            SynchronizationParameters parameters) {
            // The count is taken once before the loop, so entries appended at the end of this pass
            // are not searched. Two contacts from the same manager that were both left unmatched
            // each get their own entry and are never paired with each other.
            int metaCount = metaContacts.Count;

            foreach (Contact contactManager in managerContactsLeft) {
                bool matched = false;

                for (int i = 0; i < metaCount; i++) {
                    ContactWithMetaData metaContact = metaContacts[i];
                    // A content match needs the opposite-side contact already attached to the
                    // entry, because MatchContactHeuristicIfPossible returns false when there is
                    // none. This is why both ID passes in Match run before either content pass.
                    matched = MatchContactHeuristicIfPossible(metaContact, contactManager, parameters.AreaCodes);

                    if (matched) {
                        metaContact.AddMatch(contactManager);
                        // A matched contact makes the entry an update only if the new-contact
                        // default for its own side is on; otherwise the entry keeps its current
                        // action.
                        if (contactManager.IsFromHS && parameters.DefaultToSynchronizeNewHSContacts) {
                            metaContact.SynchAction = SynchronisationAction.SYNCH_UPDATE_ACTION;
                            break;
                        }
                        if (contactManager.IsFromPC && parameters.DefaultToSynchronizeNewPCContacts) {
                            metaContact.SynchAction = SynchronisationAction.SYNCH_UPDATE_ACTION;
                        }
                        break;
                    }
                }

                if (matched == false) {
                    // An unmatched contact gets its own entry. The action comes from the default
                    // for its side, and anything not from the handset uses the PC default.
                    ContactWithMetaData cWMD = new ContactWithMetaData();

                    if (contactManager.IsFromHS) {
                        cWMD.SynchAction = parameters.DefaultToSynchronizeNewHSContacts ? SynchronisationAction.SYNCH_UPDATE_ACTION : SynchronisationAction.SYNCH_NULL_ACTION;
                    } else {
                        cWMD.SynchAction = parameters.DefaultToSynchronizeNewPCContacts ? SynchronisationAction.SYNCH_UPDATE_ACTION : SynchronisationAction.SYNCH_NULL_ACTION;
                    }

                    cWMD.ConflictResolvePreference = parameters.DefaultConflictResolvePreference;
                    cWMD.AddMatch(contactManager);
                    metaContacts.Add(cWMD);
                }
            }
        }

        /// <summary>
        /// When we call Match with our collections, this function is called inmediatly to clean
        /// the ContactsWithMetaData collection.
        /// 
        /// There are three requisites for a contact to be cleaned:
        /// (MainReq1) if the contact is shared by two device managers, but many numbers of one of them has broken the constraint
        /// of maximum numbers that this managers can accept due to its internal logic regarding the concrete model. 
        /// (MainReq2) if the contact has both values equal to null
        /// (MainReq3) if the contact has one of the two values null and the InternalDB ID equal to null
        /// </summary>
        /// <param name="metaContacts"></param>
        private static void CleanContactsWithMetaDataAfterMatch(
            ContactWithMetaDataCollection metaContacts,
            SynchronizationParameters parameters) {
            List<ContactWithMetaData> lst = new List<ContactWithMetaData>();
            foreach (ContactWithMetaData cont in metaContacts) {
                // Every entry gets the default preference here, replacing any earlier value.
                cont.ConflictResolvePreference = parameters.DefaultConflictResolvePreference;

                // (MainReq1)
                if (cont.PCContact != null && cont.HandsetContact == null) {
                    // A PC-only entry whose numbers the handset cannot hold is dropped before the
                    // other rules are checked.
                    if (!ConversionNumbers.CanPhoneHandleThisContact(cont.PCContact, metaContacts.HSID.Constraints)) {
                        lst.Add(cont);
                        continue;
                    }
                }

                // (MainReq2)
                // (MainReq3)
                if (cont.HandsetContact == null && cont.PCContact == null ||
                    (cont.HandsetContact != null && cont.PCContact == null && cont.HandsetID == null && cont.PCID != null) ||
                    (cont.HandsetContact == null && cont.PCContact != null && cont.HandsetID != null && cont.PCID == null)) {
                    lst.Add(cont);
                } else if (cont.HandsetContact != null && cont.PCContact == null && cont.PCID == null) {
                    // A handset contact not yet linked to PC records its handset id.
                    cont.HandsetID = cont.HandsetContact.ManagerContactID;
                } else if (cont.HandsetContact != null && cont.PCContact == null && cont.HandsetID != null && cont.PCID != null) {
                    // The PC contact is gone although its id was recorded, so the PC side is
                    // forgotten. Unless the entry is a delete, it also falls back to a null action
                    // and loses its stored handset copy.
                    cont.PCID = null;
                    cont.InternalPCContact = null;
                    if (cont.SynchAction != SynchronisationAction.SYNCH_DELETE_ACTION) {
                        cont.SynchAction = SynchronisationAction.SYNCH_NULL_ACTION;
                        cont.InternalHSContact = null;
                    }
                } else if (cont.HandsetContact == null && cont.PCContact != null && cont.HandsetID == null) {
                    cont.PCID = cont.PCContact.ManagerContactID;
                } else if (cont.HandsetContact == null && cont.PCContact != null && cont.HandsetID != null && cont.PCID != null) {
                    // The handset contact is gone although both ids were recorded, so the handset
                    // link and both stored copies are cleared.
                    cont.InternalPCContact = null;
                    cont.InternalHSContact = null;
                    cont.SynchAction = SynchronisationAction.SYNCH_NULL_ACTION;
                    cont.HandsetID = null;
                } else if (cont.HandsetContact != null && cont.PCContact != null) {
                    // When both sides are present, the ids are refreshed from the managers.
                    cont.HandsetID = cont.HandsetContact.ManagerContactID;
                    cont.PCID = cont.PCContact.ManagerContactID;
                }
            }

            foreach (ContactWithMetaData cont in lst) {
                metaContacts.Remove(cont);
            }
        }

        /// <summary>
        /// Function called from MatchOneManagerContactsByID that test a concrete contact if IDs match.
        /// </summary>
        /// <param name="metaContact">The existing meta contact that may be mathed</param>
        /// <param name="contact">The contact from some manager tested if has the same id as in metaContact</param>
        /// <returns>true if the id of the contact from one of the managers and the one in the meta contact is the same</returns>
        public static bool MatchContactByIDIfPossible(ContactWithMetaData metaContact, Contact contact) {
            // Only the id for the contact's own side is compared; any contact not from PC is
            // treated as a handset contact. A null id never matches.
            if (!metaContact.CanBeMatchedToThisContact(contact)) return false;

            bool toReturn = false;
            if (contact.IsFromPC) {
                if (metaContact.PCID != null && metaContact.PCID.Equals(contact.ManagerContactID)) {
                    toReturn = true;
                }
            } else {
                if (metaContact.HandsetID != null && metaContact.HandsetID.Equals(contact.ManagerContactID)) {
                    toReturn = true;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Function called from MatchOneManagerContactsByContent
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        public static bool MatchContactHeuristicIfPossible(ContactWithMetaData metaContact, Contact contact, ConversionNumbers.AreaCodesConf acc) {
            if (!metaContact.CanBeMatchedToThisContact(contact)) return false;

            // Content is compared with the contact already attached on the other side; an entry
            // without one cannot match.
            Contact contactAux = metaContact.GetOppositeSideContact(contact);
            if (contactAux == null) {
                return false;
            }

            return ContactsHeuristicMatch(contact, contactAux, acc);
        }

        /// <summary>
        /// Equality test for one field of two contacts, shared by the merges and the heuristic
        /// match.
        /// </summary>
        public delegate bool Compare(Contact c1, Contact c2, Contact.Fields field);

        /// <summary>
        /// Compares two Strings and returns true if they are equal.
        /// The Strings are considered to be equal if one of them is null or empty,
        /// otherwise the given comparison decides.
        /// </summary>
        public static bool AreStringsEqualOrOneEmpty(Contact c1, Contact c2, Contact.Fields fieldName, Compare compare) {
            // Empty on either side counts as agreement. For example, PC home "123" with an empty
            // handset home does not block a match.
            if (!(String.IsNullOrEmpty((string)c1[fieldName]) || String.IsNullOrEmpty((string)c2[fieldName])))
                return compare(c1, c2, fieldName);

            return true;
        }

        public static bool AreStringsEqualCaseInsensitive(Contact c1, Contact c2, Contact.Fields fieldName) {
            // Stricter than the rule above: both empty counts as equal, but "Ann" against empty
            // does not.
            if (String.IsNullOrEmpty((string)c1[fieldName]) && String.IsNullOrEmpty((string)c2[fieldName])) return true;
            if (String.IsNullOrEmpty((string)c1[fieldName]) || String.IsNullOrEmpty((string)c2[fieldName])) return false;
            return Conversion.StringsEqualsCaseInsensitive(c1, c2, fieldName);
        }

        /// <summary>
        /// Heuristic function to determine if two contacts could be the same
        /// </summary>
        /// <param name="contactBase"></param>
        /// <param name="contactToMatch"></param>
        /// <returns></returns>
        public static bool ContactsHeuristicMatch(Contact contactBase, Contact contactToMatch, ConversionNumbers.AreaCodesConf acc) {
            if (contactBase == null || contactToMatch == null) {
                return false;
            }

            // Names must agree exactly (case aside), while numbers and other text only need to
            // agree where both sides are filled. The first mismatching field ends the test.
            foreach (Contact.Fields field in new Contact.Fields[] { Contact.Fields.FirstName, Contact.Fields.Surname }) {
                if (AreStringsEqualCaseInsensitive(contactBase, contactToMatch, field) == false) {
                    return false;
                }
            }

            Conversion.PhoneNumberValidator pnv = new Conversion.PhoneNumberValidator(acc);

            foreach (Contact.Fields phoneNumberField in Contact.PhoneNumberFields) {
                if (AreStringsEqualOrOneEmpty(contactBase, contactToMatch, phoneNumberField, pnv.PhoneNumbersEqualsDefault) == false) {
                    return false;
                }
            }

            foreach (Contact.Fields stringField in Contact.StringFields) {
                if (AreStringsEqualOrOneEmpty(contactBase, contactToMatch, stringField, Conversion.StringsEqualsCaseInsensitive) == false) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Normalises a value before it is compared or written. The default returns it unchanged
        /// and is used for plain strings and for numbers of the CONTACTS_OUTLOOK2010MAPI manager.
        /// </summary>
        public delegate string ValidateStrings(string c);

        private static string ValidateStringsDefault(String c) {
            return c;
        }

        ///<summary>
        ///field merger for from database
        /// </summary>
        /// <param name="contactHS">
        /// contact in the handset
        /// </param>
        /// <param name="contactPC">
        /// contact in the pc
        /// </param>
        /// <param name="contactWithMetaData"></param>
        /// <param name="field">
        /// </param>
        /// <param name="conflictResolveTypeUser"></param>
        /// <param name="compare"></param>
        /// <param name="validateField"></param>
        private static string MergeFieldFromProviders(
            ref Contact contactHS,
            ref Contact contactPC,
            ContactWithMetaData contactWithMetaData,
            Contact.Fields field,
            ConflictResolveType conflictResolveTypeUser,
            Compare compare,
            ValidateStrings validateField,
            ref bool hsChanged,
            ref bool pcChanged) {
            Contact contactPCIn = contactWithMetaData.InternalPCContact;
            Contact contactHSIn = contactWithMetaData.InternalHSContact;
            ConflictResolveType conflictResolveTypeApplication = contactWithMetaData.ConflictResolvePreference;
            string s = "";

            // With no stored copy a blank Contact stands in, so both sides are compared against
            // blank fields. On a first sync a field filled differently on both sides therefore
            // reaches the conflict branch.
            if (contactPCIn == null) contactPCIn = new Contact();
            if (contactHSIn == null) contactHSIn = new Contact();

            // Three-way merge against the values stored after the last successful sync. If PC
            // still equals its stored copy, only the handset can have changed, so the handset
            // value is copied to PC. If PC changed and the handset did not, PC is copied to the
            // handset. If both changed and still differ, the user's choice decides, then the
            // entry's preference, and otherwise the field name is returned. The PC value passes
            // through validateField but its stored copy does not; on the handset side both values
            // are validated.
            if (Conversion.EqualStrings(validateField((string)contactPC[field]), (string)contactPCIn[field])) {
                if (!Conversion.EqualStrings(validateField((string)contactHS[field]), validateField((string)contactHSIn[field])) &&
                                             compare(contactHS, contactPC, field) == false) {
                    contactPC[field] = validateField((string)contactHS[field]);
                    pcChanged = true;
                }
            } else {
                if (Conversion.EqualStrings(validateField((string)contactHS[field]), validateField((string)contactHSIn[field]))) {
                    if (compare(contactHS, contactPC, field) == false) {
                        contactHS[field] = validateField((string)contactPC[field]);
                        hsChanged = true;
                    }
                } else {
                    if (compare(contactHS, contactPC, field) == false) {
                        switch (conflictResolveTypeUser) {
                            // CONFLICT_RESOLVE_ALL_PC writes the handset value into the PC contact
                            // and CONFLICT_RESOLVE_ALL_HS writes the PC value into the handset
                            // contact. The user's choice is checked before the entry's own
                            // preference.
                            case ConflictResolveType.CONFLICT_RESOLVE_ALL_PC:
                                contactPC[field] = validateField((string)contactHS[field]);
                                pcChanged = true;
                                break;
                            case ConflictResolveType.CONFLICT_RESOLVE_ALL_HS:
                                contactHS[field] = validateField((string)contactPC[field]);
                                hsChanged = true;
                                break;
                            default:
                                switch (conflictResolveTypeApplication) {
                                    case ConflictResolveType.CONFLICT_RESOLVE_ALL_PC:
                                        contactPC[field] = validateField((string)contactHS[field]);
                                        pcChanged = true;
                                        break;
                                    case ConflictResolveType.CONFLICT_RESOLVE_ALL_HS:
                                        contactHS[field] = validateField((string)contactPC[field]);
                                        hsChanged = true;
                                        break;
                                    default:
                                        // A field with no resolution is returned as "Name;" and
                                        // the caller appends these. For example, two unresolved
                                        // fields give "FirstName;PhoneNumberCell1;", and a
                                        // non-empty result makes the caller queue the entry for
                                        // asking the user.
                                        s = field.ToString() + ";";
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Picture merger for from database
        /// </summary>
        /// <param name="contactPC">
        /// contact in PC database
        /// </param>
        /// <param name="contactHS">
        /// contact in HS database
        /// </param>
        /// <param name="contactWithMetaData">
        /// Metadata containing internal db contact, and if synch action acepted for contact
        /// </param>
        /// <param name="field">
        /// Field to be updated
        /// </param>
        /// <param name="compare">
        /// Comparation delegate necesary for check the images
        /// </param>
        private static string MergePictureFromProviders(
            ref Contact contactHS,
            ref Contact contactPC,
            ContactWithMetaData contactWithMetaData,
            Contact.Fields field,
            ConflictResolveType conflictResolveTypeUser,
            Compare compare,
            ref bool hsChanged,
            ref bool pcChanged,
            bool xGigaClipSynch) {
            Contact contactPCIn = contactWithMetaData.InternalPCContact;
            Contact contactHSIn = contactWithMetaData.InternalHSContact;
            ConflictResolveType conflictResolveTypeApplication = contactWithMetaData.ConflictResolvePreference;
            string s = "";

            if (contactPCIn == null) contactPCIn = new Contact();
            if (contactHSIn == null) contactHSIn = new Contact();

            // If we are synchronizing the device manager with xgigaclip included in the SDP,
            // we are sure that the first time we search for the xgigaclip in the handset (adb pull ...)
            // everything that we get from the phone is correct and oppositely. Heuristically we want
            // that in the first synch behaviour the more complete contact should prevail. This the way
            // we represent that idea
            if (xGigaClipSynch) {
                // Picture rule on the first run. If the handset has no picture (null or length 0)
                // and PC has one (for example, length 2048), PC wins at once without looking at
                // the stored copies.
                byte[] aHS = (byte[])contactHS[field];
                byte[] aPC = (byte[])contactPC[field];

                int aHSLong = (aHS == null) ? 0 : aHS.Length;
                int aPCLong = (aPC == null) ? 0 : aPC.Length;

                if (aHSLong == 0 && aPCLong != 0) {
                    contactHS[field] = contactPC[field];
                    hsChanged = true;

                    try {
                        byte[] aHSin = (byte[])contactHSIn[field];
                        if (aHSin != null && aHSin.Length > 0) {
                            // If the stored handset copy did hold a picture, the command is marked
                            // low priority. SortCommandHSAccordingLowPrioXGigaClipSynch then moves
                            // it to the end of the handset command list.
                            contactHS.LowPrioXGigaClipSynch = true;
                        }
                    } catch (Exception e) {
                    }

                    return s;
                }
            }

            // Same three-way rule as the string merge, but compared through compare with no
            // normalising step. Values are assigned as array references, not converted.
            if (compare(contactPC, contactPCIn, field)) {
                if (compare(contactHS, contactHSIn, field) == false) {
                    contactPC[field] = contactHS[field];
                    pcChanged = true;
                }
            } else {
                if (compare(contactHS, contactHSIn, field)) {
                    contactHS[field] = contactPC[field];
                    hsChanged = true;
                } else {
                    if (compare(contactHS, contactPC, field) == false) {
                        switch (conflictResolveTypeUser) {
                            case ConflictResolveType.CONFLICT_RESOLVE_ALL_PC:
                                contactPC[field] = contactHS[field];
                                pcChanged = true;
                                break;
                            case ConflictResolveType.CONFLICT_RESOLVE_ALL_HS:
                                contactHS[field] = contactPC[field];
                                hsChanged = true;
                                break;
                            default:
                                switch (conflictResolveTypeApplication) {
                                    case ConflictResolveType.CONFLICT_RESOLVE_ALL_PC:
                                        contactPC[field] = contactHS[field];
                                        pcChanged = true;
                                        break;
                                    case ConflictResolveType.CONFLICT_RESOLVE_ALL_HS:
                                        contactHS[field] = contactPC[field];
                                        hsChanged = true;
                                        break;
                                    default:
                                        s = field.ToString() + ";";
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            return s;
        }

        ///<summary>
        /// Take advantage that we fill after the first merge the ResultsFromDB and use it as the group of contacts from
        /// the other database, so get rid of a loop (we can use this data for merging)
        /// </summary>
        /// <param name="contactWithMetaData"></param>
        /// <param name="hsContactResult"></param>
        /// <param name="pcContactResult"></param>
        /// <param name="acc"></param>
        private static void ProduceInternalFromHSAndPC(ContactWithMetaData contactWithMetaData,
                                                      Contact hsContactResult,
                                                      Contact pcContactResult,
                                                      ConversionNumbers.AreaCodesConf acc,
                                                      ContactsManagerID contactsManagerID) {
            // Stores the values just written to both managers as the stored copies used by the
            // next run's three-way merge. A missing copy is created first so fields can be
            // assigned.
            if (contactWithMetaData.InternalPCContact == null) {
                contactWithMetaData.InternalPCContact = new Contact();
            }

            if (contactWithMetaData.InternalHSContact == null) {
                contactWithMetaData.InternalHSContact = new Contact();
            }

            foreach (Contact.Fields stringField in Contact.StringFields) {
                ProduceFiledForInternalDBString(contactWithMetaData, hsContactResult, pcContactResult, stringField);
            }

            foreach (Contact.Fields phoneNumberField in Contact.PhoneNumberFields) {
                ProduceFiledForInternalDBPhone(contactWithMetaData, hsContactResult, pcContactResult, phoneNumberField, acc, contactsManagerID);
            }

            foreach (Contact.Fields binaryField in Contact.BinaryFields) {
                ProduceFiledForInternalDBPicture(contactWithMetaData, hsContactResult, pcContactResult, binaryField);
            }

            // Records both manager ids after a successful update, so the next run can match these
            // contacts by id.
            contactWithMetaData.HandsetID = hsContactResult.ManagerContactID;
            contactWithMetaData.PCID = pcContactResult.ManagerContactID;
        }

        private static void ProduceFiledForInternalDBString(ContactWithMetaData cWMD,
                                                           Contact hsContactResult,
                                                           Contact pcContactResult,
                                                           Contact.Fields field) {
            if (cWMD.IsConflict(field)) {
                // A conflicting field stores this placeholder in both internal copies instead of
                // either side's value. On the next run neither side equals its stored copy, so
                // MergeFieldFromProviders takes the both-changed branch again and the field goes
                // back through conflict resolution rather than being copied one way silently.
                cWMD.InternalPCContact[field] = ContactEngine.UNIQUE_NAME;
                cWMD.InternalHSContact[field] = ContactEngine.UNIQUE_NAME;
            } else {
                cWMD.InternalPCContact[field] = pcContactResult[field];
                cWMD.InternalHSContact[field] = hsContactResult[field];
            }
        }

        private static void ProduceFiledForInternalDBPicture(ContactWithMetaData cWMD,
                                                            Contact hsContactResult,
                                                            Contact pcContactResult,
                                                            Contact.Fields field) {
            if (cWMD.IsConflict(field)) {
                // A conflicting picture stores a one-byte placeholder in both copies instead of
                // either side's picture.
                cWMD.InternalPCContact[field] = new byte[1];
                cWMD.InternalHSContact[field] = new byte[1];
            } else {
                cWMD.InternalPCContact[field] = pcContactResult[field];
                cWMD.InternalHSContact[field] = hsContactResult[field];
            }
        }

        private static void ProduceFiledForInternalDBPhone(ContactWithMetaData cWMD,
                                                          Contact hsContactResult,
                                                          Contact pcContactResult,
                                                          Contact.Fields field,
                                                          ConversionNumbers.AreaCodesConf acc,
                                                          InternalDB.Interfaces.ContactsManagerID contactsManagerID) {
            if (cWMD.IsConflict(field)) {
                cWMD.InternalPCContact[field] = ContactEngine.UNIQUE_NAME;
                cWMD.InternalHSContact[field] = ContactEngine.UNIQUE_NAME;
            } else {
                // Only for the CONTACTS_OUTLOOK2010MAPI manager type is the PC number stored
                // untouched; for others it is stored in dialable format. The next merge compares
                // the current PC number against this stored value.
                cWMD.InternalPCContact[field] = contactsManagerID.Type == ContactsManagerType.CONTACTS_OUTLOOK2010MAPI ?
                                                      (string)pcContactResult[field] :
                                                      ConversionNumbers.NumberToDialableFormat((string)pcContactResult[field], acc);

                // In HS email numbers are not seriallized in the HS so if we retrieve this number
                // we lose it and produce one command that deletes it.
                cWMD.InternalHSContact[field] = hsContactResult[field];
            }
        }

        private static void FillEmptyNameWithNumber(Contact contactHS, Contact contactPC) {
            // Runs only when the handset result has no first name and no surname. A company name
            // is used when present. Otherwise the surname becomes the first filled number, then
            // the first filled text field; if neither exists, only the handset result gets
            // "Contact". These edits do not set hsChanged or pcChanged.
            if (String.IsNullOrEmpty(contactHS.FirstName) && String.IsNullOrEmpty(contactHS.Surname)) {
                // If the contact is not a company
                if (String.IsNullOrEmpty(contactPC.Company)) {
                    foreach (Contact.Fields field in Contact.PhoneNumberFields) {
                        if (String.IsNullOrEmpty((string)contactPC[field]) == false) {
                            contactPC.Surname = contactHS.Surname = (string)contactPC[field];
                            return;
                        }
                    }

                    foreach (Contact.Fields field in Contact.StringFields) {
                        if (String.IsNullOrEmpty((string)contactPC[field]) == false) {
                            contactPC.Surname = contactHS.Surname = (string)contactPC[field];
                            return;
                        }
                    }

                    contactHS.Surname = "Contact";
                } else {
                    contactPC.Surname = contactHS.Surname = contactPC.Company;
                }
            }
        }

        /// <summary>
        /// Here we produce the commands using the information of the data base and the conflict resolve algorithms
        /// </summary>
        public static void ProduceCommandFromHSAndPCAndInternal(
            ContactWithMetaData contactWithMetaData,
            ref ContactCollection commandHS,
            ref ContactCollection commandPC,
            ConflictResolveType conflictResolveType,
            ref ContactWithMetaDataCollection conflictResolvePreferences,
            SynchronizationParameters synchronizationParameters,
            InternalDB.Interfaces.ContactFieldsConstraintsBase constraintsHS,
            InternalDB.Conversion.IPhoneNumberValidator pnv,
            InternalDB.Interfaces.ContactsManagerID contactsManagerID) {
            // Result contacts of the dbs, sometimes they are one of the input ones sometimes are new created
            Contact hsContactResult = (contactWithMetaData.HandsetContact == null) ? new Contact() : new Contact(contactWithMetaData.HandsetContact);

            Contact pcContactResult = (contactWithMetaData.PCContact == null) ? new Contact() : new Contact(contactWithMetaData.PCContact);

            string conflictingFields = "";

            // Step 1: Update string fields
            bool hsChanged = false;
            bool pcChanged = false;

            foreach (Contact.Fields stringField in Contact.StringFields) {
                conflictingFields += MergeFieldFromProviders(
                    ref hsContactResult,
                    ref pcContactResult,
                    contactWithMetaData,
                    stringField,
                    conflictResolveType,
                    Conversion.StringsEqualsCaseInsensitive,
                    ValidateStringsDefault,
                    ref hsChanged,
                    ref pcChanged);
            }

            // Step 2: Update binary fields
            foreach (Contact.Fields binaryField in Contact.BinaryFields) {
                conflictingFields += MergePictureFromProviders(
                    ref hsContactResult,
                    ref pcContactResult,
                    contactWithMetaData,
                    binaryField,
                    conflictResolveType,
                    Conversion.PictureEquals,
                    ref hsChanged,
                    ref pcChanged,
                    synchronizationParameters.ClipPictureSync);
            }

            // Step 3: Update phone fields
            {
                ValidateStrings pnvCalled = null;
                // PC numbers are merged untouched for the CONTACTS_OUTLOOK2010MAPI manager and in
                // handset format for all others.
                if (contactsManagerID.Type == ContactsManagerType.CONTACTS_OUTLOOK2010MAPI) {
                    pnvCalled = ValidateStringsDefault;
                } else {
                    pnvCalled = pnv.NumberToHSFormat;
                }
                foreach (Contact.Fields phoneNumberField in Contact.PhoneNumberFields) {
                    conflictingFields += MergeFieldFromProviders(
                        ref hsContactResult,
                        ref pcContactResult,
                        contactWithMetaData,
                        phoneNumberField,
                        conflictResolveType,
                        pnv.PhoneNumbersEqualsDefault,
                        pnvCalled,
                        ref hsChanged,
                        ref pcChanged);
                }
            }


            // The ids are crossed: the handset result carries the PC id and the PC result carries
            // the handset id. UpdateResultsFromManager looks results up by these crossed ids, so
            // both sides must be set the same way.
            hsContactResult.InternalDBContactID = contactWithMetaData.PCID;
            pcContactResult.InternalDBContactID = contactWithMetaData.HandsetID;

            // Step 3.1: Fill contact with number instead of empty name
            FillEmptyNameWithNumber(hsContactResult, pcContactResult);

            // Step 4: Addaptation to HS constraints in phone numbers, producing the contact for HS
            {
                bool needSynch = false;

                if (hsChanged) {
                    // A handset result without a manager id is inserted; one with an id is
                    // modified.
                    if (String.IsNullOrEmpty(hsContactResult.ManagerContactID)) {
                        hsContactResult.OperationType = Contact.ContactOperationType.CONTACT_INSERT;
                        needSynch = true;
                    } else {
                        // Updating an existing handset contact that no longer fits the handset
                        // constraints turns the whole entry into a delete. The method returns at
                        // once, so no PC or handset command is queued for this entry and any
                        // merged PC changes are dropped.
                        if (!ConversionNumbers.CanPhoneHandleThisContact(hsContactResult, constraintsHS)) {
                            contactWithMetaData.SynchAction = SynchronisationAction.SYNCH_DELETE_ACTION;
                            return;
                        }

                        hsContactResult.OperationType = Contact.ContactOperationType.CONTACT_MODIFY;
                        needSynch = true;
                    }

                    if (constraintsHS.ContactMultiFields || constraintsHS.ContactMultiFieldsWithEmail) {
                        Contact.Fields[] cellFields = new Contact.Fields[] {
                    Contact.Fields.PhoneNumberCell1,
                    Contact.Fields.PhoneNumberCell2,
                    Contact.Fields.PhoneNumberCell3,
                    Contact.Fields.PhoneNumberCell4 };

                        Contact.Fields[] homeFields = new Contact.Fields[] {
                    Contact.Fields.PhoneNumberHome1,
                    Contact.Fields.PhoneNumberHome2,
                    Contact.Fields.PhoneNumberHome3,
                    Contact.Fields.PhoneNumberHome4 };

                        Contact.Fields[] officeFields = new Contact.Fields[] {
                    Contact.Fields.PhoneNumberOffice1,
                    Contact.Fields.PhoneNumberOffice2,
                    Contact.Fields.PhoneNumberOffice3,
                    Contact.Fields.PhoneNumberOffice4 };

                        Contact.Fields[][] phoneGroups = new Contact.Fields[][] {
                    cellFields,
                    homeFields,
                    officeFields };

                        // Runs only when the handset contact changed. It closes gaps in the first
                        // three handset slots of each four-slot group by writing shifted numbers
                        // into the PC result. Example: handset Cell1 empty, Cell2 "555", Cell3
                        // "777". PC Cell1 gets PC Cell2 if that is filled, otherwise "555" in
                        // handset format, and PC Cell2 gets "777" in handset format.
                        foreach (Contact.Fields[] f in phoneGroups) {
                            // If there is not phone1 but there is phone2
                            // Take the second one as the 1st and take the 3rd one as the second
                            if (String.IsNullOrEmpty((string)hsContactResult[f[0]]) && !String.IsNullOrEmpty((string)hsContactResult[f[1]])) {
                                if (String.IsNullOrEmpty((string)pcContactResult[f[1]]))
                                    pcContactResult[f[0]] = pnv.NumberToHSFormat((string)hsContactResult[f[1]]);
                                else
                                    pcContactResult[f[0]] = pcContactResult[f[1]];
                                if (!String.IsNullOrEmpty((string)hsContactResult[f[2]])) {
                                    pcContactResult[f[1]] = pnv.NumberToHSFormat((string)hsContactResult[f[2]]);
                                } else {
                                    pcContactResult[f[1]] = string.Empty;
                                }
                                pcChanged = true;
                            }

                            // If there is phone1 and phone2 empty but 3rd phone, push the 3rd phone to the 2 position on the PC
                            if (!String.IsNullOrEmpty((string)hsContactResult[f[0]]) &&
                                String.IsNullOrEmpty((string)hsContactResult[f[1]]) &&
                                !String.IsNullOrEmpty((string)hsContactResult[f[2]])) {
                                pcContactResult[f[1]] = pnv.NumberToHSFormat((string)hsContactResult[f[2]]);
                                pcChanged = true;
                            }

                            // If there is no phone1 and there is a 3rd phone push it to the first one
                            if (String.IsNullOrEmpty((string)hsContactResult[f[0]]) &&
                                String.IsNullOrEmpty((string)hsContactResult[f[1]]) &&
                                !String.IsNullOrEmpty((string)hsContactResult[f[2]])) {
                                pcContactResult[f[0]] = pnv.NumberToHSFormat((string)hsContactResult[f[2]]);
                                if (!String.IsNullOrEmpty((string)hsContactResult[f[3]])) {
                                    pcContactResult[f[1]] = pnv.NumberToHSFormat((string)hsContactResult[f[3]]);
                                } else {
                                    pcContactResult[f[1]] = string.Empty;
                                }
                                pcChanged = true;
                            }
                        }
                    }
                }

                // Step 5: Addaptation to phone PC constraints in phone numbers, produce the contact for PC
                {
                    bool pcBehaviourNeeded = false;

                    if (pcChanged) {
                        // The insert or modify choice follows the same rule as the handset side:
                        // an empty manager id means insert.
                        pcContactResult.OperationType = String.IsNullOrEmpty(pcContactResult.ManagerContactID) ? Contact.ContactOperationType.CONTACT_INSERT : Contact.ContactOperationType.CONTACT_MODIFY;

                        // The PC command is queued before the reshuffle below. That block edits
                        // only the handset result, so the queued PC contact keeps its gaps.
                        commandPC.Add(pcContactResult);

                        if (contactsManagerID.Type == ContactsManagerID.GoogleContacts.Type) {
                            Contact.Fields[] cellFields = new Contact.Fields[] {
                    Contact.Fields.PhoneNumberCell1,
                    Contact.Fields.PhoneNumberCell2,
                    Contact.Fields.PhoneNumberCell3,
                    Contact.Fields.PhoneNumberCell4 };

                            Contact.Fields[] homeFields = new Contact.Fields[] {
                    Contact.Fields.PhoneNumberHome1,
                    Contact.Fields.PhoneNumberHome2,
                    Contact.Fields.PhoneNumberHome3,
                    Contact.Fields.PhoneNumberHome4 };

                            Contact.Fields[] officeFields = new Contact.Fields[] {
                    Contact.Fields.PhoneNumberOffice1,
                    Contact.Fields.PhoneNumberOffice2,
                    Contact.Fields.PhoneNumberOffice3,
                    Contact.Fields.PhoneNumberOffice4 };

                            Contact.Fields[][] phoneGroups = new Contact.Fields[][] {
                    cellFields,
                    homeFields,
                    officeFields };

                            // Only for the GoogleContacts manager type: gaps in the PC slots are
                            // shifted into the handset result, mirroring the handset-side block
                            // above with the roles swapped.
                            foreach (Contact.Fields[] f in phoneGroups) {
                                // If there is not phone1 but there is phone2
                                // Take the second one as the 1st and take the 3rd one as the second
                                if (String.IsNullOrEmpty((string)pcContactResult[f[0]]) && !String.IsNullOrEmpty((string)pcContactResult[f[1]])) {
                                    if (String.IsNullOrEmpty((string)hsContactResult[f[1]]))
                                        hsContactResult[f[0]] = pnv.NumberToHSFormat((string)pcContactResult[f[1]]);
                                    else
                                        hsContactResult[f[0]] = hsContactResult[f[1]];
                                    if (!String.IsNullOrEmpty((string)pcContactResult[f[2]])) {
                                        hsContactResult[f[1]] = pnv.NumberToHSFormat((string)pcContactResult[f[2]]);
                                    } else {
                                        hsContactResult[f[1]] = string.Empty;
                                    }
                                    pcBehaviourNeeded = true;
                                }

                                // If there is phone1 and phone2 empty but 3rd phone, push the 3rd phone to the 2 position on the HS
                                if (!String.IsNullOrEmpty((string)pcContactResult[f[0]]) &&
                                    String.IsNullOrEmpty((string)pcContactResult[f[1]]) &&
                                    !String.IsNullOrEmpty((string)pcContactResult[f[2]])) {
                                    hsContactResult[f[1]] = pnv.NumberToHSFormat((string)pcContactResult[f[2]]);
                                    pcBehaviourNeeded = true;
                                }

                                // If there is no phone1 and there is a 3rd phone push it to the first one
                                if (String.IsNullOrEmpty((string)pcContactResult[f[0]]) &&
                                    String.IsNullOrEmpty((string)pcContactResult[f[1]]) &&
                                    !String.IsNullOrEmpty((string)pcContactResult[f[2]])) {
                                    hsContactResult[f[0]] = pnv.NumberToHSFormat((string)pcContactResult[f[2]]);
                                    if (!String.IsNullOrEmpty((string)pcContactResult[f[3]])) {
                                        hsContactResult[f[1]] = pnv.NumberToHSFormat((string)pcContactResult[f[3]]);
                                    } else {
                                        hsContactResult[f[1]] = string.Empty;
                                    }
                                    pcBehaviourNeeded = true;
                                }
                            }
                        }
                    }

                    // Handset command table. needSynch alone queues it with the insert or modify
                    // type from step 4. The reshuffle alone forces a modify. Both together keep
                    // the step 4 type. Neither queues nothing.
                    if (pcBehaviourNeeded == false && needSynch == true) {
                        commandHS.Add(hsContactResult);
                    } else if (pcBehaviourNeeded == true && needSynch == false) {
                        needSynch = false;
                        hsContactResult.OperationType = Contact.ContactOperationType.CONTACT_MODIFY;
                        commandHS.Add(hsContactResult);
                    } else if (needSynch == true) {
                        commandHS.Add(hsContactResult);
                    }

                    contactWithMetaData.ConflictingFields = "";
                    // Entries with unresolved fields are set to ASK, carry the merged results and
                    // the field list, and are handed back through conflictResolvePreferences.
                    // ConflictingFields is cleared first so an entry without conflicts does not
                    // keep an old list.
                    if (!String.IsNullOrEmpty(conflictingFields)) {
                        ContactWithMetaData cWMD = contactWithMetaData;

                        cWMD.ConflictResolvePreference = ConflictResolveType.CONFLICT_RESOLVE_ASK;
                        cWMD.HandsetContact = hsContactResult;
                        cWMD.PCContact = pcContactResult;
                        cWMD.ConflictingFields = conflictingFields;

                        conflictResolvePreferences.Add(cWMD);
                    }
                }
            }
        }

        ///<summary>
        ///This function produces the commands, attending to this idea.
        ///Mode 1: Possibility to delete the contacts not sync in any direction (this is a kind of strict sincro)
        ///
        ///Mode 2: Possiblity if only allowed one of the direction (is more permisive and is more oriented to have
        ///contacts than to delete).
        ///
        ///This method works in this way, that we have to go through all the contacts to check if one of them has to be deleted, 
        ///that is what the algorithm does. It means that one empty InternalDB.AccountingContact means that the contact has to be
        /// deleted.
        ///
        ///Notice that this method if we want to keep a consistency with database has to call update and filter.
        ///
        ///About the handset contacts whose phone numbers has been changed due to the limitations in contact
        ///in the handset, we have also some problems, we do not know if the InternalDB will delete or modify that contact.
        ///We decided that the InternalDB will delete it, because from the information we know it has to modify it.
        ///We recommend to use the getInformationAboutHandset method to check if this has happend (this could be deleted), and
        ///return contacts without phone numbers in the given contact fields.
        /// </summary>
        public static void ProduceCommandsForManager(
            ContactWithMetaDataCollection metaContacts,
            out ContactCollection commandsHS,
            out ContactCollection commandsPC,
            ref ContactWithMetaDataCollection conflictResolvePreferences,
            SynchronizationParameters synchronizationParameters) {
            // Earlier preferences are reused only when they belong to the same PC and handset
            // manager pair; otherwise an empty set is used. The returned set is always new, so it
            // holds only conflicts raised in this run.
            if (conflictResolvePreferences == null
               || conflictResolvePreferences.PCID != metaContacts.PCID
               || conflictResolvePreferences.HSID != metaContacts.HSID) {
                conflictResolvePreferences = new ContactWithMetaDataCollection(metaContacts.HSID, metaContacts.PCID);
            }

            ContactWithMetaDataCollection conflictResolvePreferencesIn = conflictResolvePreferences;
            conflictResolvePreferences = new ContactWithMetaDataCollection(metaContacts.HSID, metaContacts.PCID);
            commandsHS = new ContactCollection();
            commandsPC = new ContactCollection();

            Contact contactHSAux = new Contact();

            foreach (ContactWithMetaData cont in metaContacts) {
                // A resolution chosen for an entry in the previous run is looked up by both ids
                // and applied to this run's merge.
                ConflictResolveType crt = conflictResolvePreferencesIn.FindContactForConflictResolving(cont.PCID, cont.HandsetID);
                if (cont.SynchAction == SynchronisationAction.SYNCH_UPDATE_ACTION) {
                    ProduceCommandFromHSAndPCAndInternal(
                        cont,
                        ref commandsHS,
                        ref commandsPC,
                        crt,
                        ref conflictResolvePreferences,
                        synchronizationParameters,
                        metaContacts.HSID.Constraints,
                        new Conversion.PhoneNumberValidator(synchronizationParameters.AreaCodes),
                        metaContacts.PCID);
                }

                if (cont.SynchAction == SynchronisationAction.SYNCH_DELETE_ACTION && cont.HandsetContact != null) {
                    // The entry's own handset contact is marked for deletion and queued, not a
                    // copy. Its InternalDBContactID carries the PC id, like every other handset
                    // command.
                    contactHSAux = cont.HandsetContact;
                    contactHSAux.OperationType = Contact.ContactOperationType.CONTACT_DELETE;
                    contactHSAux.Result = Contact.OperationResult.CONTACT_HS_DELETED_EXTERNALLY;
                    contactHSAux.InternalDBContactID = cont.PCID;
                    commandsHS.Add(contactHSAux);
                }
                // A handset contact with an id gets an internal fake-event command unless
                // FindByField already finds a command with that handset contact id.
                if (cont.HandsetContact != null && !String.IsNullOrEmpty(cont.HandsetContact.ManagerContactID)) {
                    if (null == commandsHS.FindByField(Contact.Fields.HandsetContactID, cont.HandsetContact.ManagerContactID)) {
                        contactHSAux = new Contact(cont.HandsetContact);
                        contactHSAux.OperationType = Contact.ContactOperationType.CONTACT_FAKE_EVENT_INTERNAL_OPERATION;
                        commandsHS.Add(contactHSAux);
                    }
                }
            }

            SortCommandHSAccordingLowPrioXGigaClipSynch(commandsHS);

            TraceCollection(metaContacts, "metaContacts");
            TraceCollection(commandsHS, "commandsHS");
            TraceCollection(commandsPC, "commandsPC");
            TraceCollection(conflictResolvePreferences, "conflictResolvePreferences");
        }

        /// <summary>
        /// Moves low-priority handset commands to the end and keeps the original order within each
        /// group. The list is rebuilt only when at least one such command exists.
        /// </summary>
        private static void SortCommandHSAccordingLowPrioXGigaClipSynch(ContactCollection commandsHS) {
            try {
                List<Contact> lowPrio = new List<Contact>();
                List<Contact> highPrio = new List<Contact>();

                foreach (Contact contact in commandsHS) {
                    if (contact.LowPrioXGigaClipSynch) {
                        lowPrio.Add(contact);
                    } else {
                        highPrio.Add(contact);
                    }
                }

                if (lowPrio.Count > 0) {
                    commandsHS.Clear();
                    commandsHS.AddRange(highPrio);
                    commandsHS.AddRange(lowPrio);
                }
            } catch (Exception e) {
            }
        }

        ///<summary>
        ///Take a group of results and our MetaContact to update the CTIDB data
        /// </summary>
        /// <param name="metaContacts"></param>
        public static void UpdateResultsFromManager(ContactWithMetaDataCollection metaContacts,
                                                    ContactCollection hsManagerResults,
                                                    ContactCollection pcManagerResults,
                                                    ref int notStoredOnHSCount,
                                                    ref int notStoredCallerPictures,
                                                    ConversionNumbers.AreaCodesConf acc) {
            TraceCollection(metaContacts, "metaContacts");
            TraceCollection(hsManagerResults, "hsManagerResults");
            TraceCollection(pcManagerResults, "pcManagerResults");

            // Used for give a second chance to assigned contacts to many databases (Giga100 contacts)
            ContactWithMetaDataCollection laterContactsForSecondSearch = new ContactWithMetaDataCollection(metaContacts.HSID, metaContacts.PCID);

            // Both counters are reset here, so the values passed in are ignored.
            notStoredOnHSCount = 0;
            notStoredCallerPictures = 0;
            foreach (ContactWithMetaData cont in metaContacts) {
                // Results are found by the crossed ids written in
                // ProduceCommandFromHSAndPCAndInternal: handset results by PCID and PC results by
                // HandsetID. A null id is searched as "".
                Contact hSResult = hsManagerResults.FindByField(Contact.Fields.InternalDBContactId, cont.PCID == null ? "" : cont.PCID);
                Contact pCResult = pcManagerResults.FindByField(Contact.Fields.InternalDBContactId, cont.HandsetID == null ? "" : cont.HandsetID);

                // Second lookup for a PC result, keyed on the HandsetContactID field with the PCID
                // value.
                if (pCResult == null)
                    pCResult = pcManagerResults.FindByField(Contact.Fields.HandsetContactID, cont.PCID == null ? "" : cont.PCID);

                if (hSResult != null && hSResult.Result == Contact.OperationResult.CONTACT_HS_ERROR_LIST_FULL) {
                    notStoredOnHSCount++;
                }

                // A failed handset insert resets the entry to a null action and drops its stored
                // PC copy. A list-full error, counted just above, is such a failure. A picture the
                // handset could not store counts as success.
                if (hSResult != null &&
                    hSResult.OperationType == Contact.ContactOperationType.CONTACT_INSERT &&
                    hSResult.Result != Contact.OperationResult.CONTACT_HS_DELETED_EXTERNALLY &&
                    hSResult.Result != Contact.OperationResult.CONTACT_OK &&
                    hSResult.Result != Contact.OperationResult.CONTACT_HS_PICTURE_NOT_SAVED_CANT_HANDLE_SIZE) {
                    cont.SynchAction = SynchronisationAction.SYNCH_NULL_ACTION;
                    cont.InternalPCContact = null;
                }

                // Stored copies are refreshed only when neither side reports an error, or a side
                // has no result at all. A missing result falls back to the contact already on the
                // entry.
                if ((hSResult == null) || (hSResult.Result == Contact.OperationResult.CONTACT_OK) || (hSResult.Result == Contact.OperationResult.CONTACT_HS_PICTURE_NOT_SAVED_CANT_HANDLE_SIZE)) {
                    if ((pCResult == null) || (pCResult.Result == Contact.OperationResult.CONTACT_OK) || (pCResult.Result == Contact.OperationResult.CONTACT_HS_PICTURE_NOT_SAVED_CANT_HANDLE_SIZE)) {
                        if (hSResult == null) {
                            hSResult = cont.HandsetContact;
                        }

                        if (pCResult == null) {
                            pCResult = cont.PCContact;
                        }

                        if (hSResult != null && pCResult != null) {
                            if (hSResult.Result == Contact.OperationResult.CONTACT_HS_PICTURE_NOT_SAVED_CANT_HANDLE_SIZE) {
                                // A picture-size failure is still treated as a stored contact; it
                                // is only counted.
                                ++notStoredCallerPictures;
                            }

                            if (cont.SynchAction == SynchronisationAction.SYNCH_UPDATE_ACTION) {
                                ContactEngine.ProduceInternalFromHSAndPC(cont, hSResult, pCResult, acc, metaContacts.PCID);
                            }

                            // A delete whose PC contact still exceeds the handset constraints is
                            // kept aside and removed from metaContacts after the loop. The
                            // continue skips the reset below. Every other delete forgets the
                            // handset id and both stored copies and goes back to a null action.
                            if (cont.SynchAction == SynchronisationAction.SYNCH_DELETE_ACTION) {
                                // Give a second chance to phones that can handle more contacts (Giga100 contact to 2 databases)
                                if (cont.PCContact != null) {
                                    if (!ConversionNumbers.CanPhoneHandleThisContact(cont.PCContact, metaContacts.HSID.Constraints)) {
                                        laterContactsForSecondSearch.Add(cont);
                                        continue;
                                    }
                                }

                                cont.InternalPCContact = null;
                                cont.InternalHSContact = null;
                                cont.HandsetID = null;
                                cont.SynchAction = SynchronisationAction.SYNCH_NULL_ACTION;
                            }
                        }
                    }
                }
            }

            // Removal is deferred so metaContacts is not changed while it is being enumerated.
            foreach (ContactWithMetaData cWMD in laterContactsForSecondSearch) {
                metaContacts.Remove(cWMD);
            }

            TraceCollection(metaContacts, "metaContacts");
        }
    }
}
