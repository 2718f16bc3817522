using System.Text;
using InternalDB.Interfaces;

namespace InternalDB
{
    /// <summary>
    /// Phone number rules: cleaning a typed number down to what can be dialed, and bringing numbers to one dialable
    /// form with the user's area codes so that the same number written in different ways compares equal.
    /// </summary>
    public static class ConversionNumbers
    {
        #region area codes

        /// <summary>
        /// What is wrong in an area code configuration.
        /// </summary>
        public enum WRONG_AC
        {
            NONE = 0,
            InternationalAreaCode,
            CountryCode,
            LocalAccessCode,
            AreaCode,
            WindowsDialingRulesError,
            NotWrongAsWrong,

            OK = NONE,
        }

        /// <summary>
        /// The user's dialing rules: own international access code (e.g. 00), country code (49), local access code
        /// (0) and area code (89), and whether own country / area codes are dropped from numbers.
        /// </summary>
        public class AreaCodesConf
        {
            public string InternationalAccessCode { get; set; }
            public string CountryCode { get; set; }
            public string LocalAccessCode { get; set; }
            public string AreaCode { get; set; }
            public bool RemoveCountryCode { get; set; }
            public bool RemoveAreaCode { get; set; }
            public bool UseWindowsDialingRules { get; set; }

            public WRONG_AC Validate()
            {
                if (UseWindowsDialingRules) {
                    return TAPIManager.IsValid ? WRONG_AC.NONE : WRONG_AC.WindowsDialingRulesError;
                }
                string iac = InternationalAccessCode ?? string.Empty;
                string cc = CountryCode ?? string.Empty;
                string lac = LocalAccessCode ?? string.Empty;
                string ac = AreaCode ?? string.Empty;

                if (iac.Length == 0 || !IsDigits(iac)) {
                    return WRONG_AC.InternationalAreaCode;
                }
                if (!IsDigits(cc) || cc.StartsWith("0") || (cc.Length == 0 && RemoveCountryCode)) {
                    return WRONG_AC.CountryCode;
                }
                if (!IsDigits(lac) || lac == iac) {
                    return WRONG_AC.LocalAccessCode;
                }
                if (!IsDigits(ac) || (lac.Length > 0 && ac.StartsWith(lac)) || (ac.Length == 0 && RemoveAreaCode)) {
                    return WRONG_AC.AreaCode;
                }
                return WRONG_AC.NONE;
            }

            private static bool IsDigits(string s)
            {
                foreach (char c in s) {
                    if (c < '0' || c > '9') {
                        return false;
                    }
                }
                return true;
            }
        }

        #endregion

        #region numbers

        private const string DIAL_CHARACTERS = "0123456789*#";

        public static string ValidateStringToNumber(string number)
        {
            return ValidateStringToNumber(number, 0);
        }

        /// <summary>
        /// Keeps what a handset can dial (digits, * and #, a leading +), cut to <paramref name="maxLen"/> if that
        /// is not 0.
        /// </summary>
        public static string ValidateStringToNumber(string number, byte maxLen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in number ?? string.Empty) {
                if (DIAL_CHARACTERS.IndexOf(c) >= 0 || (c == '+' && sb.Length == 0)) {
                    sb.Append(c);
                }
            }
            if (maxLen > 0 && sb.Length > maxLen) {
                sb.Length = maxLen;
            }
            return sb.ToString();
        }

        /// <summary>
        /// The number in the form the settings ask for: own-country numbers without the country code (local
        /// access code and area code in front) when it is to be removed, else with the international access code
        /// and country code; own-area numbers without the area code when that is to be removed; foreign numbers
        /// with the international access code.
        /// </summary>
        public static string NumberToDialableFormat(string number, AreaCodesConf acc)
        {
            string n = ValidateStringToNumber(number);
            if (n.Length == 0 || n[0] == '*' || n[0] == '#') {
                return n;
            }
            string iac = ValidateStringToNumber(acc.InternationalAccessCode);
            string cc = ValidateStringToNumber(acc.CountryCode);
            string lac = ValidateStringToNumber(acc.LocalAccessCode);
            string ac = ValidateStringToNumber(acc.AreaCode);

            string international = null;
            if (n[0] == '+') {
                international = n.Substring(1);
            } else if (iac.Length > 0 && n.StartsWith(iac)) {
                international = n.Substring(iac.Length);
            }

            string national;
            if (international != null) {
                if (cc.Length == 0 || !international.StartsWith(cc)) {
                    return iac + international;
                }
                national = international.Substring(cc.Length);
            } else if (lac.Length > 0 && n.StartsWith(lac)) {
                national = n.Substring(lac.Length);
            } else if (lac.Length > 0) {
                if (ac.Length == 0) {
                    return n;
                }
                national = ac + n;
            } else {
                national = n;
            }

            if (!acc.RemoveCountryCode && cc.Length > 0) {
                return iac + cc + national;
            }
            if (acc.RemoveAreaCode && ac.Length > 0 && national.StartsWith(ac)) {
                return national.Substring(ac.Length);
            }
            return lac + national;
        }

        /// <summary>
        /// True when the handset can keep the contact: it has a number in a field the handset's phone book holds.
        /// Without constraints (a PC manager) every contact can be kept.
        /// </summary>
        public static bool CanPhoneHandleThisContact(Contact contact, ContactFieldsConstraintsBase constraints)
        {
            if (constraints == null) {
                return true;
            }
            foreach (Contact.Fields field in new Contact.Fields[] {
                    Contact.Fields.PhoneNumberHome, Contact.Fields.PhoneNumberOffice, Contact.Fields.PhoneNumberCell,
                    Contact.Fields.PhoneNumberHome2, Contact.Fields.PhoneNumberOffice2, Contact.Fields.PhoneNumberCell2,
                    Contact.Fields.PhoneNumberHome3, Contact.Fields.PhoneNumberOffice3, Contact.Fields.PhoneNumberCell3,
                    Contact.Fields.PhoneNumberHome4, Contact.Fields.PhoneNumberOffice4, Contact.Fields.PhoneNumberCell4,
                    Contact.Fields.PhoneNumberFAX }) {
                if (constraints[field] > 0 && ValidateStringToNumber((string)contact[field]).Length > 0) {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
