/*
 * Converts contacts between the Google Contacts model and a vCard. TovCard flattens a contact into
 * vCard text, keeping one address, organization, email and website, and up to four numbers per
 * phone category. ToContact builds a new contact from a vCard object. UpdateFrom merges an updated
 * contact, such as one built by ToContact, into an existing one field by field, and it reads the
 * updated contact's primary postal address and Name without null checks. Two private helpers add a
 * non-empty phone number and reconcile the first N numbers of one phone category between two
 * collections.
 */
using Google.GData.Client;
using Google.GData.Extensions;
using Oblenia.GoogleContacts.Utils.Extensions;
using System;
using System.Collections.Generic;
using Google.Contacts;
using Google.GData;
using Google.GData.Contacts;
using System.Globalization;

namespace Oblenia.GoogleContacts.Helpers
{
    /// <summary>
    /// Contact helper class
    /// </summary>
    public static class ContactHelper
    {
        /// <summary>
        /// Convert a OBLENIA Google contact to a vCard
        /// </summary>
        /// <param name="contact">OBLENIA Google contact</param>
        /// <param name="photo">Contact photo</param>
        /// <returns>vCard text</returns>
        public static string TovCard(Google.Contacts.Contact contact, byte[] photo)
        {
            // A null contact yields an empty string rather than an exception, unlike ToContact,
            // which throws on null.
            if (contact == null)
                return string.Empty;
            var vCard = new Melvinor.Data.Format.Versit.vCard();
            // The vCard's MUID carries the Google contact Id and ToContact copies it back, so both
            // conversions keep the same identity.
            vCard.MUID = contact.Id;

            // Get default postal address
            var address = contact.PostalAddresses.SpecifiedOrFirst(contact.PrimaryPostalAddress);
            // Only one postal address reaches the vCard; any other addresses on the contact are
            // dropped.
            if (address != null)
            {
                vCard.AddressStreet = address.Street;
                vCard.AddressPostalCode = address.Postcode;
                vCard.AddressCity = address.City;
                vCard.AddressState = address.Region;
                vCard.AddressCountry = address.Country;
            }
            // Get default organization
            Google.GData.Extensions.Organization work = (contact.Organizations.Count > 0) ? contact.Organizations[0] : null;;
            // Starts from the first organization and lets every primary one replace it, so the
            // last primary wins. For example, with [A, B(primary), C(primary)] the vCard gets C,
            // and with no primary it gets A.
            foreach (Google.GData.Extensions.Organization org in contact.Organizations)
            {
                if (org.Primary)
                    work = org;
            }
            if (work != null)
            {
                vCard.Company = work.Name;
                vCard.JobTitle = work.Title;
            }
            // Get default mail address
            var email = contact.Emails.SpecifiedOrFirst(contact.PrimaryEmail);
            // Only the address of a single email is kept; other emails and their relations are not
            // carried over.
            if (email != null)
            {
                vCard.EMailAddress = email.Address;
            }
            // Get all cell phone numbers
            IList<PhoneNumber> phonesNumbers = null;
            // Name may be null on a contact, so first name and surname are set only when it
            // exists.
            if (contact.Name != null)
            {
                vCard.FirstName = contact.Name.GivenName;
                vCard.Surname = contact.Name.FamilyName;
            }
            // The contact's Content is copied into the note unconditionally, including when it is
            // null.
            vCard.Note = contact.Content;
            // Five relations are merged into the cell category, in the contact's own order:
            // mobile, other, car, radio and work mobile. ToContact maps cell numbers back only as
            // mobile.
            phonesNumbers = contact.Phonenumbers.Where(p => p.Rel == ContactsRelationships.IsMobile ||
                                                            p.Rel == ContactsRelationships.IsOther ||
                                                            p.Rel == ContactsRelationships.IsCar ||
                                                            p.Rel == ContactsRelationships.IsRadio ||
                                                            p.Rel == ContactsRelationships.IsWorkMobile);
            if (phonesNumbers != null)
            {
                // The first two numbers go to the named properties and the third and fourth to
                // indexer keys; missing slots are set to null and a fifth or later number is
                // dropped. For example, three mobile numbers fill Cell1, Cell2 and the N=3 key,
                // and leave N=4 null.
                vCard.PhoneNumberCell1 = (phonesNumbers.Count > 0) ? phonesNumbers[0].Value : null;
                vCard.PhoneNumberCell2 = (phonesNumbers.Count > 1) ? phonesNumbers[1].Value : null;
                vCard["TEL/@CELL;N=3"] = (phonesNumbers.Count > 2) ? phonesNumbers[2].Value : null;
                vCard["TEL/@CELL;N=4"] = (phonesNumbers.Count > 3) ? phonesNumbers[3].Value : null;
            }
            {
                // Get fax phone number
                var phoneNumber = contact.Phonenumbers.FirstOrDefault(p => p.Rel == ContactsRelationships.IsWorkFax);
                // Only the first work-fax number is kept. Numbers with the plain fax relation are
                // not matched here, although UpdateFrom treats both relations as fax.
                if (phoneNumber != null)
                {
                    vCard.PhoneNumberFax = phoneNumber.Value;
                }
                // Get all home phone numbers
                phonesNumbers = contact.Phonenumbers.Where(p => p.Rel == ContactsRelationships.IsHome || p.Rel == ContactsRelationships.IsGeneral);
                // Home and general numbers share the home slots, which are filled the same way as
                // the cell slots.
                if (phonesNumbers != null)
                {
                    vCard.PhoneNumberHome1 = (phonesNumbers.Count > 0) ? phonesNumbers[0].Value : null;
                    vCard.PhoneNumberHome2 = (phonesNumbers.Count > 1) ? phonesNumbers[1].Value : null;
                    vCard["TEL/@HOME;N=3"] = (phonesNumbers.Count > 2) ? phonesNumbers[2].Value : null;
                    vCard["TEL/@HOME;N=4"] = (phonesNumbers.Count > 3) ? phonesNumbers[3].Value : null;
                }
                // Get all work phone numbers
                phonesNumbers = contact.Phonenumbers.Where(p => p.Rel == ContactsRelationships.IsWork || p.Rel == ContactsRelationships.IsMain || p.Rel == ContactsRelationships.IsCompanyMain || p.Rel == ContactsRelationships.IsIsdn || p.Rel == ContactsRelationships.IsAssistant);
                // Work, main, company-main, ISDN and assistant numbers share the work slots;
                // ToContact reads back only Work1 and Work2, as work numbers.
                if (phonesNumbers != null)
                {
                    vCard.PhoneNumberWork1 = (phonesNumbers.Count > 0) ? phonesNumbers[0].Value : null;
                    vCard.PhoneNumberWork2 = (phonesNumbers.Count > 1) ? phonesNumbers[1].Value : null;
                    vCard["TEL/@WORK;N=3"] = (phonesNumbers.Count > 2) ? phonesNumbers[2].Value : null;
                    vCard["TEL/@WORK;N=4"] = (phonesNumbers.Count > 3) ? phonesNumbers[3].Value : null;
                }
                // Get default web address
                var website = contact.ContactEntry.Websites.FirstOrDefault(w => w.Primary);
                // Falls back to the first website when none is marked primary, so a contact with
                // any website gets a web page.
                if (website == null)
                {
                    website = contact.ContactEntry.Websites.FirstOrDefault();
                }
                if (website != null)
                {
                    vCard.WebPage = website.Href;
                }
                // Get birthday date
                DateTime birthday;
                // The birthday string is parsed with the invariant culture; a null or unparseable
                // value leaves BirthdayDate unset.
                if (DateTime.TryParse(contact.ContactEntry.Birthday, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out birthday))
                {
                    if (birthday.Hour == 0 && birthday.Minute == 0)
                    {
                        // GMail doesn't support birthday time so we make it noon in order to avoid problem with timezone.
                        birthday.AddHours(12d);
                    }
                    // A date-only value such as 1980-05-17 is stored as 1980-05-17 12:00;
                    // ToContact writes back only the date part.
                    vCard.BirthdayDate = birthday.AddHours(12d);
                }
                // Get anniversary date
                var eventDate = contact.ContactEntry.Events.FirstOrDefault(e => e.Relation == "anniversary");
                // Only the first event whose relation is exactly "anniversary" is used; other
                // events are not carried over.
                if (eventDate != null)
                {
                    vCard.AnniversaryDate = eventDate.When.StartTime;
                    if (vCard.AnniversaryDate.Value.Hour == 0 && vCard.AnniversaryDate.Value.Minute == 0)
                    {
                        // GMail doesn't support anniversary time so we make it noon in order to avoid problem with timezone.
                        vCard.AnniversaryDate = vCard.AnniversaryDate.Value.AddHours(12d);
                    }
                }
                // Get photo
                vCard.Picture = photo;

                // Serialization happens only after every field is set, including the photo bytes
                // supplied separately by the caller.
                return vCard.ToString();
            }
        }

        /// <summary>
        /// Convert a vCard to a GData Google contact
        /// </summary>
        /// <param name="vCard">vCard object</param>
        /// <returns>OBLENIA Google contact</returns>
        public static Google.Contacts.Contact ToContact(Melvinor.Data.Format.Versit.vCard vCard)
        {
            // Throws for a null vCard, whereas TovCard returns an empty string for a null contact.
            if (vCard == null)
                throw new ArgumentNullException("vCard");

            // Create contact
            var contact = new Google.Contacts.Contact();

            // Id
            contact.Id = vCard.MUID;

            // Create address
            var address = new StructuredPostalAddress();
            // A primary home address is added even when every vCard address field is empty, so
            // UpdateFrom can read the result's primary postal address without a null check.
            address.Primary = true;
            address.Rel = ContactsRelationships.IsHome;
            address.Street = vCard.AddressStreet;
            address.Postcode = vCard.AddressPostalCode;
            address.City = vCard.AddressCity;
            address.Region = vCard.AddressState;
            address.Country = vCard.AddressCountry;
            contact.PostalAddresses.Add(address);

            // Create work address
            if (!String.IsNullOrEmpty(vCard.Company))
            {
                // The organization is created only when Company is non-empty, so a job title
                // without a company is dropped. UpdateFrom reads a missing primary organization as
                // a request to remove the existing one.
                var workAddress = new Google.GData.Extensions.Organization();
                workAddress.Primary = true;
                workAddress.Rel = ContactsRelationships.IsOther;
                workAddress.Name = vCard.Company;
                workAddress.Title = vCard.JobTitle;
                contact.Organizations.Add(workAddress);
            }

            // Set email address
            if (!String.IsNullOrEmpty(vCard.EMailAddress))
            {
                // The single vCard email becomes the contact's primary home email, and only when
                // it is non-empty.
                var email = new EMail(vCard.EMailAddress);
                email.Primary = true;
                email.Rel = ContactsRelationships.IsHome;
                contact.Emails.Add(email);
            }

            // Set names
            contact.Name = new Google.GData.Extensions.Name();
            // Name is always created, even when both parts are null, which UpdateFrom relies on
            // when it reads the result's Name.
            contact.Name.GivenName = vCard.FirstName;
            contact.Name.FamilyName = vCard.Surname;

            // Set note
            contact.Content = vCard.Note;

            // Only the seven named vCard phone properties are read, each with a fixed relation;
            // the N=3 and N=4 indexer entries written by TovCard are not read here. The helper
            // skips empty values.
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberCell1, ContactsRelationships.IsMobile);
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberCell2, ContactsRelationships.IsMobile);
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberFax, ContactsRelationships.IsWorkFax);
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberHome1, ContactsRelationships.IsHome);
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberHome2, ContactsRelationships.IsHome);
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberWork1, ContactsRelationships.IsWork);
            AddPhoneIfNotNullOrEmpty(contact, vCard.PhoneNumberWork2, ContactsRelationships.IsWork);

            // Set website
            if (!String.IsNullOrEmpty(vCard.WebPage))
            {
                // The web page becomes a primary home-page website, and only when it is non-empty.
                var website = new Website();
                website.Href = vCard.WebPage;
                website.Rel = "home-page";
                website.Primary = true;
                contact.ContactEntry.Websites.Add(website);
            }
            if (vCard.BirthdayDate != null)
            {
                // Only the date is kept, formatted as yyyy-MM-dd; for example, 17 May 1980 at
                // 12:00 becomes "1980-05-17".
                contact.ContactEntry.Birthday = vCard.BirthdayDate.Value.ToString("yyyy-MM-dd");
            }
            if (vCard.AnniversaryDate != null)
            {
                var anniversary = new Event();
                // The end time is DateTime.MinValue and the all-day flag is set, the same form
                // UpdateFrom uses.
                anniversary.When = new Google.GData.Extensions.When(vCard.AnniversaryDate.Value, DateTime.MinValue, true);
                anniversary.Relation = "anniversary";
                contact.ContactEntry.Events.Add(anniversary);
            }

            return contact;
        }

        /// <summary>
        /// Update a contact
        /// </summary>
        /// <param name="contact">Contact to update</param>
        /// <param name="updatedContact">Updated result</param>
        public static void UpdateFrom(Google.Contacts.Contact contact, Google.Contacts.Contact updatedContact)
        {
            // Postal address
            var mainAddress = contact.PrimaryPostalAddress;
            // When the contact has no primary address, a new one is built here and added below;
            // otherwise the existing primary address is edited in place.
            if (mainAddress == null)
            {
                mainAddress = new StructuredPostalAddress();
            }
            // FormattedAddress is cleared so that only the structured fields copied next describe
            // the address.
            mainAddress.FormattedAddress = null;
            mainAddress.Rel = ContactsRelationships.IsHome;
            // updatedContact must have a primary postal address or this throws
            // NullReferenceException; contacts built by ToContact always have one.
            mainAddress.Street = updatedContact.PrimaryPostalAddress.Street;
            mainAddress.Postcode = updatedContact.PrimaryPostalAddress.Postcode;
            mainAddress.City = updatedContact.PrimaryPostalAddress.City;
            mainAddress.Region = updatedContact.PrimaryPostalAddress.Region;
            mainAddress.Country = updatedContact.PrimaryPostalAddress.Country;
            // PrimaryPostalAddress is still null here only when the address was newly built,
            // because it has not been added yet; this is how the new case is told apart.
            if (contact.PrimaryPostalAddress == null)
            {
                mainAddress.Primary = true;
                contact.PostalAddresses.Add(mainAddress);
            }

            // Organizations
            var mainOrganization = contact.Organizations.SingleOrDefault(o => o.Primary) ?? contact.Organizations.FirstOrDefault();
            var updatedMainOrganization = updatedContact.Organizations.FirstOrDefault(o => o.Primary);
            // If the updated contact has no primary organization, the existing main one is
            // removed. For example, a vCard with an empty Company gives a ToContact result with no
            // organization, which clears the company here.
            if (updatedMainOrganization != null)
            {
                if (mainOrganization == null)
                {
                    mainOrganization = new Google.GData.Extensions.Organization();
                    mainOrganization.Primary = true;
                }
                mainOrganization.Name = updatedMainOrganization.Name;
                mainOrganization.Title = updatedMainOrganization.Title;
                // The Contains check keeps an existing organization from being added twice; only a
                // newly created one is appended.
                if (!contact.Organizations.Contains(mainOrganization))
                {
                    contact.Organizations.Add(mainOrganization);
                }
            }
            else if (mainOrganization != null)
            {
                contact.Organizations.Remove(mainOrganization);
            }

            // Emails
            var updatedMainEmail = updatedContact.PrimaryEmail;
            // When the updated contact has no primary email address, existing emails are left as
            // they are rather than removed.
            if (updatedMainEmail != null && updatedMainEmail.Address != null)
            {
                var mainEmail = contact.PrimaryEmail;
                if (mainEmail == null)
                {
                    mainEmail = new EMail();
                    mainEmail.Primary = true;
                }
                mainEmail.Address = updatedMainEmail.Address;
                // As with the address, a null PrimaryEmail here means mainEmail is new and still
                // needs to be added.
                if (contact.PrimaryEmail == null)
                {
                    mainEmail.Primary = true;
                    contact.Emails.Add(mainEmail);
                }
            }

            // Names
            if (contact.Name == null)
                contact.Name = new Google.GData.Extensions.Name();
            // updatedContact.Name must be non-null; ToContact always sets it.
            contact.Name.GivenName = updatedContact.Name.GivenName;
            contact.Name.FamilyName = updatedContact.Name.FamilyName;
            // The contact title and full name are cleared, so given name and family name are the
            // only name data taken from the update.
            contact.Title = null;
            contact.Name.FullName = null;
            
            // Notes
            contact.Content = updatedContact.Content;

            // Phone numbers
            UpdatePhone(contact.Phonenumbers, p => p.Home, updatedContact.Phonenumbers, 2); // Two home phone numbers
            UpdatePhone(contact.Phonenumbers, p => p.Work, updatedContact.Phonenumbers, 2); // Two work phone numbers
            // Fax matches both the plain and the work fax relation, limited to one number.
            UpdatePhone(contact.Phonenumbers, p => p.Rel == ContactsRelationships.IsFax || p.Rel == ContactsRelationships.IsWorkFax, updatedContact.Phonenumbers, 1);
            UpdatePhone(contact.Phonenumbers, p => p.Rel == ContactsRelationships.IsMobile, updatedContact.Phonenumbers, 2); // Two mobile phone numbers

            // Websites
            var updatedMainWebsite = updatedContact.ContactEntry.Websites.SingleOrDefault(w => w.Primary);
            if (updatedMainWebsite != null && !String.IsNullOrEmpty(updatedMainWebsite.Href))
            {
                // Get main website, create it if it doesn't exist
                var mainWebsite = contact.ContactEntry.Websites.SingleOrDefault(w => w.Primary) ?? contact.ContactEntry.Websites.FirstOrDefault();
                if (mainWebsite == null)
                {
                    mainWebsite = new Website();
                    mainWebsite.Primary = true;
                    mainWebsite.Rel = "home-page";
                    contact.ContactEntry.Websites.Add(mainWebsite);
                }
                mainWebsite.Href = updatedMainWebsite.Href;
            }

            // Birthday
            if(updatedContact.ContactEntry.Birthday != null)
                contact.ContactEntry.Birthday = updatedContact.ContactEntry.Birthday;

            // Events
            var updatedAnniversary = updatedContact.ContactEntry.Events.FirstOrDefault(e => e.Relation == "anniversary");
            // A birthday or anniversary missing from the update keeps the existing value, so
            // neither is cleared here.
            if (updatedAnniversary != null)
            {
                // Get anniversary, create it if it doesn't exist
                var anniversary = contact.ContactEntry.Events.FirstOrDefault(e => e.Relation == "anniversary");
                if (anniversary == null)
                {
                    anniversary = new Event();
                    anniversary.Relation = "anniversary";
                    contact.ContactEntry.Events.Add(anniversary);
                }
                // Only the start time is taken from the update; the end is reset to
                // DateTime.MinValue with the all-day flag set, matching ToContact.
                anniversary.When = new Google.GData.Extensions.When(updatedAnniversary.When.StartTime, DateTime.MinValue, true);
            }
        }

        /// <summary>
        /// Add a phone number if it is not null or empty
        /// </summary>
        /// <param name="contact">Contact</param>
        /// <param name="phoneNumber">Phone number value</param>
        /// <param name="relation">Phone relation</param>
        private static void AddPhoneIfNotNullOrEmpty(Google.Contacts.Contact contact, string phoneNumber, string relation)
        {
            // Null or empty values are skipped so that no blank phone entries are created.
            if (!String.IsNullOrEmpty(phoneNumber))
            {
                var phone = new PhoneNumber(phoneNumber);
                phone.Rel = relation;
                contact.Phonenumbers.Add(phone);
            }
        }

        /// <summary>
        /// Update a contact phone number
        /// </summary>
        /// <param name="phoneNumbersToUpdate">Phone numbers collection to update</param>
        /// <param name="predicate">Predicate to extract phone numbers to update from collection</param>
        /// <param name="updatedPhoneNumbers">New phone numbers values</param>
        /// <param name="count">Number of phone number of the same type</param>
        private static void UpdatePhone(Google.GData.Extensions.ExtensionCollection<PhoneNumber> phoneNumbersToUpdate, Predicate<PhoneNumber> predicate, Google.GData.Extensions.ExtensionCollection<PhoneNumber> updatedPhoneNumbers, int count)
        {
            // Both collections are filtered with the same predicate and capped at count, so
            // position i in one list pairs with position i in the other.
            var filteredPhoneNumbersToUpdate = phoneNumbersToUpdate.Where(predicate).Take(count);
            var filteredUpdatedPhoneNumbers = updatedPhoneNumbers.Where(predicate).Take(count);
            // Example with count 2, one existing mobile number and two updated ones: i=0
            // overwrites the existing number and i=1 appends the second updated number.
            for (int i = 0; i < count; i++)
            {
                // When a slot exists on both sides, the existing entry takes the updated relation
                // and value in place.
                if (i < filteredPhoneNumbersToUpdate.Count && i < filteredUpdatedPhoneNumbers.Count)
                {
                    filteredPhoneNumbersToUpdate[i].Rel = filteredUpdatedPhoneNumbers[i].Rel;
                    filteredPhoneNumbersToUpdate[i].Value = filteredUpdatedPhoneNumbers[i].Value;
                }
                else if (i >= filteredPhoneNumbersToUpdate.Count && i >= filteredUpdatedPhoneNumbers.Count)
                {
                    // Once past the end of both lists, nothing is left to reconcile.
                    break;
                }
                else if (i >= filteredPhoneNumbersToUpdate.Count)
                {
                    // When the updated side has more numbers, its own entry object is appended to
                    // the contact's collection.
                    PhoneNumber newPhone = filteredUpdatedPhoneNumbers[i];
                    newPhone.Rel = newPhone.Rel;
                    newPhone.Value = newPhone.Value;
                    phoneNumbersToUpdate.Add(newPhone);
                }
                else if (i >= filteredUpdatedPhoneNumbers.Count)
                {
                    // When the contact has more numbers, the extra one is removed. For example,
                    // with count 2, two existing home numbers and one updated one, slot 0 is
                    // overwritten and slot 1 removed.
                    phoneNumbersToUpdate.Remove(filteredPhoneNumbersToUpdate[i]);
                }
            }
        }
    }
}
