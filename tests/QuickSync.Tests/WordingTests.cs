/*
 * Checks that wording keys give text after the "en" configuration is forced, and that a format key
 * takes its two arguments.
 */
using Oblenia.Wording;
using Xunit;

namespace QuickSync.Tests
{
    public class WordingTests
    {
        [Fact]
        public void KeysReturnTheirTextsAndFormatKeysTakeTheirArguments()
        {
            Settings.ForceConfiguration("en");
            Assert.False(string.IsNullOrEmpty(CommonWording.UI_G_CANCEL_NOAMP));
            Assert.False(string.IsNullOrEmpty(CommonWording.HSUPD_UNKNOWN_ERROR_2));

            // Both arguments, 3 and 17, must show up in the formatted text.
            var text = string.Format(CommonWording.UI_SYNC_CONTACTS, 3, 17);
            Assert.Contains("3", text);
            Assert.Contains("17", text);
        }
    }
}
