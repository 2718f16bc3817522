/*
 * Each test makes a ProgramRun and calls Scenario methods that prepare the devices file and
 * settings. Those methods also register Ui.WhenShown handlers, which act in the program's windows
 * and close them. Start then runs Main until those closings end it, and the test asserts on the
 * fields the handlers filled. Scenario derives from MarshalByRefObject, so the test reaches it
 * through a proxy while its code runs in the program's domain. Tests that need a handset pair this
 * with a HandsetStandIn.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using InternalDB;
using InternalDB.Interfaces;
using Oblenia.Wording;
using Xunit;
using ZALRIRO.Structs;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    /// <summary>
    /// The program started as a user starts it (QuickSync.exe's Main), driven through its windows against the handset
    /// stand-in. Program keeps its state in statics and names the thread it runs on, so each start gets an application
    /// domain and a thread of its own, as a process of its own would.
    /// </summary>
    [Collection("WinForms")]
    public class StartTests
    {
        /// <summary>A start of the program; its Scenario, made in the program's domain, drives the windows.</summary>
        private sealed class ProgramRun : IDisposable
        {
            /// <summary>
            /// The program's statics live in this domain; Dispose unloads it, discarding them
            /// before the next start.
            /// </summary>
            private readonly AppDomain _domain;
            public readonly Scenario Scenario;

            public ProgramRun()
            {
                // Copies the test domain's setup but loads from the build folder, where
                // QuickSync.exe and its libraries sit.
                AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
                setup.ApplicationBase = HandsetStandIn.TestDir;
                _domain = AppDomain.CreateDomain("QuickSync", null, setup);
                // The Scenario's constructor, settings and handlers run in the new domain and
                // reach the program's statics; the test holds only a proxy.
                Scenario = (Scenario)_domain.CreateInstanceAndUnwrap(typeof(Scenario).Assembly.FullName, typeof(Scenario).FullName);
            }

            public void Start()
            {
                // Join returns only when Main returns, so each scenario must close every window it
                // lets the program open.
                var main = new Thread(() => _domain.ExecuteAssembly(Path.Combine(HandsetStandIn.TestDir, "QuickSync.exe")));
                main.Start();
                main.Join();
                // Runs in the program's domain through the proxy, so the devices files named by
                // that domain's Paths are removed.
                Scenario.DeleteProfiles();
            }

            public void Dispose()
            {
                AppDomain.Unload(_domain);
            }
        }

        /// <summary>What the user does in the program's windows, and what they showed.</summary>
        public class Scenario : MarshalByRefObject
        {
            /// <summary>
            /// Filled by the window handlers during Start and read by the test afterwards.
            /// </summary>
            public string[] Profiles, Added, Left, Opened;
            public string DeviceWindow, PinKept;
            public int Buttons;
            public bool SyncForgotten, WarnedNoTelephony;

            public Scenario()
            {
                // A known start: no profiles, no last used device, the disclaimer shown, and
                // progress windows closing on success.
                DeleteProfiles();
                AppSettings.Default.LastUsedDevice = "";
                AppSettings.Default.AreaCodesDisclaimerDoNotShowAgain = false;
                AppSettings.Default.CloseProgressWindowOnSuccess = true;
            }

            public void DeleteProfiles()
            {
                File.Delete(Paths.DevicesStorageFileName);
                File.Delete(Paths.DevicesStorageFileName + ".bak");
            }

            /// <summary>
            /// Depth first, in Controls order; a control is yielded before its own children.
            /// </summary>
            private static IEnumerable<T> All<T>(Control root) where T : Control
            {
                foreach (Control c in root.Controls)
                {
                    if (c is T)
                        yield return (T)c;
                    foreach (T below in All<T>(c))
                        yield return below;
                }
            }

            private static string[] SerialsShown(FormProfiles profiles)
            {
                return All<TileDeviceThumb>(profiles).Select(t => t.Device.SerialNumber).ToArray();
            }

            /// <summary>
            /// Reads the devices file back, so it reflects what the program saved rather than what
            /// it shows.
            /// </summary>
            private static string[] SerialsStored()
            {
                var stored = new UniqueDevices();
                stored.Deserialize(Paths.DevicesStorageFileName);
                return stored.GetKnownDevicesCopy().Select(d => d.SerialNumber).ToArray();
            }

            private static Button ButtonOf(Control root, string text)
            {
                // Matches the trimmed button text; First throws if no button has it.
                return All<Button>(root).First(b => b.Text.Trim() == text);
            }

            /// <summary>The stand-in as the last used profile: the program opens its window at start.</summary>
            private static void LastUsed(string serial, string url)
            {
                var stored = new UniqueDevices();
                stored.AddOrMerge(new Device { SerialNumber = serial, ProductName = "SL400H", FriendlyName = "Desk", Url = url, LastConnectionState = ConnSt.Success });
                stored.Serialize(Paths.DevicesStorageFileName);
                AppSettings.Default.LastUsedDevice = serial;
            }

            /// <summary>
            /// Stores one profile per serial in the given order, then records the serials the
            /// profiles window shows and closes it.
            /// </summary>
            public void CloseProfilesOf(params string[] serials)
            {
                var stored = new UniqueDevices();
                foreach (string serial in serials)
                    stored.AddOrMerge(new Device { SerialNumber = serial, ProductName = "SL400H", FriendlyName = serial, Url = "oblenia-ip://127.0.0.1:1", LastConnectionState = ConnSt.Success });
                stored.Serialize(Paths.DevicesStorageFileName);
                Ui.WhenShown<FormProfiles>(profiles =>
                {
                    Profiles = SerialsShown(profiles);
                    profiles.Close();
                });
            }

            /// <summary>With the profiles open, a second start dials: the running program warns that no telephony window is open.</summary>
            public void DialFromASecondStart(string number)
            {
                var stored = new UniqueDevices();
                stored.AddOrMerge(new Device { SerialNumber = "CL1", ProductName = "SL400H", FriendlyName = "CL1", Url = "oblenia-ip://127.0.0.1:1", LastConnectionState = ConnSt.Success });
                stored.Serialize(Paths.DevicesStorageFileName);
                // Once the profiles window is up, a second QuickSync process is started with a
                // dial command. The timer closes the window after 30 s if no warning arrives, so
                // the run still ends.
                Ui.WhenShown<FormProfiles>(profiles =>
                {
                    var giveUp = new System.Windows.Forms.Timer { Interval = 30000, Enabled = true };
                    giveUp.Tick += delegate { giveUp.Stop(); profiles.Close(); };
                    string exe = Path.Combine(HandsetStandIn.TestDir, "QuickSync.exe");
                    // Disposing the Process object only releases this side's handle; the started
                    // process keeps running.
                    Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" dial " + number) { UseShellExecute = false }).Dispose();
                });
                Ui.WhenShown<ObleniaMessageBox>(box =>
                {
                    // True when the box's first Label contains the no-telephony-profile wording.
                    WarnedNoTelephony = Ui.Find<Label>(box).Text.Contains(CommonWording.UI_CTI_NO_CTI_PROFILE);
                    box.Close();
                    // Closing the one open profiles window lets Main return; Single throws if
                    // there is not exactly one.
                    Application.OpenForms.OfType<FormProfiles>().Single().Close();
                });
            }

            /// <summary>
            /// Records a sync time between the PC contacts and this handset, so the removal can be
            /// checked for clearing it. Nested handlers then follow the windows in turn: profiles,
            /// search, manual TCP connect with the PIN, the device window, back to profiles, and
            /// removal confirmed with Yes.
            /// </summary>
            public void AddOverTcpUseAndRemove(string serial, int port, string pin)
            {
                var pc = new ContactsManagerID(ContactsManagerType.WAB, "Contacts");
                var handset = new ContactsManagerID(ContactsManagerType.Handset, serial);
                InternalDataBase db = InternalDataBase.GetInstance(Paths.DataRoot, null);
                db.SetSynchronizationTime(pc, handset, DateTime.Now);
                Ui.WhenShown<FormProfiles>(profiles =>
                {
                    // what the Connect button of the TCP tab's manual connection does; the handset asks for its System PIN
                    Ui.WhenShown<FormSearchLive>(search =>
                    {
                        // Registered before TriggerManualConnect, which leads to the PIN prompt.
                        Ui.WhenShown<FormTcpAuth>(auth =>
                        {
                            Ui.Find<TextBox>(auth).Text = pin;
                            auth.AcceptButton.PerformClick();
                        });
                        Ui.Find<ConnectionMethodTabSelect>(search).TriggerManualConnect(ZALRIRO.UI.Products.ConnectionInterface.TCP, "127.0.0.1:" + port);
                    });
                    // Clicked after the search handler is in place, since the click opens the
                    // search window.
                    Ui.Find<Button>(profiles, "_btnAddAnother").PerformClick();
                });
                Ui.WhenShown<FormSingleDevice>(device =>
                {
                    DeviceWindow = device.Text;
                    // Reads the PIN the program stored in this serial's connection settings.
                    PinKept = new UserActionConfig.Connection(serial).SystemPIN;
                    Buttons = All<ButtonDeviceAction>(device).Count();
                    Added = SerialsStored();
                    // Registered before Back is clicked, so the profiles window that Back brings
                    // up is handled.
                    Ui.WhenShown<FormProfiles>(profiles =>
                    {
                        // Registered before the remove request, whose confirmation box it answers
                        // with Yes.
                        Ui.WhenShown<ObleniaMessageBox>(box => ButtonOf(box, CommonWording.UI_G_YES).PerformClick());
                        All<TileDeviceThumb>(profiles).Single(t => t.Device.SerialNumber == serial).RiseItemRemoveRequest();
                        // Serials still shown followed by serials still stored; empty only if the
                        // profile is gone from both.
                        Left = SerialsShown(profiles).Concat(SerialsStored()).ToArray();
                        // A null sync time for the pair means the removal also cleared it from the
                        // internal database.
                        SyncForgotten = db.GetSynchronizationTime(pc, handset) == null;
                        profiles.Close();
                    });
                    Ui.Find<ToolStrip>(device).Items["_gTsbBack"].PerformClick();
                });
            }

            /// <summary>Counts the job buttons of the device window; with clickEach clicks them and notes what they open.</summary>
            public void OpenDeviceWindow(string serial, string url, bool clickEach)
            {
                // Making the profile the last used one is what opens its device window at start.
                LastUsed(serial, url);
                Ui.WhenShown<FormSingleDevice>(device =>
                {
                    ButtonDeviceAction[] actions = All<ButtonDeviceAction>(device).ToArray();
                    Buttons = actions.Length;
                    var opened = new List<string>();
                    // the telephony window has its own tests (TelephonyWindowTests): a second CTI in this process is left out
                    foreach (ButtonDeviceAction b in clickEach ? actions.Where(a => a.Button.Text.Trim() != CommonWording.UI_M_CTI) : new ButtonDeviceAction[0])
                    {
                        // One handler per button, registered before its click; it records the
                        // opened form's type name and closes it.
                        Ui.WhenShown<ObleniaFormTT>(job =>
                        {
                            opened.Add(job.GetType().Name);
                            job.Close();
                        }, true);
                        b.Button.PerformClick();
                    }
                    Opened = opened.ToArray();
                    // Closing the device window ends the run.
                    device.Close();
                });
            }
        }

        [Fact]
        public void StartShowsTheProfilesOfDevicesXmlGz()
        {
            using (var run = new ProgramRun())
            {
                run.Scenario.CloseProfilesOf("ST1", "ST2");
                run.Start();
                // Both stored profiles are shown, in the order they were stored.
                Assert.Equal(new[] { "ST1", "ST2" }, run.Scenario.Profiles);
            }
        }

        [Fact]
        public void HandsetAddedOverTcpIsUsedAndRemovedFromDevicesXmlGzAndTheInternalDatabase()
        {
            using (var hs = new HandsetStandIn("serial=ADD7", "product=SL400H", "dectName=Kitchen", "pin=1234"))
            using (var run = new ProgramRun())
            {
                run.Scenario.AddOverTcpUseAndRemove("ADD7", hs.Port, "1234");
                run.Start();
                Assert.Equal("Kitchen", run.Scenario.DeviceWindow);
                Assert.Equal("1234", run.Scenario.PinKept); // the next start connects with it
                Assert.Equal(5, run.Scenario.Buttons); // the data backup too: the window's probe uses the stored PIN
                Assert.Equal(new[] { "ADD7" }, run.Scenario.Added);
                Assert.Empty(run.Scenario.Left);
                Assert.True(run.Scenario.SyncForgotten);
            }
        }

        [Fact]
        public void DeviceWindowHasAButtonPerFeatureAndEachOpensItsForm()
        {
            // the handset reports no memory dump: no data backup
            using (var hs = new HandsetStandIn("serial=DW1", "product=SL400H", "features=CTI"))
            using (var run = new ProgramRun())
            {
                run.Scenario.OpenDeviceWindow("DW1", hs.Url, false);
                run.Start();
                // Four job buttons without DUMP, against five when the data backup is offered.
                Assert.Equal(4, run.Scenario.Buttons);
            }

            using (var hs = new HandsetStandIn("serial=DW2", "product=SL400H", "features=CTI,DUMP"))
            using (var run = new ProgramRun())
            {
                run.Scenario.OpenDeviceWindow("DW2", hs.Url, true);
                run.Start();
                // Every button except telephony, each opening its own form, in the device window's
                // button order.
                Assert.Equal(new[] { "FormContactSynch", "FormFileExplorer", "FormFirmwareUpdate", "FormHandsetImage" }, run.Scenario.Opened);
            }
        }

        [Fact]
        public void SecondStartWithADialWarnsWhenNoTelephonyWindowIsOpen()
        {
            using (var run = new ProgramRun())
            {
                run.Scenario.DialFromASecondStart("123");
                run.Start();
                Assert.True(run.Scenario.WarnedNoTelephony);
            }
        }
    }
}
