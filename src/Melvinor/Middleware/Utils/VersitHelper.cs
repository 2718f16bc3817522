/*
 * Converts between the program's Contact records and vCard objects, and between vCards and ASCII
 * strings or bytes. A stateless factory picks one of four IVCardConverter implementations from a
 * VCardFormat value. MergeContactWithVCard copies the fields every format shares (email, names,
 * special date, LUID) and then lets the chosen converter write the format-specific fields.
 * MakeContactFromVCard and MakeContactsFromVCards build new contacts through that merge. Each
 * converter stores the special date either in the vCard's own special-date property or, when an
 * attribute such as BDAY or ANNV is given, in a custom field typed by that attribute, and the
 * merge reads it back the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using InternalDB;
using InternalDB.Interfaces;
using static Melvinor.Data.Format.Versit;

namespace Melvinor.Middleware.Utils
{
    /// <summary>
    /// Static entry points for vCard serialization and contact conversion, plus the nested factory,
    /// format enum and converter classes they dispatch to.
    /// </summary>
    public class VersitHelper
    {
        /// <summary>
        /// Serializes through vCard.ToString and then encodes as ASCII, so any non-ASCII character
        /// in a name or note becomes '?' in the returned bytes.
        /// </summary>
        public static byte[] GetBytes(vCard vc)
        {
            return (Encoding.ASCII.GetBytes(vc.ToString()));
        }

        /// <summary>
        /// Parses the text with a new vParser read through a StringReader and wraps the parsed
        /// result in a vCard.
        /// </summary>
        public static vCard vCardFromString(string s)
        {
            vParser parser = new vParser();
            return (new vCard(parser.ParseStreamReader(new StringReader(s), null)));
        }

        /// <summary>
        /// Parses from an in-memory stream; returning inside the using block disposes the stream
        /// only after the vCard has been built.
        /// </summary>
        public static vCard vCardFromBytes(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                vParser parser = new vParser();
                return (new vCard(parser.ParseStream(ms, null)));
            }
        }

        /// <summary>
        /// Standard type values for the special-date attribute, passed in by callers as
        /// specialDateAttribute.
        /// </summary>
        public const string SPECIAL_DATE_BDAY = "BDAY";
        public const string SPECIAL_DATE_ANNV = "ANNV";
        protected static string X_SPECIAL_DATE = "X-OBLENIA-SPECIAL-DATE";

        /// <summary>
        /// One shared factory; it keeps no state and returns a new converter on every call, so
        /// concurrent callers do not share converter instances.
        /// </summary>
        private static readonly IVCardConverterFactory _vCardConverterFactory = new VCardConverterFactory();

        /// <summary>
        /// Converts the given contact in a vCard format.
        /// </summary>
        /// <param name="c">The contact to transform.</param>
        /// <param name="format">The vCard format to produce.</param>
        /// <param name="specialDateAttribute">The attribute to use in order to specify the special dates type. Use SPECIAL_DATE_BDAY and SPECIAL_DATE_ANNV for standard vCards.</param>
        /// <returns>The produced vCard.</returns>
        public static vCard MakeVCardFromContact(Contact c, VCardFormat format, string specialDateAttribute)
        {
            // The factory throws ArgumentOutOfRangeException for any format value other than the
            // four it maps.
            var converter = _vCardConverterFactory.CreateConverterFor(format);

            return converter.ConvertTovCard(c, specialDateAttribute);
        }


        /// <summary>
        /// Merges the given contact with the given vCard.
        /// </summary>
        /// <param name="c">The contact to modify. If null, then nothing will be modified.</param>
        /// <param name="vc">The vCard which contains modifications.</param>
        /// <param name="format">The vCard format used to parse.</param>
        /// <param name="specialDateAttribute">The attribute to use in order to specify the special dates type. Use SPECIAL_DATE_BDAY and SPECIAL_DATE_ANNV for standard vCards.</param>
        public static void MergeContactWithVCard(Contact c, vCard vc, VCardFormat format, string specialDateAttribute)
        {
            // A null contact returns before the vCard is touched, so in that case a null vCard is
            // also accepted without error.
            if (c == null)
            {
                return;
            }

            // These shared fields are overwritten unconditionally, so a value missing from the
            // vCard replaces whatever the contact held before.
            c.EMailAddress = vc.EMailAddress;
            c.FirstName = vc.FirstName;
            c.Surname = vc.Surname;

            string toChange = null;
            // With no attribute, the date comes from the vCard's own special-date property; with
            // one, it comes from the custom field whose TYPE equals the attribute.
            if (String.IsNullOrEmpty(specialDateAttribute))
            {
                var tmpSpecialDate = vc.SpecialDate;
                // The "s" sortable pattern stores the date as text of the form
                // yyyy-MM-ddTHH:mm:ss, which matches what the converters write into the custom
                // field.
                toChange = tmpSpecialDate == null ? null : tmpSpecialDate.Value.ToString("s");
            }
            else
            {
                var v = vc.GetExistingFields(VersitHelper.X_SPECIAL_DATE + "/@TYPE=" + specialDateAttribute);
                // When no field matches the attribute, toChange stays null and the contact's
                // special date is cleared below.
                if (v.Count > 0)
                {
                    var tmpSpecialDate = v.ToDateTime();
                    toChange = tmpSpecialDate == null ? null : tmpSpecialDate.Value.ToString("s");
                }
            }
            c.SpecialDate = toChange;

            // The vCard's LUID becomes the contact's ManagerContactID on every merge.
            c.ManagerContactID = vc.LUID;

            // The converter runs last, so its format-specific assignments come after the shared
            // fields above. The ContactMultiFieldsWithEmail converter, for example, assigns
            // EMailAddress again.
            var converter = _vCardConverterFactory.CreateConverterFor(format);
            converter.ModifyContact(c, vc);
        }

        /// <summary>
        /// Comparison used to sort same-type TEL entries. A null argument or equal objects give 0.
        /// An entry with a PREF attribute sorts first, and v1 is checked before v2. Otherwise
        /// entries are ordered by ascending integer PKEY.
        /// </summary>
        private static int PKeyComparer(vObject v1, vObject v2)
        {
            if (v1 == null || v2 == null)
            {
                return 0;
            }

            if (Object.Equals(v1, v2))
            {
                return 0;
            }

            // This check comes before the v2 check, so when both entries carry PREF the first
            // argument is reported as smaller.
            if (v1.A.ContainsKey("PREF"))
            {
                return -1;
            }
            
            if (v2.A.ContainsKey("PREF"))
            {
                return 1;
            }

            int pkey1, pkey2;
            // Keys are compared only when both parse as integers. For example, PKEY "3" against
            // "7" returns -4, so the "3" entry sorts first. A non-numeric key leaves the pair
            // unordered (0).
            if (Int32.TryParse(v1.A["PKEY"], out pkey1) && Int32.TryParse(v2.A["PKEY"], out pkey2))
            {
                return pkey1 - pkey2;
            }

            return 0;
        }

        /// <summary>
        /// Converts a given vCard to a contact.
        /// </summary>
        /// <param name="vc">The vCard to convert.</param>
        /// <param name="format">The vCard format to interpret.</param>
        /// <param name="specialDateAttribute">The attribute to use in order to specify the special dates type. Use SPECIAL_DATE_BDAY and SPECIAL_DATE_ANNV for standard vCards.</param>
        /// <returns>The contact resulting of the conversion.</returns>
        public static Contact MakeContactFromVCard(vCard vc, VCardFormat format, string specialDateAttribute)
        {
            // Starts from an empty Contact and fills it through the merge. ManagerID is left unset
            // here; MakeContactsFromVCards sets it.
            var ret = new Contact();
            MergeContactWithVCard(ret, vc, format, specialDateAttribute);

            return ret;
        }

        /// <summary>
        /// Converts a given vCard collection to a contact collection.
        /// The ContactsManagerID is set in every converted contact.
        /// </summary>
        /// <param name="vcs">The vCard collection to convert.</param>
        /// <param name="cmid">The ContactsManagerID to set in each contact.</param>
        /// <param name="format">The vCard format to interpret.</param>
        /// <param name="specialDateAttribute">The attribute to use in order to specify the special dates type. Use SPECIAL_DATE_BDAY and SPECIAL_DATE_ANNV for standard vCards.</param>
        /// <returns>The ContactCollection resulting of the conversion.</returns>
        public static ContactCollection MakeContactsFromVCards(vCardCollection vcs, ContactsManagerID cmid, VCardFormat format, string specialDateAttribute)
        {
            // Converts in enumeration order and gives one contact per vCard; an empty collection
            // yields an empty ContactCollection.
            ContactCollection ret = new ContactCollection();

            foreach (vCard vc in vcs)
            {
                Contact c = MakeContactFromVCard(vc, format, specialDateAttribute);
                // Set after the merge, so each contact in the batch carries the same cmid.
                c.ManagerID = cmid;
                ret.Add(c);
            }
            return ret;
        }


        public interface IVCardConverterFactory
        {
            IVCardConverter CreateConverterFor(VCardFormat format);
        }

        /// <summary>
        /// Maps each format to a new converter. ContactMultiFieldsWithEmail is handled by
        /// BorneoFieldsvCardConverter.
        /// </summary>
        public class VCardConverterFactory : IVCardConverterFactory
        {
            public IVCardConverter CreateConverterFor(VCardFormat format)
            {
                switch (format)
                {
                    case VCardFormat.Legacy:
                        return new LegacyvCardConverter();
                    case VCardFormat.ContactMultiFields:
                        return new MultiFieldsvCardConverter();
                    case VCardFormat.ExtendedContactFields:
                        return new ExtendedFieldsvCardConverter();
                    case VCardFormat.ContactMultiFieldsWithEmail:
                        return new BorneoFieldsvCardConverter();
                    default:
                        // Reached only for values outside the four declared formats, for example
                        // an integer cast to VCardFormat.
                        throw new ArgumentOutOfRangeException("format");
                }
            }
        }

        /// <summary>
        /// Members take implicit values 0 to 3 in declaration order, so reordering them changes
        /// their numeric values.
        /// </summary>
        public enum VCardFormat
        {
            /// <summary>
            /// Legacy format: only names, one home, work and cell number and the email address.
            /// </summary>
            Legacy,

            /// <summary>
            /// Standard format with some added fields.
            /// </summary>
            ExtendedContactFields,

            /// <summary>
            /// This format enables to handle multiple phone number fields, each with its own PKEY attribute.
            /// </summary>
            ContactMultiFields,

            /// <summary>
            /// Format with up to four phone numbers and the email address.
            /// </summary>
            ContactMultiFieldsWithEmail,
        }

        /// <summary>
        /// ConvertTovCard builds a new vCard from a contact. ModifyContact writes the
        /// format-specific fields of an existing contact from a vCard. Names, email and the special
        /// date are applied separately in MergeContactWithVCard.
        /// </summary>
        public interface IVCardConverter
        {
            vCard ConvertTovCard(Contact contact, string specialDateAttribute);
            void ModifyContact(Contact contact, vCard vCard);
        }

        public class LegacyvCardConverter : IVCardConverter
        {
            /// <summary>
            /// Writes names, three phone numbers and the email address, with each number passed
            /// through ConversionNumbers.ValidateStringToNumber, plus the special date when the
            /// contact has one.
            /// </summary>
            public vCard ConvertTovCard(Contact c, string specialDateAttribute)
            {
                // Store only phone fields and firstname and lastname, and email address.
                vCard vc = new vCard();

                vc.FirstName = c.FirstName;
                vc.Surname = c.Surname;
                vc.PhoneNumberHome = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome);
                vc.PhoneNumberWork = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice);
                vc.PhoneNumberCell = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell);
                vc.EMailAddress = c.EMailAddress;
                DateTime specialDate;
                // TryParse fails for a null, empty or unparseable SpecialDate, and in that case no
                // date is written at all.
                if (DateTime.TryParse(c.SpecialDate, out specialDate))
                {
                    if (String.IsNullOrEmpty(specialDateAttribute))
                    {
                        vc.SpecialDate = specialDate;
                    }
                    else
                    {
                        // Stored in "s" format under the TYPE-qualified custom property, which is
                        // the form MergeContactWithVCard looks up when the same attribute is
                        // passed.
                        vc[VersitHelper.X_SPECIAL_DATE + ";TYPE=" + specialDateAttribute].V = specialDate.ToString("s");
                    }
                }
                return (vc);
            }

            /// <summary>
            /// Reads back only the three numbers this format carries, and nulls the other phone,
            /// address, picture, note, web, job and company fields so they are not left with stale
            /// values after a merge.
            /// </summary>
            public void ModifyContact(Contact c, vCard vc)
            {
                c.PhoneNumberCell = vc.PhoneNumberCell;
                c.PhoneNumberHome = vc.PhoneNumberHome;
                c.PhoneNumberOffice = vc.PhoneNumberWork;

                // Setting all others to null
                c.PhoneNumberCell2 = null;
                c.PhoneNumberHome2 = null;
                c.PhoneNumberOffice2 = null;
                c.PhoneNumberFAX = null;
                c.PhoneNumberURI = null;
                c.City = null;
                c.Country = null;
                c.PostalCode = null;
                c.Street = null;
                c.Picture = null;
                c.Note = null;
                c.WebAddress = null;
                c.JobTitle = null;
                c.Company = null;

            }
        }

        public class MultiFieldsvCardConverter : IVCardConverter
        {
            /// <summary>
            /// Identifies which of the six numbered phone slots is written as preferred. Home is
            /// also the final fallback in GetPreferredNumber.
            /// </summary>
            public enum PreferredNumber
            {
                Home = 0,
                Home2,
                Office,
                Office2,
                Cell,
                Cell2
            }

            /// <summary>
            /// Writes names, the special date and six phone numbers, each tagged with its slot's
            /// PKEY. The last SetNumber argument carries the PKEY only for the slot
            /// GetPreferredNumber chose and is null for the other slots. The email address is not
            /// written.
            /// </summary>
            public vCard ConvertTovCard(Contact c, string specialDateAttribute)
            {
                // Store only phone fields and firstname and lastname.
                vCard vc = new vCard();

                vc.FirstName = c.FirstName;
                vc.Surname = c.Surname;
                var preferredNumber = GetPreferredNumber(c);
                vc.SetNumber("HOME", c.PhoneNumberHomePKey, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome), preferredNumber == PreferredNumber.Home ? c.PhoneNumberHomePKey : null);
                vc.SetNumber("HOME", c.PhoneNumberHome2PKey, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome2), preferredNumber == PreferredNumber.Home2 ? c.PhoneNumberHome2PKey : null);
                vc.SetNumber("WORK", c.PhoneNumberOfficePKey, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice), preferredNumber == PreferredNumber.Office ? c.PhoneNumberOfficePKey : null);
                vc.SetNumber("WORK", c.PhoneNumberOffice2PKey, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice2), preferredNumber == PreferredNumber.Office2 ? c.PhoneNumberOffice2PKey : null);
                vc.SetNumber("CELL", c.PhoneNumberCellPKey, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell), preferredNumber == PreferredNumber.Cell ? c.PhoneNumberCellPKey : null);
                vc.SetNumber("CELL", c.PhoneNumberCell2PKey, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell2), preferredNumber == PreferredNumber.Cell2 ? c.PhoneNumberCell2PKey : null);
                DateTime specialDate;
                if (DateTime.TryParse(c.SpecialDate, out specialDate))
                {
                    if (String.IsNullOrEmpty(specialDateAttribute))
                    {
                        vc.SpecialDate = specialDate;
                    }
                    else
                    {
                        vc[VersitHelper.X_SPECIAL_DATE + ";TYPE=" + specialDateAttribute].V = specialDate.ToString("s");
                    }
                }
                return (vc);
            }

            /// <summary>
            /// First pass: the first slot, in the order Home, Home2, Office, Office2, Cell, Cell2,
            /// whose PKEY equals PreferredNumberPKey and whose number is non-empty. Second pass:
            /// the first non-empty number in the same order. Otherwise Home. Example: if the
            /// preferred key matches Office2 but Office2 is empty, and Home and Home2 are empty
            /// while Office is set, the result is Office.
            /// </summary>
            private static PreferredNumber GetPreferredNumber(Contact c)
            {
                if (c.PreferredNumberPKey == c.PhoneNumberHomePKey && !string.IsNullOrEmpty(c.PhoneNumberHome))
                {
                    return PreferredNumber.Home;
                }
                if (c.PreferredNumberPKey == c.PhoneNumberHome2PKey && !string.IsNullOrEmpty(c.PhoneNumberHome2))
                {
                    return PreferredNumber.Home2;
                }
                if (c.PreferredNumberPKey == c.PhoneNumberOfficePKey && !string.IsNullOrEmpty(c.PhoneNumberOffice))
                {
                    return PreferredNumber.Office;
                }
                if (c.PreferredNumberPKey == c.PhoneNumberOffice2PKey && !string.IsNullOrEmpty(c.PhoneNumberOffice2))
                {
                    return PreferredNumber.Office2;
                }
                if (c.PreferredNumberPKey == c.PhoneNumberCellPKey && !string.IsNullOrEmpty(c.PhoneNumberCell))
                {
                    return PreferredNumber.Cell;
                }
                if (c.PreferredNumberPKey == c.PhoneNumberCell2PKey && !string.IsNullOrEmpty(c.PhoneNumberCell2))
                {
                    return PreferredNumber.Cell2;
                }

                // Reached when the preferred key matches no non-empty slot, including when two
                // slots share the key but both are empty.
                if (!string.IsNullOrEmpty(c.PhoneNumberHome))
                {
                    return PreferredNumber.Home;
                }
                if (!string.IsNullOrEmpty(c.PhoneNumberHome2))
                {
                    return PreferredNumber.Home2;
                }
                if (!string.IsNullOrEmpty(c.PhoneNumberOffice))
                {
                    return PreferredNumber.Office;
                }
                if (!string.IsNullOrEmpty(c.PhoneNumberOffice2))
                {
                    return PreferredNumber.Office2;
                }
                if (!string.IsNullOrEmpty(c.PhoneNumberCell))
                {
                    return PreferredNumber.Cell;
                }
                if (!string.IsNullOrEmpty(c.PhoneNumberCell2))
                {
                    return PreferredNumber.Cell2;
                }
                return PreferredNumber.Home;
            }

            /// <summary>
            /// True when any slot whose PKEY equals PreferredNumberPKey has an empty number,
            /// meaning the preference points at a missing number.
            /// </summary>
            private static bool IsIncorrectPref(Contact c)
            {
                bool incorrectPref = (c.PhoneNumberHomePKey == c.PreferredNumberPKey) && (string.IsNullOrEmpty(c.PhoneNumberHome));
                if ((c.PhoneNumberHome2PKey == c.PreferredNumberPKey) && (string.IsNullOrEmpty(c.PhoneNumberHome2)))
                {
                    incorrectPref = true;
                }

                if ((c.PhoneNumberOfficePKey == c.PreferredNumberPKey) && (string.IsNullOrEmpty(c.PhoneNumberOffice)))
                {
                    incorrectPref = true;
                }
                if ((c.PhoneNumberOffice2PKey == c.PreferredNumberPKey) && (string.IsNullOrEmpty(c.PhoneNumberOffice2)))
                {
                    incorrectPref = true;
                }
                if ((c.PhoneNumberCellPKey == c.PreferredNumberPKey) && (string.IsNullOrEmpty(c.PhoneNumberCell)))
                {
                    incorrectPref = true;
                }
                if ((c.PhoneNumberCell2PKey == c.PreferredNumberPKey) && (string.IsNullOrEmpty(c.PhoneNumberCell2)))
                {
                    incorrectPref = true;
                }
                return incorrectPref;
            }

            /// <summary>
            /// For each of HOME, WORK and CELL, the TEL entries of that type are sorted with
            /// PKeyComparer. The first two entries fill slots 1 and 2 together with their PKEYs,
            /// the third and fourth fill slots 3 and 4 without keys, and any further entries are
            /// ignored. Every slot is reset to empty first, so an absent entry clears the old
            /// value.
            /// </summary>
            public void ModifyContact(Contact c, vCard vc)
            {
                vObjectCollection v = vc["TEL/@HOME"];
                v.Sort(PKeyComparer);
                c.PhoneNumberHome = string.Empty;
                c.PhoneNumberHomePKey = string.Empty;
                // Reset once, before all three groups. A PREF in a later group overwrites an
                // earlier one, so a preferred cell number beats a preferred work number, which
                // beats a preferred home number.
                c.PreferredNumberPKey = string.Empty;
                if (v.Count > 0)
                {
                    c.PhoneNumberHome = v[0].V;
                    c.PhoneNumberHomePKey = v[0].A["PKEY"];
                    // Only the first entry after sorting can set the preference. Because PREF
                    // entries sort to the front, a PREF entry of this type ends up there. An empty
                    // number never becomes preferred.
                    if (v[0].A.ContainsKey("PREF") && !string.IsNullOrEmpty(v[0].V))
                    {
                        c.PreferredNumberPKey = c.PhoneNumberHomePKey;                        
                    }
                }
                c.PhoneNumberHome2 = string.Empty;
                c.PhoneNumberHome2PKey = string.Empty;
                if (v.Count > 1)
                {
                    c.PhoneNumberHome2 = v[1].V;
                    c.PhoneNumberHome2PKey = v[1].A["PKEY"];
                }
                c.PhoneNumberHome3 = string.Empty;
                if (v.Count > 2)
                {
                    c.PhoneNumberHome3 = v[2].V;
                }
                c.PhoneNumberHome4 = string.Empty;
                if (v.Count > 3)
                {
                    c.PhoneNumberHome4 = v[3].V;
                }
                v = vc["TEL/@WORK"];
                v.Sort(PKeyComparer);
                c.PhoneNumberOffice = string.Empty;
                c.PhoneNumberOfficePKey = string.Empty;
                if (v.Count > 0)
                {
                    c.PhoneNumberOffice = v[0].V;
                    c.PhoneNumberOfficePKey = v[0].A["PKEY"];
                    if (v[0].A.ContainsKey("PREF") && !string.IsNullOrEmpty(v[0].V))
                    {
                        c.PreferredNumberPKey = c.PhoneNumberOfficePKey;
                    }
                }
                c.PhoneNumberOffice2 = string.Empty;
                c.PhoneNumberOffice2PKey = string.Empty;
                if (v.Count > 1)
                {
                    c.PhoneNumberOffice2 = v[1].V;
                    c.PhoneNumberOffice2PKey = v[1].A["PKEY"];
                }
                c.PhoneNumberOffice3 = string.Empty;
                if (v.Count > 2)
                {
                    c.PhoneNumberOffice3 = v[2].V;
                }
                c.PhoneNumberOffice4 = string.Empty;
                if (v.Count > 3)
                {
                    c.PhoneNumberOffice4 = v[3].V;
                }
                v = vc["TEL/@CELL"];
                v.Sort(PKeyComparer);
                c.PhoneNumberCell = string.Empty;
                c.PhoneNumberCellPKey = string.Empty;
                if (v.Count > 0)
                {
                    c.PhoneNumberCell = v[0].V;
                    c.PhoneNumberCellPKey = v[0].A["PKEY"];
                    if (v[0].A.ContainsKey("PREF") && !string.IsNullOrEmpty(v[0].V))
                    {
                        c.PreferredNumberPKey = c.PhoneNumberCellPKey;
                    }
                }
                c.PhoneNumberCell2 = string.Empty;
                c.PhoneNumberCell2PKey = string.Empty;
                if (v.Count > 1)
                {
                    c.PhoneNumberCell2 = v[1].V;
                    c.PhoneNumberCell2PKey = v[1].A["PKEY"];
                }
                c.PhoneNumberCell3 = string.Empty;
                if (v.Count > 2)
                {
                    c.PhoneNumberCell3 = v[2].V;
                }
                c.PhoneNumberCell4 = string.Empty;
                if (v.Count > 3)
                {
                    c.PhoneNumberCell4 = v[3].V;
                }
                
                // Missing preferred number, let's choose one.
                if (c.PreferredNumberPKey == string.Empty)
                {
                    if (c.PhoneNumberHome != string.Empty)
                    {
                        c.PreferredNumberPKey = c.PhoneNumberHomePKey;
                    }
                    if (c.PhoneNumberOffice != string.Empty)
                    {
                        c.PreferredNumberPKey = c.PhoneNumberOfficePKey;
                    }
                    if (c.PhoneNumberCell != string.Empty)
                    {
                        c.PreferredNumberPKey = c.PhoneNumberCellPKey;
                    }
                }

                // Setting all others to null
                c.PhoneNumberFAX = null;
                c.PhoneNumberURI = null;
                c.City = null;
                c.Country = null;
                c.PostalCode = null;
                c.Street = null;
                c.Picture = null;
                c.Note = null;
                c.WebAddress = null;
                c.JobTitle = null;
                c.Company = null;
            }
        }

        public class ExtendedFieldsvCardConverter : IVCardConverter
        {
            /// <summary>
            /// Writes names, email, the special date, two home, two work and two cell numbers, fax,
            /// URI, address parts, picture, note, web page, job title and company. Every phone
            /// number except the URI goes through ValidateStringToNumber.
            /// </summary>
            public vCard ConvertTovCard(Contact c, string specialDateAttribute)
            {
                // Store standard vCard fields with some additions...
                vCard vc = new vCard();

                vc.FirstName = c.FirstName;
                vc.Surname = c.Surname;
                vc.EMailAddress = c.EMailAddress;
                DateTime specialDate;
                if (DateTime.TryParse(c.SpecialDate, out specialDate))
                {
                    if (String.IsNullOrEmpty(specialDateAttribute))
                    {
                        vc.SpecialDate = specialDate;
                    }
                    else
                    {
                        vc[VersitHelper.X_SPECIAL_DATE + ";TYPE=" + specialDateAttribute].V = specialDate.ToString("s");
                    }
                }
                vc.PhoneNumberCell1 = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell);
                vc.PhoneNumberHome1 = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome);
                vc.PhoneNumberWork1 = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice);
                vc.PhoneNumberCell2 = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell2);
                vc.PhoneNumberHome2 = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome2);
                vc.PhoneNumberWork2 = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice2);
                vc.PhoneNumberFax = ConversionNumbers.ValidateStringToNumber(c.PhoneNumberFAX);
                vc.PhoneNumberUrl1 = c.PhoneNumberURI;
                vc.AddressCity = c.City;
                vc.AddressCountry = c.Country;
                vc.AddressPostalCode = c.PostalCode;
                vc.AddressStreet = c.Street;
                vc.Picture = c.Picture;
                vc.Note = c.Note;
                vc.WebPage = c.WebAddress;
                vc.JobTitle = c.JobTitle;
                vc.Company = c.Company;

                return (vc);
            }

            /// <summary>
            /// Reads back the same fields the conversion writes. Phone slots 3 and 4 are not
            /// touched by this format.
            /// </summary>
            public void ModifyContact(Contact c, vCard vc)
            {
                c.PhoneNumberCell = vc.PhoneNumberCell1;
                c.PhoneNumberHome = vc.PhoneNumberHome1;
                c.PhoneNumberOffice = vc.PhoneNumberWork1;
                c.PhoneNumberCell2 = vc.PhoneNumberCell2;
                c.PhoneNumberHome2 = vc.PhoneNumberHome2;
                c.PhoneNumberOffice2 = vc.PhoneNumberWork2;
                c.PhoneNumberFAX = vc.PhoneNumberFax;
                c.PhoneNumberURI = vc.PhoneNumberUrl1;
                // The URI falls back to the vCard's PhoneNumberUrl property when PhoneNumberUrl1
                // is null or empty.
                if (string.IsNullOrEmpty(c.PhoneNumberURI))
                {
                    c.PhoneNumberURI = vc.PhoneNumberUrl;
                }
                c.City = vc.AddressCity;
                c.Country = vc.AddressCountry;
                c.PostalCode = vc.AddressPostalCode;
                c.Street = vc.AddressStreet;
                c.Picture = vc.Picture;
                c.Note = vc.Note;
                c.WebAddress = vc.WebPage;
                c.JobTitle = vc.JobTitle;
                c.Company = vc.Company;
            }
        }

        public class BorneoFieldsvCardConverter : IVCardConverter
        {
            /// <summary>
            /// Every vCard produced by this converter holds exactly this many TEL entries, padded
            /// if necessary.
            /// </summary>
            private const int MaxNumbers = 4;

            enum PhoneNumberType
            {
                Home,
                Work,
                Cell
            }

            /// <summary>
            /// Gathers each type's non-empty numbers in slot order, interleaves at most four of
            /// them into TEL entries by the rounds below, and pads the rest with empty HOME
            /// entries. Writes names, email and the special date like the other converters.
            /// </summary>
            public vCard ConvertTovCard(Contact c, string specialDateAttribute)
            {
                // Store standard vCard fields with some additions...
                vCard vc = new vCard();

                vc.FirstName = c.FirstName;
                vc.Surname = c.Surname;
                vc.EMailAddress = c.EMailAddress;
                DateTime specialDate;
                if (DateTime.TryParse(c.SpecialDate, out specialDate))
                {
                    if (String.IsNullOrEmpty(specialDateAttribute))
                    {
                        vc.SpecialDate = specialDate;
                    }
                    else
                    {
                        vc[VersitHelper.X_SPECIAL_DATE + ";TYPE=" + specialDateAttribute].V = specialDate.ToString("s");
                    }
                }

                List<string> homeNumbers = new List<string>();
                AddIfNotNullOrEmpty(homeNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome));
                AddIfNotNullOrEmpty(homeNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome2));
                AddIfNotNullOrEmpty(homeNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome3));
                AddIfNotNullOrEmpty(homeNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberHome4));

                List<string> workNumbers = new List<string>();
                AddIfNotNullOrEmpty(workNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice));
                AddIfNotNullOrEmpty(workNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice2));
                AddIfNotNullOrEmpty(workNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice3));
                AddIfNotNullOrEmpty(workNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberOffice4));

                List<string> cellNumbers = new List<string>();
                AddIfNotNullOrEmpty(cellNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell));
                AddIfNotNullOrEmpty(cellNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell2));
                AddIfNotNullOrEmpty(cellNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell3));
                AddIfNotNullOrEmpty(cellNumbers, ConversionNumbers.ValidateStringToNumber(c.PhoneNumberCell4));

                // num counts the entries written so far. In the first round, home numbers may fill
                // positions below 2, work numbers positions below 3, and cell numbers positions
                // below 4. In later rounds each type may fill up to MaxNumbers. Example: three
                // home, three work and no cell numbers give HOME, HOME, WORK in round one and one
                // more HOME in round two.
                int num = 0;
                bool first = true;
                while (num < MaxNumbers && ((homeNumbers.Count > 0 || workNumbers.Count > 0 || cellNumbers.Count > 0)))
                {
                    // i stays 0 and the head element is removed on each pass, so each loop
                    // consumes its list from the front in slot order, and num advances once per
                    // number written.
                    for (int i = 0; (i < homeNumbers.Count) && (num < 2 || (!first && num < MaxNumbers)); num++)
                    {
                        AddNumber(vc, PhoneNumberType.Home, homeNumbers[i]);
                        homeNumbers.RemoveAt(i);
                    }

                    for (int i = 0; (i < workNumbers.Count) && (num < 3 || (!first && num < MaxNumbers)); num++)
                    {
                        AddNumber(vc, PhoneNumberType.Work, workNumbers[i]);
                        workNumbers.RemoveAt(i);
                    }

                    for (int i = 0; (i < cellNumbers.Count) && (num < MaxNumbers); num++)
                    {
                        AddNumber(vc, PhoneNumberType.Cell, cellNumbers[i]);
                        cellNumbers.RemoveAt(i);
                    }

                    // After the first round the per-type position limits are lifted. Each later
                    // round with a non-empty list and num below MaxNumbers writes at least one
                    // number, so the while loop ends.
                    first = false;
                }


                // Pads up to MaxNumbers with empty HOME entries. For example, a contact with one
                // cell number yields one CELL entry followed by three empty HOME entries.
                for (int i = 0; i < (MaxNumbers - num); i++)
                {
                    AddNumber(vc, PhoneNumberType.Home, string.Empty);
                }


                return (vc);
            }

            private void AddIfNotNullOrEmpty(List<string> collection, string item)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    collection.Add(item);
                }
            }

            /// <summary>
            /// Returns the value of the index-th TEL entry of the given type, in vCard order, or
            /// null when the vCard has fewer entries of that type.
            /// </summary>
            private string GetNumber(vCard vc, PhoneNumberType type, int index)
            {
                string search = "TEL/@" + GetPhoneNumberTypeName(type);
                if (vc[search].Count > index)
                {
                    return vc[search][index].V;
                }
                return null;
            }

            private void AddNumber(vCard vc, PhoneNumberType type, string number)
            {
                // Appends a TEL entry built from a four-element array: the property name, the
                // number, the type name and an empty string.
                vc.E.Add(new vObject(new[] { "TEL", number, GetPhoneNumberTypeName(type), string.Empty }));
            }

            /// <summary>
            /// Maps each number type to its vCard TEL type name. The default branch is reached only
            /// by a value cast outside the three members.
            /// </summary>
            private string GetPhoneNumberTypeName(PhoneNumberType type)
            {
                switch (type)
                {
                    case PhoneNumberType.Home:
                        return "HOME";
                    case PhoneNumberType.Work:
                        return "WORK";
                    case PhoneNumberType.Cell:
                        return "CELL";
                    default:
                        throw new ArgumentOutOfRangeException("type");
                }
            }

            /// <summary>
            /// Reads up to four numbers per type purely by position, without PKEYs or preference,
            /// so any slot missing from the vCard becomes null. The email address is set again
            /// after the merge has already set it.
            /// </summary>
            public void ModifyContact(Contact c, vCard vc)
            {
                c.PhoneNumberCell = GetNumber(vc, PhoneNumberType.Cell, 0);
                c.PhoneNumberHome = GetNumber(vc, PhoneNumberType.Home, 0);
                c.PhoneNumberOffice = GetNumber(vc, PhoneNumberType.Work, 0);
                c.PhoneNumberCell2 = GetNumber(vc, PhoneNumberType.Cell, 1);
                c.PhoneNumberHome2 = GetNumber(vc, PhoneNumberType.Home, 1);
                c.PhoneNumberOffice2 = GetNumber(vc, PhoneNumberType.Work, 1);
                c.PhoneNumberCell3 = GetNumber(vc, PhoneNumberType.Cell, 2);
                c.PhoneNumberHome3 = GetNumber(vc, PhoneNumberType.Home, 2);
                c.PhoneNumberOffice3 = GetNumber(vc, PhoneNumberType.Work, 2);
                c.PhoneNumberCell4 = GetNumber(vc, PhoneNumberType.Cell, 3);
                c.PhoneNumberHome4 = GetNumber(vc, PhoneNumberType.Home, 3);
                c.PhoneNumberOffice4 = GetNumber(vc, PhoneNumberType.Work, 3);
                c.EMailAddress = vc.EMailAddress;
            }
        }
    }
}
