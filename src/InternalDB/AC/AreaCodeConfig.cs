/*
 * Holds one country's dialing settings: international, country, local access and area codes, plus
 * two flags for removing the country or area code. Each setter stores its value and then raises
 * its own change event. The two Remove flags are coupled through their setters. The constructors
 * write fields directly, so they raise no events and don't apply that coupling. Equality, and so
 * the Empty check, looks only at the country.
 */
using System;

namespace InternalDB.AC {
    public class AreaCodeConfig {
        #region Private Fields

        /// <summary>
        /// Only constructors assign this, since CountryName has no setter; it is the only field
        /// Equals compares.
        /// </summary>
        private Country _country;
        private string _interAccessCode;
        private string _countryCode;
        private string _localAccessCode;
        private string _areaCode;
        private bool _removeCountryCode;
        private bool _removeAreaCode;

        #endregion

        #region Events

        /// <summary>
        /// Each event is raised with EventArgs.Empty on every assignment to its property, even when
        /// the new value equals the old one.
        /// </summary>
        public event EventHandler InternationalAccessCodeChanged;
        public event EventHandler CountryCodeChanged;
        public event EventHandler LocalAccessCodeChanged;
        public event EventHandler AreaCodeChanged;
        public event EventHandler RemoveCountryCodeChanged;
        public event EventHandler RemoveAreaCodeChanged;

        #endregion

        #region Public Properties
		
        public Country CountryName {
            get {
                return _country;
            }
        }
	

        public string InternationalAccessCode {
            get {
                return _interAccessCode;
            }
            set {
                _interAccessCode = value;
                OnInternationalAccessCodeChanged();
            }
        }


		public string CountryCode {
            get {
                return _countryCode;
            }
            set {
                _countryCode = value;
                OnCountryCodeChanged();
            }
        }
		

        public string LocalAccessCode {
            get {
                return _localAccessCode;
            }
            set {
                _localAccessCode = value;
                OnLocalAccessCodeChanged();
            }
        }
        

		public string AreaCode {
            get {
                return _areaCode;
            }
            set {
                _areaCode = value;
                OnAreaCodeChanged();
            }
        }
        

        public bool RemoveCountryCode {
            get {
                return _removeCountryCode;
            }
            set {
                _removeCountryCode = value;
                OnRemoveCountryCodeChanged();

                // when RemoveCountryCode = false, then automatically RemoveAreaCode = false, too.
                if(!_removeCountryCode) {
                    // Going through the property raises RemoveAreaCodeChanged too; RemoveAreaCode
                    // only calls back here when set to true, so this false assignment ends the
                    // chain.
                    RemoveAreaCode = false;
                }
            }
        }


        public bool RemoveAreaCode {
            get {
                return _removeAreaCode;
            }
            set {
                _removeAreaCode = value;
                OnRemoveAreaCodeChanged();

                // when RemoveAreaCode = true, then automatically RemoveCountryCode = true, too.
                if(_removeAreaCode) {
                    // RemoveCountryCode only cascades on false, so the setters cannot loop;
                    // setting true raises RemoveAreaCodeChanged first, then
                    // RemoveCountryCodeChanged.
                    RemoveCountryCode = true;
                }
            }
        }


        /// <summary>
        /// A new instance is built on each read, so editing one result never affects another.
        /// </summary>
        public static AreaCodeConfig Empty {
            get {
                return new AreaCodeConfig(Country.NonValue, string.Empty, string.Empty, string.Empty, string.Empty, false, false);
            }
	}
		
        #endregion

        #region Constructors

        // copy constructor
        public AreaCodeConfig(AreaCodeConfig config) {
            // string.Copy throws on null, so all four codes of the source must be non-null; event
            // subscribers are not carried over to the copy.
            _interAccessCode = string.Copy(config._interAccessCode);
            _countryCode = string.Copy(config._countryCode);
            _localAccessCode = string.Copy(config._localAccessCode);
            _areaCode = string.Copy(config._areaCode);
            _country = config._country;
            _removeCountryCode = config._removeCountryCode;
            _removeAreaCode = config._removeAreaCode;
        }


        /// <summary>
        /// Chains to the full constructor with both Remove flags false.
        /// </summary>
        public AreaCodeConfig(Country countryName, string internationalAccessCode, string countryCode, string localAccessCode, string areaCode) :
            this(countryName, internationalAccessCode, countryCode, localAccessCode, areaCode, false, false) {
        }


        /// <summary>
        /// Flags are stored as given, so removeAreaCode true with removeCountryCode false is kept
        /// here, a pair the setters never leave in place.
        /// </summary>
        public AreaCodeConfig(Country countryName, string internationalAccessCode, string countryCode, string localAccessCode, string areaCode, bool removeCountryCode, bool removeAreaCode) {
            _country = countryName;
            _interAccessCode = internationalAccessCode;
            _countryCode = countryCode;
            _localAccessCode = localAccessCode;
            _areaCode = areaCode;
            _removeAreaCode = removeAreaCode;
            _removeCountryCode = removeCountryCode;
        }

        #endregion

        #region Public Methods

        public static bool IsNullOrEmpty(AreaCodeConfig config) {
            // Since Equals compares only the country, any config with Country.NonValue counts as
            // empty, whatever codes it holds.
            if(config == null || config.Equals(Empty)) {
                return true;
            }
            return false;
        }


        public override bool Equals(object obj) {
            // The exact runtime types must match, so a derived instance never equals a base one;
            // codes and flags are ignored, so two Germany configs with different codes are equal.
            if(obj == null || GetType() != obj.GetType()) {
                return false;
            }
            return _country == ((AreaCodeConfig)obj)._country;
        }

        #endregion

        #region On... Methods

        private void OnInternationalAccessCodeChanged() {
            // The null check skips raising when there are no subscribers, which would otherwise
            // throw.
            if(InternationalAccessCodeChanged != null) {
                InternationalAccessCodeChanged(this, EventArgs.Empty);
            }
        }


        private void OnCountryCodeChanged() {
            if(CountryCodeChanged != null) {
                CountryCodeChanged(this, EventArgs.Empty);
            }
        }


        private void OnLocalAccessCodeChanged() {
            if(LocalAccessCodeChanged != null) {
                LocalAccessCodeChanged(this, EventArgs.Empty);
            }
        }

        private void OnAreaCodeChanged() {
            if(AreaCodeChanged != null) {
                AreaCodeChanged(this, EventArgs.Empty);
            }
        }


        private void OnRemoveCountryCodeChanged() {
            if(RemoveCountryCodeChanged != null) {
                RemoveCountryCodeChanged(this, EventArgs.Empty);
            }
        }


        private void OnRemoveAreaCodeChanged() {
            if(RemoveAreaCodeChanged != null) {
                RemoveAreaCodeChanged(this, EventArgs.Empty);
            }
        }
        #endregion
	}  
}
