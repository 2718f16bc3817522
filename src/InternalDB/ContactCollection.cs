using System;
using System.Collections.Generic;

namespace InternalDB
{
    public class ContactCollection:List<Contact>
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public ContactCollection() { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public ContactCollection(ContactCollection coll) {
            // Shallow copy: both collections hold the same Contact instances. A null coll throws.
            foreach(Contact c in coll) {
                this.Add(c);
            }
        }

        /// <summary>
        /// Returns a string representing all contacts in a multi-line tight format.
        /// </summary>
        public override string ToString() {
            string log = "";
            foreach(Contact c in this) {
                // The separator depends on the text so far, not on position. A first contact with
                // an empty ToString gets no newline before the next one. An empty collection
                // yields "".
                if(!String.IsNullOrEmpty(log)) {
                    log += "\n";
                }
                log += c.ToString();
            }
            return log;
        }

        /// <summary>
        /// Returns the first matching contact with given value on the selected field.
        /// </summary>
        /// <param name="field"><see cref="Contact.Fields"/> For Field.</param>
        /// <param name="value">Value that should be equal to the 'field'.</param>
        /// <returns>Returns the matching contact or null, if no match found.</returns>
        public Contact FindByField(Contact.Fields field, string value) {
            // The indexer value is cast to string, so a non-string field value throws. The ==
            // comparison is an exact, case-sensitive match, and a null value matches contacts
            // whose field is null.
            return this.Find(delegate(Contact contact) { if((string)contact[field] == value) { return true; } else { return false; } });
        }

        /// <summary>
        /// Gets the number of contacts that are marked to be uploaded into BaseStation during the Synchronize operation.
        /// </summary>
        public int CountContactsToSynchronize {
            get {
                int contactsToSynchronize = 0;
                this.ForEach(delegate(Contact contact) {
                    // Contacts with any other operation type are not counted.
                    if(contact.OperationType == Contact.ContactOperationType.ToAdd || 
                        contact.OperationType == Contact.ContactOperationType.ToDelete || 
                        contact.OperationType == Contact.ContactOperationType.ToModify) {

                        contactsToSynchronize++;
                    }
                });
                return contactsToSynchronize;
            }
        }

    }
}
