/*
 * Provides a fixed table of per-country dialing settings and three ways to pick one entry: by
 * country, by area code or by culture. The table is built on the first call to GetAreaCodeConfigs
 * and kept in a static list that every lookup scans in insertion order. Lookups return a copy made
 * with the copy constructor, so callers can change the result without touching the table, and fall
 * back to AreaCodeConfig.Empty when nothing matches. The culture lookup maps a language name to a
 * country and then reuses the country lookup.
 */
using System.Collections.Generic;
using System.Globalization;

namespace InternalDB.AC {
    public class AreaCodeConfigFactory {
        /// <summary>
        /// Null until the first GetAreaCodeConfigs call fills it; afterwards the same list instance
        /// is handed to every caller.
        /// </summary>
        private static List<AreaCodeConfig> _areaCodesConfigs = null;

        /// <summary>
        /// The live list is returned, not a copy, so adding, removing or editing entries changes
        /// what every later lookup finds.
        /// </summary>
        public static List<AreaCodeConfig> GetAreaCodeConfigs() {
            if(_areaCodesConfigs == null) {
                _areaCodesConfigs = new List<AreaCodeConfig>();

                // Other is the culture fallback and the only entry with removeCountryCode false.
                // Every entry's area code is string.Empty rather than null, which the copy
                // constructor needs. Brazil, Croatia, Russia, Slovakia, Slovenia, Sweden and
                // Turkey also pass removeAreaCode true.
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Other, "00", string.Empty, string.Empty, string.Empty, false, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Argentina, "00", "54", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Austria, "00", "43", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Belgium, "00", "32", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Brazil, "00", "55", "0", string.Empty, true, true));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Croatia, "00", "385", "0", string.Empty, true, true));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.CzechRepublic, "00", "420", string.Empty, string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Denmark, "00", "45", string.Empty, string.Empty, true, false)); // sollte "0" sein
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Finland, "00", "358", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.France, "00", "33", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Germany, "00", "49", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.GreatBritain, "00", "44", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Greece, "00", "30", string.Empty, string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Italy, "00", "39", string.Empty, string.Empty, true, false)); // sollte "0" sein, aber durch implode und explode der Area Codes Liste wird nach jedem Eintrag ein zusätzliches "0" angehängt.
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Netherlands, "00", "31", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Norway, "00", "47", string.Empty, string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Poland, "00", "48", string.Empty, string.Empty, true, false)); // sollte "0" sein
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Portugal, "00", "351", string.Empty, string.Empty, true, false)); // sollte "0" sein
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Russia, "00", "7", "0", string.Empty, true, true));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Slovakia, "00", "421", "0", string.Empty, true, true));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Slovenia, "00", "386", "0", string.Empty, true, true));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Spain, "00", "34", string.Empty, string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Sweden, "00", "46", "0", string.Empty, true, true));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Switzerland, "00", "41", "0", string.Empty, true, false));
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.Turkey, "00", "90", "0", string.Empty, true, true));
                // USA is the one entry whose international access code is not "00".
                _areaCodesConfigs.Add(new AreaCodeConfig(Country.USA, "011", "1", "1", string.Empty, true, false));
            }
            return _areaCodesConfigs;
        }


        public static AreaCodeConfig CreateAreaCodeConfigFromCountry(Country country) {
            // The first entry with a matching country wins; a country not in the table, such as
            // NonValue, falls through to Empty. Copying keeps the caller's setters from altering
            // the shared entry.
            foreach(AreaCodeConfig config in GetAreaCodeConfigs()) {
                if(config.CountryName == country){
                    return new AreaCodeConfig(config);
                }
            }
            return AreaCodeConfig.Empty;
        }


        public static AreaCodeConfig CreateAreaCodeConfigFromAreaCode(string areaCode) {
            // Null or empty input returns Empty without scanning. As built, every table area code
            // is empty, so a match needs a caller to have set AreaCode on an entry of the live
            // list; == is an ordinal, case-sensitive comparison.
            if(!string.IsNullOrEmpty(areaCode)) {
                foreach(AreaCodeConfig config in GetAreaCodeConfigs()) {
                    if(config.AreaCode == areaCode) {
                        return new AreaCodeConfig(config);
                    }
                }
            }
            return AreaCodeConfig.Empty;
        }

		
        public static AreaCodeConfig CreateAreaCodeConfigFromCultureInfo(CultureInfo cultureInfo) {
            // The whole culture name must match, so only neutral names hit: "de" gives the Germany
            // entry ("00", "49", "0"), while "de-DE" or the invariant culture's empty name goes to
            // default and gets Other. A null cultureInfo throws here. Argentina, Austria, Belgium,
            // Brazil, Switzerland and USA have no case, so only a country lookup returns them.
            switch(cultureInfo.Name) {
                case "hr": return CreateAreaCodeConfigFromCountry(Country.Croatia);
                case "cs": return CreateAreaCodeConfigFromCountry(Country.CzechRepublic);
                case "da": return CreateAreaCodeConfigFromCountry(Country.Denmark);
                case "fi": return CreateAreaCodeConfigFromCountry(Country.Finland);
                case "fr": return CreateAreaCodeConfigFromCountry(Country.France);
                case "de": return CreateAreaCodeConfigFromCountry(Country.Germany);
                case "en": return CreateAreaCodeConfigFromCountry(Country.GreatBritain);
                case "el": return CreateAreaCodeConfigFromCountry(Country.Greece);
                case "it": return CreateAreaCodeConfigFromCountry(Country.Italy);
                case "nl": return CreateAreaCodeConfigFromCountry(Country.Netherlands);
                case "no": return CreateAreaCodeConfigFromCountry(Country.Norway);
                case "pl": return CreateAreaCodeConfigFromCountry(Country.Poland);
                case "pt": return CreateAreaCodeConfigFromCountry(Country.Portugal);
                case "ru": return CreateAreaCodeConfigFromCountry(Country.Russia);
                case "sk": return CreateAreaCodeConfigFromCountry(Country.Slovakia);
                case "sl": return CreateAreaCodeConfigFromCountry(Country.Slovenia);
                case "es": return CreateAreaCodeConfigFromCountry(Country.Spain);
                case "sv": return CreateAreaCodeConfigFromCountry(Country.Sweden);
                case "tr": return CreateAreaCodeConfigFromCountry(Country.Turkey);
                default: return CreateAreaCodeConfigFromCountry(Country.Other);
            }
        }
    }
}
