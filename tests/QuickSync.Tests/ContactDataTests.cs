/*
 * Tests the contact data layer without a handset. It covers phone numbers normalized through an
 * area-code configuration and compared in that form, and validation of that configuration. It also
 * covers the on-disk store of PC/handset pairings and vCard round trips through handset formats,
 * another culture and Latin-1 text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using InternalDB;
using InternalDB.Interfaces;
using Melvinor.Middleware.Utils;
using Xunit;
using static Melvinor.Data.Format.Versit;

namespace QuickSync.Tests
{
    public class ContactDataTests
    {
        /// <summary>
        /// Country code 49, area 89, international access 00, local access 0; the two flags choose
        /// how much of that prefix a dialable number drops.
        /// </summary>
        private static ConversionNumbers.AreaCodesConf Munich(bool removeCountryCode, bool removeAreaCode)
        {
            return new ConversionNumbers.AreaCodesConf {
                InternationalAccessCode = "00", CountryCode = "49", LocalAccessCode = "0", AreaCode = "89",
                RemoveCountryCode = removeCountryCode, RemoveAreaCode = removeAreaCode
            };
        }

        [Fact]
        public void NumbersBecomeDialableWithTheConfiguredAreaCodes()
        {
            var national = Munich(true, false);
            // A local number gets local access and area code in front: 123 45-67 becomes 0 + 89 +
            // 1234567, with spaces and dashes dropped.
            Assert.Equal("0891234567", ConversionNumbers.NumberToDialableFormat("123 45-67", national));
            Assert.Equal("0891234567", ConversionNumbers.NumberToDialableFormat("+49 (89) 1234567", national));
            // Own country, other area: the 0049 prefix is replaced by the local access code,
            // giving 0 + 30 + 1234.
            Assert.Equal("0301234", ConversionNumbers.NumberToDialableFormat("0049 30 1234", national));
            // A foreign country keeps its code behind the international access code; a service
            // code such as *100# passes unchanged.
            Assert.Equal("00441234", ConversionNumbers.NumberToDialableFormat("+44 1234", national));
            Assert.Equal("*100#", ConversionNumbers.NumberToDialableFormat("*100#", national));

            // With both flags set, country and area code both go; with neither, a local number
            // gets the full 00 49 89 prefix.
            Assert.Equal("1234567", ConversionNumbers.NumberToDialableFormat("+49 89 1234567", Munich(true, true)));
            Assert.Equal("0049891234567", ConversionNumbers.NumberToDialableFormat("1234567", Munich(false, false)));

            // the sync compares numbers in this form: one number written three ways is one number
            var a = new Contact { PhoneNumberHome = "+49 89 1234567" };
            var b = new Contact { PhoneNumberHome = "089/1234567" };
            Assert.True(Conversion.PhoneNumbersEquals(a, b, Contact.Fields.PhoneNumberHome, national));
            b.PhoneNumberHome = "1234568";
            Assert.False(Conversion.PhoneNumbersEquals(a, b, Contact.Fields.PhoneNumberHome, national));
        }

        [Fact]
        public void InvalidAreaCodeConfigurationsGiveTheirWrongAc()
        {
            Assert.Equal(ConversionNumbers.WRONG_AC.OK, Munich(true, false).Validate());

            var conf = Munich(true, false);
            conf.InternationalAccessCode = "";
            Assert.Equal(ConversionNumbers.WRONG_AC.InternationalAreaCode, conf.Validate());
            conf = Munich(true, false);
            conf.CountryCode = "";
            Assert.Equal(ConversionNumbers.WRONG_AC.CountryCode, conf.Validate());
            conf = Munich(true, false);
            // A local access code equal to the international one, and an area code written with
            // its local access digit, each give their own error.
            conf.LocalAccessCode = "00";
            Assert.Equal(ConversionNumbers.WRONG_AC.LocalAccessCode, conf.Validate());
            conf = Munich(true, false);
            conf.AreaCode = "089";
            Assert.Equal(ConversionNumbers.WRONG_AC.AreaCode, conf.Validate());
            conf = Munich(true, false);
            // With the telephony manager initialized, the test expects the dialing-rules error
            // although the typed codes are valid.
            conf.UseWindowsDialingRules = true;
            TAPIManager.Initialize();
            Assert.Equal(ConversionNumbers.WRONG_AC.WindowsDialingRulesError, conf.Validate());
        }

        [Fact]
        public void InternalDataBaseKeepsThePairingPerPcFolderAndHandset()
        {
            string root = Path.Combine(Path.GetTempPath(), "qs-idb-" + Guid.NewGuid().ToString("N"));
            try {
                var db = InternalDataBase.GetInstance(root, null);
                var pc = new ContactsManagerID(ContactsManagerType.Outlook2007, "folder-1");
                var hs = ContactsManagerID.Brussel("SERIAL1", HSCodePage.Utf8, false, true, false);

                var first = db.GetContacts(pc, hs);
                Assert.Empty(first);
                Assert.True(first.HSID == hs && first.PCID == pc);
                Assert.Null(db.GetSynchronizationTime(pc, hs));

                var pair = new ContactWithMetaData {
                    HandsetID = "7", PCID = "outlook-42", SynchAction = SynchronisationAction.SYNCH_NULL_ACTION,
                    ConflictResolvePreference = ConflictResolveType.UsePC,
                    InternalPCContact = new Contact { FirstName = "Jane", PhoneNumberCell = "0891234" }
                };
                first.Add(pair);
                db.SaveContacts(first);
                var when = new DateTime(2020, 5, 6, 7, 8, 9);
                db.SetSynchronizationTime(pc, hs, when);

                // The second instance opens the same root, and this handset ID is built only from
                // type and serial, yet it finds the saved pairing.
                var again = InternalDataBase.GetInstance(root, null).GetContacts(pc, new ContactsManagerID(ContactsManagerType.Handset, "SERIAL1"));
                Assert.Single(again);
                // Read back, the list reports version 6, and a null sync action comes back as
                // DoNotSynchronize. The conflict lookup for this pair gives
                // CONFLICT_RESOLVE_ALL_HS.
                Assert.Equal(6, again.Version);
                Assert.Equal("7", again[0].HandsetID);
                Assert.Equal(SynchronisationAction.DoNotSynchronize, again[0].SynchAction);
                Assert.Equal(ConflictResolveType.CONFLICT_RESOLVE_ALL_HS, again.FindContactForConflictResolving("outlook-42", "7"));
                Assert.Equal("0891234", again[0].InternalPCContact.PhoneNumberCell);
                Assert.Equal(when, db.GetSynchronizationTime(pc, hs));

                // Pairings are kept per PC folder: another folder with the same handset starts
                // empty; RemoveHandset drops every pairing of that serial.
                Assert.Empty(db.GetContacts(new ContactsManagerID(ContactsManagerType.Outlook2007, "folder-2"), hs));
                db.RemoveHandset("SERIAL1");
                Assert.Empty(db.GetContacts(pc, hs));
            } finally {
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void HandsetVCardFormatsKeepNumbersInOrderAndMarkThePreferredOne()
        {
            var c = new Contact { FirstName = "Jane", Surname = "Roe", PhoneNumberHome = "111", PhoneNumberHome2 = "222", PhoneNumberHome3 = "333" };
            var card = VersitHelper.MakeVCardFromContact(c, VersitHelper.VCardFormat.ContactMultiFieldsWithEmail, null);
            var back = VersitHelper.MakeContactFromVCard(VersitHelper.vCardFromString(card.ToString()), VersitHelper.VCardFormat.ContactMultiFieldsWithEmail, null);
            // Three home numbers, written as one multi-field card and parsed back, keep their
            // order in the three home slots.
            Assert.Equal(new[] { "111", "222", "333" }, new[] { back.PhoneNumberHome, back.PhoneNumberHome2, back.PhoneNumberHome3 });

            c = new Contact { PhoneNumberHome = "111", PhoneNumberHomePKey = "1", PhoneNumberCell = "999", PhoneNumberCellPKey = "2", PreferredNumberPKey = "2" };
            card = VersitHelper.MakeVCardFromContact(c, VersitHelper.VCardFormat.ContactMultiFields, null);
            back = VersitHelper.MakeContactFromVCard(VersitHelper.vCardFromString(card.ToString()), VersitHelper.VCardFormat.ContactMultiFields, null);
            // The preferred number is kept by its key: key 2 points at the cell number before and
            // after the round trip.
            Assert.Equal("2", back.PreferredNumberPKey);
            Assert.Equal("999", back.PhoneNumberCell);
        }

        [Fact]
        public void CardDatesAndLatinCharsetsReadBackInAnyCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try {
                // fi-FI has date and time patterns unlike the invariant culture, so a
                // culture-bound writer or reader would not round-trip; finally restores the
                // thread's culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
                var card = new vCard { SpecialDate = new DateTime(2000, 1, 2, 12, 30, 0) };
                Assert.Equal(new DateTime(2000, 1, 2, 12, 30, 0), VersitHelper.vCardFromString(card.ToString()).SpecialDate);
            } finally {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The =XX escapes are taken as ISO-8859-1 bytes, as the CHARSET says, so each escape
            // yields one accented letter.
            var latin = VersitHelper.vCardFromString("BEGIN:VCARD\r\nVERSION:2.1\r\nN;CHARSET=ISO-8859-1;ENCODING=QUOTED-PRINTABLE:M=FCller;J=F6rg\r\nEND:VCARD\r\n");
            Assert.Equal("Müller", latin.Surname);
            Assert.Equal("Jörg", latin.FirstName);
            var compact = VersitHelper.vCardFromString("BEGIN:VCARD\r\nVERSION:2.1\r\nN:Berger;Anna\r\nBDAY:19800131\r\nEND:VCARD\r\n");
            Assert.Equal(new DateTime(1980, 1, 31), compact.SpecialDate);
        }
    }
}
