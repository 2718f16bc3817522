/*
 * Checks that ObleniaMessageBox, given the setting that controls it, stores the inverse of its
 * checkbox once OK is pressed. Both checkbox states are tried, each starting with the setting
 * equal to that state.
 */
using System.Windows.Forms;
using Xunit;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class MessageBoxTests
    {
        [Fact]
        public void DoNotShowAgainClearsTheSettingThatShowsTheMessage()
        {
            Oblenia.Wording.Settings.ForceConfiguration("en");
            foreach (bool tick in new[] { true, false })
            {
                AppSettings.Default.AreaCodesDisclaimerDoNotShowAgain = tick;
                // Registered before Show, because Show blocks until the box closes; the handler
                // ticks the checkbox and presses OK.
                Ui.WhenShown<ObleniaMessageBox>(box =>
                {
                    Ui.Find<CheckBox>(box).Checked = tick;
                    box.AcceptButton.PerformClick();
                });

                DialogResult result = ObleniaMessageBox.Show(null, "disclaimer", "caption", ObleniaMessageBox.Buttons.OK,
                    MessageBoxIcon.Asterisk, AppSettings.Enum.AreaCodesDisclaimerDoNotShowAgain);

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(!tick, AppSettings.Default.AreaCodesDisclaimerDoNotShowAgain);
            }
        }
    }
}
