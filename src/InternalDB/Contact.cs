using System;
using InternalDB.Interfaces;
using System.Reflection;

namespace InternalDB
{
    /// <summary>
    /// Contains the data of a single person (Contact).
    /// The property <see cref="Contact.Result"/> is used to check the resulting status after an Add, Update, Delete operation.
    /// </summary>
    [Serializable]
    public partial class Contact : ICloneable
    {
        // This order determins the upload order into the internal DB.
        private string _firstName;
        private string _surname;
        private string _phoneNumberHome;
        private string _phoneNumberOffice;
        private string _phoneNumberCell;
        private string _eMailAddress;
        private string _specialDate;
        private bool _vip;
        private string _managerContactID;
        private string _phoneNumberHome2;
        private string _phoneNumberOffice2;
        private string _phoneNumberCell2;
        private string _phoneNumberURI;
        private string _phoneNumberFAX;
        private byte[] _picture;
        private string _webAddress;
        private string _jobTitle;
        private string _company;
        private string _street;
        private string _city;
        private string _postalCode;
        private string _country;
        private string _note;

        /// <summary>
        /// Fields from here on are left out of serialization. Deserialization runs no constructor,
        /// so a deserialized contact holds their defaults: null, false, and 0, which is Success and
        /// None for the two enums.
        /// </summary>
        [NonSerialized]
        private string _internalDBContactID;

        [NonSerialized]
        private ContactsManagerID _managerID;

        [NonSerialized]
        private OperationResult _result;
        [NonSerialized]
        private ContactOperationType _operationType;

        [NonSerialized]
        private string _phoneNumberHomePKey;
        [NonSerialized]
        private string _phoneNumberHome2PKey;
        [NonSerialized]
        private string _phoneNumberOfficePKey;
        [NonSerialized]
        private string _phoneNumberOffice2PKey;
        [NonSerialized]
        private string _phoneNumberCellPKey;
        [NonSerialized]
        private string _phoneNumberCell2PKey;
        [NonSerialized]
        private string _preferredNumberPKey;

        [NonSerialized]
        private string _phoneNumberHome3;


        [NonSerialized]
        private string _phoneNumberHome4;


        [NonSerialized]
        private string _phoneNumberOffice3;


        [NonSerialized]
        private string _phoneNumberOffice4;


        [NonSerialized]
        private string _phoneNumberCell3;


        [NonSerialized]
        private string _phoneNumberCell4;

        [NonSerialized]
        private bool _lowPrioXGigaClipSynch;

        /// <summary>
        /// Identifies a specific property of the contact by its name.
        /// </summary>
        public enum Fields {
            /// <summary>
            /// Each member name must equal a public property name, because the indexer looks the
            /// property up by the member's ToString(). A name with no matching property makes the
            /// indexer throw NullReferenceException.
            /// </summary>
            FirstName = 0,
            Surname = 1,
            EMailAddress = 2,
            SpecialDate = 3,
            PhoneNumberHome = 4,
            PhoneNumberOffice = 5,
            PhoneNumberCell = 6,
            PhoneNumberHome2 = 7,
            PhoneNumberOffice2 = 8,
            PhoneNumberCell2 = 9,
            PhoneNumberURI = 10,
            PhoneNumberFAX = 11,
            Picture = 12,
            WebAddress = 13,
            JobTitle = 14,
            Company = 15,
            Street = 16,
            City = 17,
            PostalCode = 18,
            Country = 19,
            Note = 20,
            ManagerContactID = 21,
            InternalDBContactID = 22,
            PhoneNumberHome3 = 23,
            PhoneNumberHome4 = 24,
            PhoneNumberOffice3 = 25,
            PhoneNumberOffice4 = 26,
            PhoneNumberCell3 = 27,
            PhoneNumberCell4 = 28,
            /// <summary>
            /// These aliases take the values 29 to 33 in order and reach the forwarding properties
            /// in Contact.FieldAliases. A new member with an explicit value must not reuse that
            /// range.
            /// </summary>
            PhoneNumberHome1, PhoneNumberOffice1, PhoneNumberCell1, HandsetContactID, InternalDBContactId,
        }

        /// <summary>
        /// Describes the current Status of a contact.
        /// </summary>
        public enum OperationResult {
            /// <summary>
            /// Several names below share a value: Succeeded and CONTACT_OK are both Success = 0.
            /// Enum.ToString() then gives only one of them, so logs and comparisons by name must
            /// not depend on which one.
            /// </summary>
            Success = 0,
            NotEnoughSpace,
            /// <summary>
            /// The operation hasn't been proceeded yet. This is the default value (no operation).
            /// </summary>
            NotProceeded, 
            FailedFromUnknownReason,
            NoMatch,
            Success_ButNoPicture,
            Unverified, WasUnchanged, CONTACT_HS_DELETED_EXTERNALLY,
            Succeeded = Success, CONTACT_OK = Success, PbFull = NotEnoughSpace, CONTACT_HS_ERROR_LIST_FULL = NotEnoughSpace,
            SucceededWithError = Success_ButNoPicture, CONTACT_HS_PICTURE_NOT_SAVED_CANT_HANDLE_SIZE = Success_ButNoPicture,
            /// <summary>
            /// InternalError has the same value as NotProceeded, so a contact whose result was
            /// never processed also reads as InternalError.
            /// </summary>
            Failed = FailedFromUnknownReason, InternalError = NotProceeded,
        }


        /// <summary>
        /// The following enum describes what to do with a specific contact while then next <see cref="ContactsManager.Synchronize()"/> is preformed. 
        /// </summary>
        public enum ContactOperationType { 
            /// <summary>
            /// No changes to be proceeded during <see cref="ContactsManager.Synchronize()"/>.
            /// </summary>
            None = 0,
            /// <summary>
            /// Reads the contact data and uploads it into BaseStation while performing <see cref="ContactsManager.Synchronize()"/>.
            /// </summary>
            ToRead, 
            /// <summary>
            /// Reads the contact data and uploads changes into the BaseStation while performing <see cref="ContactsManager.Synchronize()"/>.
            /// </summary>
            ToModify, 
            /// <summary>
            /// Reads the contact data and add it into the BaseStation while performing <see cref="ContactsManager.Synchronize()"/>.
            /// </summary>
            ToAdd,
            /// <summary>
            /// Removes the contact from BaseStation while performing <see cref="ContactsManager.Synchronize()"/>.
            /// </summary>
            ToDelete,
            /// <summary>
            /// Numbering continues from ToDelete = 4: TransferingFile is 5, Ignore 6,
            /// AlreadyResolved 7, Write 8 and DeleteAll 9. The aliases below reuse these values, so
            /// inserting a member shifts what they mean.
            /// </summary>
            TransferingFile,
            Ignore, AlreadyResolved, Write, DeleteAll,
            NotChanged = None, Read = ToRead, CONTACT_FAKE_EVENT_INTERNAL_OPERATION = Ignore,
            Add = ToAdd, New = ToAdd, CONTACT_INSERT = ToAdd, Mod = ToModify, Modified = ToModify, Update = ToModify, CONTACT_MODIFY = ToModify,
            Del = ToDelete, Deleted = ToDelete, Delete = ToDelete, CONTACT_DELETE = ToDelete,
        }

        /// <summary>
        /// Contructor
        /// </summary>
        public Contact() {
            // Only this constructor starts Result at NotProceeded. The other constructors leave it
            // at 0, which is Success.
            _result = OperationResult.NotProceeded;
            _operationType = ContactOperationType.None;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        public Contact(string firstName, string surName, string phoneNumberHome, string phoneNumberOffice, string phoneNumberCell, string eMailAddress, string specialDate, string managerContactID, ContactsManagerID managerID) {
            // Result and OperationType are not set here, so they stay at 0, which means Success
            // and None.
            _firstName = firstName;
            _surname = surName;
            _phoneNumberHome = phoneNumberHome;
            _phoneNumberOffice = phoneNumberOffice;
            _phoneNumberCell = phoneNumberCell;
            _eMailAddress = eMailAddress;
            _specialDate = specialDate;
            _managerContactID = managerContactID;
            _managerID = managerID;
        }

        /// <summary>
        /// Copy contructor
        /// </summary>
        public Contact(Contact contact){
            // Copies every instance field declared on Contact by reflection, including the
            // NonSerialized ones, so a new field is copied without changes here. Reference fields
            // are copied as references, so the copy shares the same Picture array. The source must
            // not be null.
            FieldInfo[] memberInfos = typeof(Contact).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.IgnoreCase);
            foreach(FieldInfo fi in memberInfos){
                fi.SetValue(this, fi.GetValue(contact));
            }
        }


        #region Public Properties
        /// <summary>
        /// The first name in UNICODE of a person.
        /// </summary>
        public string FirstName {
            get { return _firstName; }
            set { _firstName = value; }
        }

        /// <summary>
        /// The surname in UNICODE of a person.
        /// </summary>
        public string Surname {
            get { return _surname; }
            set { _surname = value; }
        }

        /// <summary>
        /// The phone number for the home address.
        /// </summary>
        public string PhoneNumberHome {
            get { return _phoneNumberHome; }
            set { _phoneNumberHome = value; }
        }

        /// <summary>
        /// The phone number for the office address.
        /// </summary>
        public string PhoneNumberOffice {
            get { return _phoneNumberOffice; }
            set { _phoneNumberOffice = value; }
        }

        /// <summary>
        /// The cell phone nuber of a person.
        /// </summary>
        public string PhoneNumberCell {
            get { return _phoneNumberCell; }
            set { _phoneNumberCell = value; }
        }

        /// <summary>
        /// The email address of a person.
        /// </summary>
        public string EMailAddress {
            get { return _eMailAddress; }
            set { _eMailAddress = value; }
        }

        /// <summary>
        /// The Specialdate in any format.
        /// </summary>
        public string SpecialDate {
            get { return _specialDate; }
            set { _specialDate = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public bool VIP {
            get { return _vip; }
            set { _vip = value; }
        }

        /// <summary>
        /// The phone number for a second home address.
        /// </summary>
        public string PhoneNumberHome2 {
            get { return _phoneNumberHome2; }
            set { _phoneNumberHome2 = value; }
        }

        /// <summary>
        /// The phone number for a second office address.
        /// </summary>
        public string PhoneNumberOffice2 {
            get { return _phoneNumberOffice2; }
            set { _phoneNumberOffice2 = value; }
        }

        /// <summary>
        /// The cell phone nuber of a person.
        /// </summary>
        public string PhoneNumberCell2 {
            get { return _phoneNumberCell2; }
            set { _phoneNumberCell2 = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string PhoneNumberURI {
            get { return _phoneNumberURI; }
            set { _phoneNumberURI = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string PhoneNumberFAX {
            get { return _phoneNumberFAX; }
            set { _phoneNumberFAX = value; }
        }

        /// <summary>
        /// The picture of a person as an byte array in JPEG format. 
        /// </summary>
        public byte[] Picture {
            get { return _picture; }
            set { _picture = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string WebAddress {
            get { return _webAddress; }
            set { _webAddress = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string JobTitle {
            get { return _jobTitle; }
            set { _jobTitle = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string Company {
            get { return _company; }
            set { _company = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string Street {
            get { return _street; }
            set { _street = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string City {
            get { return _city; }
            set { _city = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string PostalCode {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string Country {
            get { return _country; }
            set { _country = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public string Note {
            get { return _note; }
            set { _note = value; }
        }

        /// <summary>
        /// Returns the display name for the contact.
        /// This is the concatenation of surname and first name.
        /// </summary>
        public string DisplayName {
            // For example, surname "Doe" and first name "Ann" give "Doe Ann", one name alone gives
            // just that name, and neither gives "". A whitespace-only name counts as present.
            get {
                string _displayName = "";
                if(!string.IsNullOrEmpty(_surname) && !string.IsNullOrEmpty(_firstName)){
                    _displayName = _displayName + _surname + " " + _firstName; ;
                }
                if(string.IsNullOrEmpty(_surname) && !string.IsNullOrEmpty(_firstName)){
                    _displayName += _firstName;
                }
                if(!string.IsNullOrEmpty(_surname) && string.IsNullOrEmpty(_firstName)) {
                    _displayName += _surname;
                }
                return _displayName;
            }
        }


        /// <summary>
        /// Retrieves all <see cref="Contact.Fields"/> that represents a string.
        /// </summary>
        public static Contact.Fields[] StringFields {
            get {
                // These are the properties compared as text. The phone numbers other than
                // PhoneNumberURI, Picture and the IDs are not included. A new array is built on
                // every call, so callers may change it.
                return new Contact.Fields[]{Fields.FirstName, Fields.Surname , Fields.EMailAddress , Fields.SpecialDate , Fields.PhoneNumberURI , Fields.WebAddress , Fields.JobTitle , Fields.Company , Fields.Street , Fields.City , Fields.PostalCode , Fields.Country , Fields.Note};
            }
        }


        public static Contact.Fields[] PhoneNumberFields {
            get {
                // These are the seven numbers that CompareContacts compares as phone numbers. The
                // third and fourth home, office and cell numbers are not included.
                return new Contact.Fields[] { Contact.Fields.PhoneNumberHome, Contact.Fields.PhoneNumberOffice, Contact.Fields.PhoneNumberCell, Contact.Fields.PhoneNumberHome2, Contact.Fields.PhoneNumberOffice2, Contact.Fields.PhoneNumberCell2, Contact.Fields.PhoneNumberFAX };
            }
        }


        /// <summary>
        /// Retrieves all <see cref="Contact.Fields"/> that represents a byte[].
        /// </summary>
        public static Contact.Fields[] BinaryFields {
            get {
                return new Contact.Fields[] { Fields.Picture };
            }
        }

        /// <summary>
        /// Gets or sets the value of a specific property. The property name is given by the parameter propertyName of type <see cref="Contact.Fields"/>.
        /// </summary>
        /// <param name="propertyName">Enum value that indetifies a property by its name.</param>
        /// <returns>Value of the property.</returns>
        public object this[Fields propertyName] {
            get {
                // The lookup uses the runtime type and the enum name. A value-type property comes
                // back boxed, and callers cast the result to the property's type.
                return this.GetType().GetProperty(propertyName.ToString()).GetValue(this, null);
            }
            set { 
                // The value must be assignable to the property's type, otherwise SetValue throws
                // ArgumentException. Null is accepted for the string and byte[] properties.
                this.GetType().GetProperty(propertyName.ToString()).SetValue(this, value, null); 
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Compares the contact data and ManagerContactID's.
        /// </summary>
        public static bool operator ==(Contact a, Contact b) {

            // If both are null, or both are same instance, return true.
            if(System.Object.ReferenceEquals(a, b)) {
                return true;
            }

            // If one is null, but not both, return false.
            if(((object)a == null) || ((object)b == null)) {
                return false;
            }

            // Return true if the fields match:
            return a._firstName == b._firstName
                    && a._surname == b._surname
                    && a._phoneNumberHome == b._phoneNumberHome
                    && a._phoneNumberOffice == b._phoneNumberOffice
                    && a._phoneNumberCell == b._phoneNumberCell
                    && a._eMailAddress == b._eMailAddress
                    && a._specialDate == b._specialDate
                    && a._managerContactID == b._managerContactID;
        }

        /// <summary>
        /// Compares the contact data and ManagerContactID's.
        /// </summary>
        public static bool operator !=(Contact a, Contact b) {
            return !(a == b);
        }

        /// <summary>
        /// Defers to ==, so a null argument gives false. Equality covers only the names, the three
        /// main numbers, e-mail, special date and ManagerContactID, compared ordinally and
        /// case-sensitively.
        /// </summary>
        public override bool Equals(object o) {
            return this == (Contact)o;
        }

        /// <summary>
        /// Hashes exactly the eight fields that == compares, so equal contacts hash alike. A field
        /// added to one of the two must be added to the other.
        /// </summary>
        public override int GetHashCode() {
            int hash = 17;
            foreach(string s in new string[] { _firstName, _surname, _phoneNumberHome, _phoneNumberOffice, _phoneNumberCell, _eMailAddress, _specialDate, _managerContactID }) {
                // Each step multiplies by 31 and adds the string's hash, with null counting as 0.
                // unchecked lets the value wrap instead of throwing in a checked build. A null
                // first name leaves 17 × 31 = 527 after the first step.
                hash = unchecked(hash * 31 + (s == null ? 0 : s.GetHashCode()));
            }
            return hash;
        }
        #endregion

        #region Manager and Synchronization Properties

        public string ManagerContactID {
            get { return _managerContactID; }
            set { _managerContactID = value; }
        }

        public string InternalDBContactID {
            get { return _internalDBContactID; }
            set { _internalDBContactID = value; }
        }

        public ContactsManagerID ManagerID {
            get { return _managerID; }
            set { _managerID = value; }
        }

        public ContactsManagerType ManagerIDType {
            get { return _managerID.Type; }
        }

        public string ManagerIDIdentifier {
            get { return _managerID.Identifier; }
        }


        public OperationResult Result {
            get { return _result; }
            set { _result = value; }
        }

        public ContactOperationType OperationType {
            get { return _operationType; }
            set { _operationType = value; }
        }

        public string PhoneNumberHomePKey {
            get { return _phoneNumberHomePKey; }
            set { _phoneNumberHomePKey = value; }
        }

        public string PhoneNumberHome2PKey {
            get { return _phoneNumberHome2PKey; }
            set { _phoneNumberHome2PKey = value; }
        }

        public string PhoneNumberOfficePKey {
            get { return _phoneNumberOfficePKey; }
            set { _phoneNumberOfficePKey = value; }
        }

        public string PhoneNumberOffice2PKey {
            get { return _phoneNumberOffice2PKey; }
            set { _phoneNumberOffice2PKey = value; }
        }

        public string PhoneNumberCellPKey {
            get { return _phoneNumberCellPKey; }
            set { _phoneNumberCellPKey = value; }
        }

        public string PhoneNumberCell2PKey {
            get { return _phoneNumberCell2PKey; }
            set { _phoneNumberCell2PKey = value; }
        }

        public string PreferredNumberPKey {
            get { return _preferredNumberPKey; }
            set { _preferredNumberPKey = value; }
        }

        #endregion
        /// <summary>
        /// Returns true if the source of the contact is from base station and not from a PSTN.
        /// </summary>
        public bool IsFromHS { get { return _managerID.IsHS;} }
        /// <summary>
        /// Returns true if the source of the contact is from PC/Internal DB and not from a PSTN.
        /// </summary>
        public bool IsFromPC { get { return _managerID.IsPC; } }
        /// <summary>
        /// Returns a string representation of a contact. 
        /// </summary>
        public override string ToString() {

            string _logString = "";
            try {
                // The assignment happens only after the whole concatenation succeeds. Any
                // exception thrown while building the text is swallowed, and the method then
                // returns "".
                _logString = "MgrConID:" + _managerContactID
                        + " Name:" + DisplayName
                        + " H/O/C:" + _phoneNumberHome + "/" + _phoneNumberOffice + "/" + _phoneNumberCell
                        + " Email:" + _eMailAddress
                        + " Date:" + _specialDate
                        + " Vip:" + _vip.ToString()
                        + " IntDBConID:" + _internalDBContactID
                        + " MgrID.Id:" + _managerID.Identifier
                        + " MgrID.Type:" + _managerID.Type
                        + " Result:" + _result
                        + " OperType:" + _operationType;
                        
            }
            catch { }

            return _logString;
        }

        public object Clone() {
            // Produces the same copy as the copy constructor, so the clone and this contact share
            // one Picture array.
            return new Contact(this);
        }

        public string PhoneNumberHome3 {
            get {
                return _phoneNumberHome3;
            }
            set {
                _phoneNumberHome3 = value;
            }
        }


        public string PhoneNumberHome4 {
            get {
                return _phoneNumberHome4;
            }
            set {
                _phoneNumberHome4 = value;
            }
        }


        public string PhoneNumberOffice3 {
            get {
                return _phoneNumberOffice3;
            }
            set {
                _phoneNumberOffice3 = value;
            }
        }


        public string PhoneNumberOffice4 {
            get {
                return _phoneNumberOffice4;
            }
            set {
                _phoneNumberOffice4 = value;
            }
        }


        public string PhoneNumberCell3 {
            get {
                return _phoneNumberCell3;
            }
            set {
                _phoneNumberCell3 = value;
            }
        }


        public string PhoneNumberCell4 {
            get {
                return _phoneNumberCell4;
            }
            set {
                _phoneNumberCell4 = value;
            }
        }

        public bool LowPrioXGigaClipSynch {
            get {
                return _lowPrioXGigaClipSynch;
            }
            set {
                _lowPrioXGigaClipSynch = value;
            }
        }
    }
}
