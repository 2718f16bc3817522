/*
 * For each value, presets the opposite, opens FormSettings and waits for its application page. It
 * sets _cbCloseOnFinish to the value, closes the form, and reloads the settings from storage. The
 * reloaded value must match, which requires closing the form to save it.
 */
using System.Windows.Forms;
using Xunit;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class SettingsDialogTests
    {
        [Fact]
        public void ApplicationPageSavesCloseOnSuccess()
        {
            Oblenia.Wording.Settings.ForceConfiguration("en");
            foreach (bool value in new[] { false, true })
            {
                AppSettings.Default.CloseProgressWindowOnSuccess = !value;
                using (var form = new FormSettings(null))
                {
                    form.Show();
                    Assert.True(Ui.PumpUntil(() => Ui.Find<ViewSettApplication>(form) != null));
                    var page = Ui.Find<ViewSettApplication>(form);
                    Assert.True(page.Visible);
                    // Marking the page's type must bold its page button's font.
                    form.Mark(typeof(ViewSettApplication));
                    Assert.True(Ui.Find<ButtonSettingsPage>(form).Button.Font.Bold);

                    Ui.Find<CheckBox>(page, "_cbCloseOnFinish").Checked = value;
                    form.Close();
                }
                // Reload drops the in-memory values and reads the stored ones, so only a value
                // saved on close survives.
                AppSettings.Default.Reload();

                Assert.Equal(value, AppSettings.Default.CloseProgressWindowOnSuccess);
            }
        }
    }
}
