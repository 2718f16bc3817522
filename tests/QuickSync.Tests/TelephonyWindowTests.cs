/*
 * Covers FormTelephony opened against a HandsetStandIn: dialing rules shown on start, dialing from
 * the window, an incoming call answered from its popup, and battery and signal warnings. The
 * constructor loads products and area codes and fills two private static fields of ZALRIRO.Program
 * by reflection. Dispose clears those fields and the synchronization context. Open connects to the
 * handset, arms the handler that confirms the dialing-rules box, shows the form and pumps messages
 * until that box has been handled. The tests then type handset events or call the form and read
 * its log list and the handset's AT log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melvinor.Protocols.AT.Struct;
using Melvinor.Threading;
using Oblenia.Middleware;
using Oblenia.Wording;
using Xunit;
using ZALRIRO.Structs;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    /// <summary>
    /// The telephony window as the device window opens it over the handset stand-in: showing it turns CTI on
    /// (ViewTelephony.Initialize); callers are looked up in the Outlook stand-in's folder "Callers".
    /// </summary>
    [Collection("Outlook sources")]
    public class TelephonyWindowTests : IDisposable
    {
        /// <summary>
        /// Goes into Program's "ntIcon" field in the constructor. Dispose clears that field before
        /// disposing the icon, so the field never points at a disposed icon.
        /// </summary>
        private readonly NotifyIcon _tray = new NotifyIcon();
        /// <summary>
        /// Set by the message-box handler that Open arms. It stays null until the dialing-rules box
        /// has been shown, which is the condition Open waits on.
        /// </summary>
        private string _disclaimer;
        /// <summary>
        /// Filled only when Open runs with warned true: the progress window's log texts, taken just
        /// before that window is closed.
        /// </summary>
        private List<string> _progress;

        public TelephonyWindowTests(OutlookSources sources)
        {
            DeviceTests.LoadProducts();
            TelephonyTests.AreaCodesOfMunich();
            // what Program.RunApplication sets up: the wording's culture, the profiles, which a connection updates, and the tray icon
            Oblenia.Wording.Settings.AutoConfiguration();
            // A new UniqueDevices for each test instance, so devices added in one test do not
            // carry into the next.
            Program("Devices", new UniqueDevices());
            Program("ntIcon", _tray);
        }

        public void Dispose()
        {
            // Removes the context Open installs, so later tests do not post work to this test's
            // message loop.
            ThreadUtils.SynchronizationContext = null;
            Program("Devices", null);
            Program("ntIcon", null);
            _tray.Dispose();
        }

        private static void Program(string field, object value)
        {
            // GetField returns null for a name that does not exist, so a misspelt field fails here
            // with a NullReferenceException.
            typeof(ZALRIRO.Program).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        private static List<string> Log(Control c)
        {
            // Texts of the items in the first LogListView below c, in list order. If there is no
            // such list, Find returns null and this line throws.
            return Ui.Find<LogListView>(c).Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
        }

        /// <summary>Opens the window and waits until CTI is on and the dialing rules were shown and confirmed.</summary>
        private FormTelephony Open(HandsetStandIn hs, bool warned = false)
        {
            Device d = DeviceFinderTcp.FastGetDeviceSafe("127.0.0.1:" + hs.Port, null);
            var source = new UserActionConfig.ContactSource(d.SerialNumber);
            source.Provider = "melvinor.gds.contactsource.outlook";
            source.Folder = "CTI";
            AppSettings.Default.AreaCodesDisclaimerDoNotShowAgain = true;
            // Armed before the form is shown. On the first idle with a visible ObleniaMessageBox,
            // it stores the text of the box's first Label and clicks its accept button to confirm
            // the dialing rules.
            Ui.WhenShown<ObleniaMessageBox>(box => { _disclaimer = Ui.Find<Label>(box).Text; ((Button)box.AcceptButton).PerformClick(); });

            // Work that FormTelephony posts through ThreadUtils runs only while this thread pumps
            // messages, which PumpUntil does.
            ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();  // the UI's, on the test's thread
            var form = new FormTelephony(d);
            if (warned)
            {
                // warnings keep the progress window open: the user reads them and closes it once CTI is on
                EventHandler idle = null;
                // Runs on each idle until a progress window is open and the form's log holds the
                // CTI-enabled line. It then unsubscribes itself so it acts once, and copies the
                // progress log before Close.
                idle = delegate
                {
                    FormProgress fp = Application.OpenForms.OfType<FormProgress>().FirstOrDefault();
                    if (fp == null || !Log(form).Contains(CommonWording.UI_CTI_ENABLED))
                        return;
                    Application.Idle -= idle;
                    _progress = Log(fp);
                    fp.Close();
                };
                Application.Idle += idle;
            }
            form.Show();
            // The only condition is that the dialing-rules box was handled; 30 seconds allows for
            // connecting to the handset and turning CTI on.
            Assert.True(Ui.PumpUntil(() => _disclaimer != null, 30000), "CTI did not come on");
            return form;
        }

        [Fact]
        public void CtiOnShowsTheDialingRulesAndDialsFromTheWindowInTheDialableForm()
        {
            using (var hs = new HandsetStandIn("serial=CTI1"))
            using (FormTelephony form = Open(hs))
            {
                // The expected text has a no-break space (U+00A0) between the country code and the
                // bracketed area code, so an ordinary space would not match.
                Assert.Contains("+49\u00A0(89)", _disclaimer);
                Assert.Contains(CommonWording.UI_CTI_ENABLED, Log(form));

                // Example: "+49 30 9876543" goes out as "0309876543". The +49 prefix becomes a
                // leading 0 and the spaces are dropped. The same string must appear in the
                // handset's ATD line and in the window's dialing log entry.
                form.UA_Dial("+49 30 9876543");
                hs.WaitFor(l => l == "AT> ATD0309876543");
                Assert.Contains(string.Format(CommonWording.UI_CTI_DIALING, "0309876543"), Log(form));
            }
        }

        [Fact]
        public void IncomingCallShowsTheCallerFromTheContactSourceAndIsAnsweredFromThePopup()
        {
            using (var hs = new HandsetStandIn("serial=CTI2"))
            using (FormTelephony form = Open(hs))
            {
                // The handset reports a ring from 0891234567. The window must look the number up
                // and show a popup with the caller's name.
                hs.Type("ring 0891234567");
                IncomingCallPopupForm popup = null;
                // The assignment inside the condition keeps the popup for the asserts below. The
                // wait covers the name label as well as the popup, so the lookup has time to
                // finish after the popup opens.
                Assert.True(Ui.PumpUntil(() => (popup = Application.OpenForms.OfType<IncomingCallPopupForm>().FirstOrDefault()) != null
                    && Ui.Find<Label>(popup, "_infoCnip").Text == "Anna Berger", 15000));
                Assert.Equal("0891234567", Ui.Find<Label>(popup, "_infoClip").Text);
                Assert.Contains(string.Format(CommonWording.UI_CTI_INCOMING_CALL_W_NUMBER, "0891234567"), Log(form));

                // Control.OnClick is protected, so it is invoked by reflection to run the button's
                // click handlers as a user click would. The handset must then receive ATA.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Ui.Find<FancyButton>(popup, "_btnOffHook"), new object[] { EventArgs.Empty });
                hs.WaitFor(l => l == "AT> ATA");
            }
        }

        [Fact]
        public void BatteryAndSignalOfTheHandsetShowInTheWindowAndWarnWhenLow()
        {
            // The handset starts with the battery and signal options given here. The expected
            // control state below, discharging at 15, is what these options must produce in the
            // window.
            using (var hs = new HandsetStandIn("serial=CTI3", "battery=2,15", "signal=0,99"))
            using (FormTelephony form = Open(hs, true))
            using (var expected = new Battery())
            {
                // The images are compared by reference, so a separate Battery set to the same
                // state must hand out the same image object as the window's control.
                Battery battery = Ui.Find<Battery>(form);
                // The low-battery and out-of-range warnings appear only in the progress window's
                // log. The may-not-work line goes to the window's own log.
                Assert.Contains(CommonWording.UI_CTI_WRN_LOWBATTERY, _progress);
                Assert.Contains(CommonWording.UI_CTI_WRN_NOTINRANGE, _progress);
                Assert.Contains(CommonWording.UI_CTI_WRN_MAYNOTWORK, Log(form));
                expected.SetState(new BatteryState { State = BatteryState.StateEnum.Discharging, Value = 15 });
                Assert.Same(expected.BackgroundImage, battery.BackgroundImage);

                // the view asks for the battery in its round of pings
                hs.Type("battery 1,50");
                expected.SetState(new BatteryState { State = BatteryState.StateEnum.Charging, Value = 50 });
                // Up to 30 seconds, because the new battery state arrives only with the view's
                // next ping round.
                Assert.True(Ui.PumpUntil(() => battery.BackgroundImage == expected.BackgroundImage, 30000));
            }
        }
    }
}
