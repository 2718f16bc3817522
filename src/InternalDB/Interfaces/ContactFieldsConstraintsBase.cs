/*
 * Describes what a handset's phone book holds. The code page and three format flags are fixed in
 * the constructor, and the indexer turns them into the longest value kept per contact field: 16
 * for names, 32 for numbers, 60 for texts, and 0 where the format has no such field.
 * ContactsManagerID.Brussel builds one per handset, and
 * ConversionNumbers.CanPhoneHandleThisContact treats a length of 0 as a field the handset cannot
 * keep.
 */
using System;

namespace InternalDB.Interfaces
{
    /// <summary>
    /// What a handset's phone book can hold: the character set, the phone book format and, per contact field,
    /// the longest value it keeps (0 for a field the format does not carry).
    /// </summary>
    [Serializable]
    public class ContactFieldsConstraintsBase
    {
        #region constants

        /// <summary>
        /// These are byte-sized because the indexer returns a byte, so any new limit must stay at
        /// or below 255.
        /// </summary>
        private const byte NAME_LENGTH = 16;
        private const byte NUMBER_LENGTH = 32;
        private const byte TEXT_LENGTH = 60;

        #endregion

        #region fields

        /// <summary>
        /// These are readonly and set only by the constructor, so the indexer gives the same answer
        /// for a field for the whole life of the object.
        /// </summary>
        private readonly HSCodePage _hsEncoding;
        private readonly bool _contactMultiFields;
        private readonly bool _extendedContactFields;
        private readonly bool _contactMultiFieldsWithEmail;

        #endregion

        public ContactFieldsConstraintsBase(HSCodePage hsEncoding, bool contactMultiFields, bool extendedContactFields, bool contactMultiFieldsWithEmail)
        {
            _hsEncoding = hsEncoding;
            _contactMultiFields = contactMultiFields;
            _extendedContactFields = extendedContactFields;
            _contactMultiFieldsWithEmail = contactMultiFieldsWithEmail;
        }

        #region properties

        public HSCodePage HSEncoding
        {
            get { return _hsEncoding; }
        }

        public bool ContactMultiFields
        {
            get { return _contactMultiFields; }
        }

        public bool ContactMultiFieldsWithEmail
        {
            get { return _contactMultiFieldsWithEmail; }
        }

        /// <summary>
        /// The longest value the handset keeps in the field; 0 when its phone book format has no such field.
        /// </summary>
        public byte this[Contact.Fields field]
        {
            get
            {
                switch (field)
                {
                    case Contact.Fields.FirstName:
                    case Contact.Fields.Surname:
                        return NAME_LENGTH;
                    case Contact.Fields.SpecialDate:
                        return TEXT_LENGTH;
                    case Contact.Fields.EMailAddress:
                        // The multi-field format drops the single e-mail field; the with-e-mail
                        // flag plays no part in this case.
                        return _contactMultiFields ? (byte)0 : TEXT_LENGTH;
                    case Contact.Fields.PhoneNumberHome:
                    case Contact.Fields.PhoneNumberOffice:
                    case Contact.Fields.PhoneNumberCell:
                        return NUMBER_LENGTH;
                    case Contact.Fields.PhoneNumberHome2:
                    case Contact.Fields.PhoneNumberOffice2:
                    case Contact.Fields.PhoneNumberCell2:
                        // The second number of each kind exists in any of the three formats. For
                        // example, extended fields alone give Home2 32, Home3 0 and FAX 32.
                        return (_contactMultiFields || _extendedContactFields || _contactMultiFieldsWithEmail) ? NUMBER_LENGTH : (byte)0;
                    case Contact.Fields.PhoneNumberHome3:
                    case Contact.Fields.PhoneNumberHome4:
                    case Contact.Fields.PhoneNumberOffice3:
                    case Contact.Fields.PhoneNumberOffice4:
                    case Contact.Fields.PhoneNumberCell3:
                    case Contact.Fields.PhoneNumberCell4:
                        // Third and fourth numbers need the with-e-mail format.
                        return _contactMultiFieldsWithEmail ? NUMBER_LENGTH : (byte)0;
                    case Contact.Fields.PhoneNumberFAX:
                        return _extendedContactFields ? NUMBER_LENGTH : (byte)0;
                    case Contact.Fields.PhoneNumberURI:
                    case Contact.Fields.WebAddress:
                    case Contact.Fields.JobTitle:
                    case Contact.Fields.Company:
                    case Contact.Fields.Street:
                    case Contact.Fields.City:
                    case Contact.Fields.PostalCode:
                    case Contact.Fields.Country:
                    case Contact.Fields.Note:
                        return _extendedContactFields ? TEXT_LENGTH : (byte)0;
                    // Any field not listed above reads as 0, which callers take to mean the
                    // handset does not hold it.
                    default:
                        return 0;
                }
            }
        }

        #endregion
    }
}
