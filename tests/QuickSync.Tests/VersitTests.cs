/*
 * Checks that the Versit vCard parser reads typed phone numbers, folded lines and quoted-printable
 * UTF-8 values. It also checks that a card written back out parses to the same fields, and that a
 * byte export of several cards yields each card in order.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using static Melvinor.Data.Format.Versit;

namespace QuickSync.Tests
{
    public class VersitTests
    {
        /// <summary>
        /// Runs the parser over the text and builds a vCard from its result; both the first parse
        /// and the reparse go through here.
        /// </summary>
        private static vCard Parse(string text)
        {
            return new vCard(new vParser().ParseStreamReader(new StringReader(text), null));
        }

        [Fact]
        public void CardWithTypedNumbersFoldedLineAndQuotedPrintableSurvivesWriteAndParse()
        {
            var text = "BEGIN:VCARD\r\nVERSION:2.1\r\n" +
                       "N;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:M=C3=BCller;J=C3=BCrgen\r\n" +
                       "TEL;HOME:+49 89 1234\r\nTEL;WORK:+49 89 5678\r\nTEL;CELL:+49 172 9999\r\n" +
                       "NOTE:a note that is folded\r\n  over two lines\r\n" +
                       "END:VCARD\r\n";

            var card = Parse(text);
            Assert.Equal("Müller", card.Surname);
            Assert.Equal("Jürgen", card.FirstName);
            Assert.Equal("+49 89 1234", card.PhoneNumberHome);
            Assert.Equal("+49 89 5678", card.PhoneNumberWork);
            Assert.Equal("+49 172 9999", card.PhoneNumberCell);
            // Unfolding drops the line break and one leading space of the continuation, so
            // "folded\r\n  over" becomes "folded over".
            Assert.Equal("a note that is folded over two lines", card.Note);

            var again = Parse(card.ToString(Encoding.UTF8));
            Assert.Equal(card.Surname, again.Surname);
            Assert.Equal(card.FirstName, again.FirstName);
            Assert.Equal(card.PhoneNumberHome, again.PhoneNumberHome);
            Assert.Equal(card.PhoneNumberWork, again.PhoneNumberWork);
            Assert.Equal(card.PhoneNumberCell, again.PhoneNumberCell);
            Assert.Equal(card.Note, again.Note);

            // an export of several cards gives every card
            var cards = vCardCollection.FromBytes(Encoding.UTF8.GetBytes(text + "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Roe;Jane\r\nEND:VCARD\r\n"));
            // The second card has no CHARSET or ENCODING, so its plain surname must come through
            // beside the decoded one.
            Assert.Equal(new[] { "Müller", "Roe" }, cards.Select(c => c.Surname));
        }
    }
}
