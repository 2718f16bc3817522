/*
 * Runs a Windows Forms desktop application for managing handsets as a single instance per machine,
 * using a global named mutex. A second launch sends its command line to the window of the first
 * instance and exits. RunApplication initialises settings, contact providers, TAPI, Bluetooth and
 * the saved device list behind a splash screen. It then wires the firmware and software web
 * checkers and drives a loop of profile selection and device forms from the main form's Load
 * handler. The static fields Devices, ntIcon and miIconCallback are assigned during
 * RunApplication, so the members that use them only work once startup has reached those points.
 * CreateFileReport separately packs the application's data files into a gzipped tar in the temp
 * folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO.Compression;

using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.IO.Bluetooth;
using Melvinor.Devices;
using Melvinor.Threading;
using Oblenia.Middleware;
using Oblenia.Middleware.Contacts;
using Oblenia.Firmware;
using Oblenia.Wording;
using ZALRIRO.UI;
using ZALRIRO.Structs;
using InternalDB;
using Melvinor.UI;

namespace ZALRIRO
{
    /// <summary>
    /// Holds process-wide state shared by the UI: the device list, the tray icon and its balloon
    /// callback, the image caches and the two web checkers.
    /// </summary>
    static class Program
    {
        public static Logger Log = new Logger( "GUI" );
        /// <summary>
        /// Same character ForwardCommandLine uses when it joins the arguments it sends to the
        /// running instance.
        /// </summary>
        public const char COMMANDLINE_SEPARATOR = '|';

        /// <summary>
        /// The Global\ prefix puts the mutex in the machine-wide namespace, so a launch from any
        /// session finds the instance already running.
        /// </summary>
        public const string GUID_APP_SINGLE_INSTANCE_GUARD = @"Global\A2907A9C-63D7-474e-ADA6-EA910EF1493F";

        public const string GUID_APP_REVEAL = "2698b1fc-24e2-4915-969f-ff64ca0cf461";
        public const string GUID_APP_KILL_MESSAGE = "9DCAFCFE-EAD9-4cdf-8B9F-E6D40C26B48E";

        static Oblenia.Middleware.ImageCache _imageCache;
        public static Oblenia.Middleware.ImageCache ImageCache
        {
            get
            {
                // Created on first access from the application folder; every later read returns
                // that same instance.
                return _imageCache ?? ( _imageCache = new Oblenia.Middleware.ImageCache( ZALRIRO.UI.Paths.AppPath ) );
            }
        }

        static Oblenia.Middleware.ImageCache _productImageCache; /* accessible from UI */
        public static Oblenia.Middleware.ImageCache ProductImageCache
        {
            get
            {
                // Opens Media/Products/products.tar under the application folder on first access.
                // If the open throws, the field stays null and the next access tries again.
                return _productImageCache
                    ?? ( _productImageCache = new Oblenia.Middleware.ImageCache( 
                            new Melvinor.IO.TarDumbStream( File.OpenRead( Path.Combine( ZALRIRO.UI.Paths.AppRelativeMakeAbsolute( "Media/Products" ), "products.tar" ) )
                    ) ));
            }
        }

        /// <summary>
        /// Both checkers exist from type initialisation. Their NtTimeEvent handlers are attached in
        /// RunApplication, and they are started only when the main form loads.
        /// </summary>
        public static Oblenia.Firmware.FirmwareWebChecker FirmwareWebChecker = new Oblenia.Firmware.FirmwareWebChecker();
        public static Oblenia.Middleware.SoftwareWebChecker SoftwareWebChecker = new Oblenia.Middleware.SoftwareWebChecker();

        /// <summary>
        /// Null until RunApplication creates and loads it. SerializeDevices, FindDeviceBySerial and
        /// RemoveDeviceFromProfiles dereference it without a check, so they must not run before
        /// that point.
        /// </summary>
        static private ZALRIRO.Structs.UniqueDevices Devices;

        public static void SerializeDevices()
        {
            // Writes the whole current list to the device storage file; RemoveDeviceFromProfiles
            // calls this after every removal.
            Devices.Serialize( ZALRIRO.UI.Paths.DevicesStorageFileName );
        }

        /// <summary>
        /// Removes the device by serial number first. Only if nothing matched by serial does it
        /// fall back to the Bluetooth address, when one is set. s ends up as the key that was used:
        /// serial "A1" removes entries under "A1"; an empty serial with address "X" removes under
        /// "X". The device file, the internal database handset and the user action config are then
        /// updated in that order.
        /// </summary>
        static public void RemoveDeviceFromProfiles(ZALRIRO.Structs.Device d)
        {
            bool wasSerialNumber = Devices.RemoveBySerial( d.SerialNumber );
            var s = d.SerialNumber;
            if(wasSerialNumber)
            {
                // Clears the per-device user action entry stored under this serial.
                UserActionConfig.Data.@set[d.SerialNumber] = null;
            }
            else if (!string.IsNullOrEmpty(d.BthAddr))
            {
                s = d.BthAddr;
                Devices.RemoveByBluetooth( d.BthAddr );
                UserActionConfig.Data.@set[d.BthAddr] = null;
            }
            SerializeDevices();
            // The same key s is passed here, so the internal database entry removed is the one the
            // list removal matched.
            var idb = InternalDataBase.GetInstance( ZALRIRO.UI.Paths.DataRoot, null );
            idb.RemoveHandset( s );
            UserActionConfig.Serialize();
        }

        public static ZALRIRO.Structs.Device FindDeviceBySerial(string serial)
        {
            return Devices.FindBySerial(serial);
        }

        public static bool IsKnownDevice(string serial)
        {
            // Returns false while the device list does not exist yet, so this is callable earlier
            // than FindDeviceBySerial.
            if(Devices == null) return false;
            return FindDeviceBySerial(serial) != null;
        }

        /// <summary>
        /// Created in RunApplication just before the main form is shown; the notification methods
        /// below need it to exist.
        /// </summary>
        static NotifyIcon ntIcon;
        /// <summary>
        /// Action for the balloon currently shown. It is cleared when the balloon closes and run,
        /// with exceptions suppressed, when the balloon is clicked.
        /// </summary>
        static MethodInvoker miIconCallback;

        public static void ShowNotificationBaloon( string topic, string text, ToolTipIcon icon, MethodInvoker miCallback )
        {
            // Replaces any earlier pending callback, so only the most recent balloon's click
            // action can run.
            miIconCallback = miCallback;
            // Timeout is given in milliseconds: 10 * 1000 asks for ten seconds.
            ntIcon.ShowBalloonTip( 10 * 1000, topic, text, icon );
        }

        public static void SetNotificationIcon(NtIcon icon)
        {
            switch (icon)
            {
                case NtIcon.App:
                    // Builds the application icon at a 12x12 size.
                    ntIcon.Icon = new Icon(ZALRIRO.UI.Properties.Resources.ApplicationIcon, new Size(12, 12));
                    break;
                case NtIcon.Cti:
                    // Converts the CTI tray bitmap to an icon through its native icon handle.
                    ntIcon.Icon = Icon.FromHandle(ZALRIRO.UI.Properties.Resources.cti_tray.GetHicon());
                    break;
                // Any other value leaves the current tray icon unchanged.
                default:
                    break;
            }
        }

        public enum NtIcon
        {
            App = 0,
            Cti = 1,
        }

        public static void ValidateContactProvider()
        {
            // Same provider launch, with the same argument, as the contacts thread started in
            // RunApplication.
            OutlookContactManager.LaunchProvider(false);
        }


        /// <summary>
        /// STAThread is needed for Windows Forms and its COM-based dialogs. Every exception
        /// reaching the outer catch is swallowed, so the process simply ends.
        /// </summary>
        [STAThread] static void Main(string[] args)
        {
            try
            {
                Melvinor.Devices.DeviceCommandAT.ForceTimeoutAsERROR = true;

                var ver = Assembly.GetEntryAssembly().GetName().Version;
                Network.UserAgent = string.Format("MelvinorQuickSync/{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);

                bool isNewInstance = false;
                try
                {
                    // The using keeps the mutex held until RunApplication returns, so the guard
                    // covers the whole application lifetime.
                    using (var instanceGuard = new GlobalMutex(true, GUID_APP_SINGLE_INSTANCE_GUARD, out isNewInstance))
                    {
                        if (isNewInstance)
                        {
                            // A first argument of exactly "startup" marks a launch made at system
                            // start.
                            bool isRunAtStartup = (args.Length > 0 && args[0] == "startup");

                            bool isAppAtStartupAllowed = ZALRIRO.UI.Properties.Settings.Default.RunAppAtSysStart;

                            // The flag is set even when the launch is then refused below.
                            if (isRunAtStartup != false)
                                _isRunFromStartup = true;

                            // An automatic launch with the setting turned off ends quietly, and
                            // disposing the using releases the mutex.
                            if (isRunAtStartup && !isAppAtStartupAllowed)
                            {
                                return;
                            }
                            else
                                RunApplication();
                        }
                        else
                        {
                            try
                            {
                                // Any failure while forwarding is ignored; the second instance
                                // just exits.
                                ForwardCommandLine();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // Raised when the named mutex exists but cannot be opened with the requested
                    // access, so another instance is reported to the user.
                    ObleniaMessageBox.Show(CommonWording.UI_TEXT_ANOTHERINSTANCESTARTED);
                }
            }

            catch { }
        }

        /// <summary>
        /// Index 0 of GetCommandLineArgs is the program path, so nothing is sent unless at least
        /// one real argument exists. ["app.exe","a","b"] is sent as "app.exe|a|b", path included.
        /// </summary>
        private static void ForwardCommandLine()
        {
            string[] args = Environment.GetCommandLineArgs();

            // Finds the running instance by the main form's window caption.
            IntPtr target = Microsoft.WinApi.FindWindow(null, ProgramForm.GlobalCaption);
            if(args.Length > 1)
            {
                string cl = String.Join( '|'.ToString(), args );
                Microsoft.WinApi.SendString(target, cl);
            }
        }

        /// <summary>
        /// Set only by Main before RunApplication runs, and read later while deciding whether to
        /// start CTI.
        /// </summary>
        static bool _isRunFromStartup = false;
        public static bool IsRunFromStartup
        {
            get
            {
                return _isRunFromStartup;
            }
        }

        /// <summary>
        /// Startup runs in a fixed order: settings before anything reads them, products before the
        /// product list, and the device list before the web checker handlers and the main form that
        /// use it. Cleanup in the finally runs even when an exception ends the application.
        /// </summary>
        static void RunApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // These must run before the first window is created, which is the splash screen below.
            Application.AddMessageFilter(new F1Filter());

            try
            {
                Melvinor.UI.ControlFloatingManager.Instance.Enabled = false;
                Thread.CurrentThread.Name = "MainApp";

                // Gives ThreadUtils a Windows Forms synchronization context bound to this thread,
                // which the later InvokeAsync and InvokeContextAsync calls rely on.
                ThreadUtils.SynchronizationContext = new System.Windows.Forms.WindowsFormsSynchronizationContext();

                // Upgrades and configures settings before any setting is read below.
                SettingsSupport.AutoUpgrade();
                Oblenia.Wording.Settings.AutoConfiguration();

                // The splash stays up until HideSplashScreen, which is reached no sooner than
                // about 2.5 seconds after stopwatch1 starts.
                FormSplash.ShowSplashScreen();

                var stopwatch1 = Stopwatch.StartNew();

                // Kept alive for the whole run and disposed only after Application.Run returns
                // normally.
                var bootstraper = new DependencyInjectionBootstrapper();
                bootstraper.Run();

                SettingsSupport.Sanitize();

                // Product definitions come from an embedded resource and must be loaded before
                // ReadProdList runs.
                Melvinor.Data.Products.Initialize( new StringReader(ZALRIRO.UI.Properties.Resources.ProductsDefs) );

                ZALRIRO.UI.Products.ReadProdList();

                // Launch contacts fetching thread

                var flagContacts = new ManualResetEvent( false );

                // Contact providers start on another thread while the rest of startup continues.
                ThreadUtils.InvokeAsync( () =>
                    {
                        try
                        {
                            OutlookContactManager.LaunchProvider( false );
                            GoogleContactManager.LaunchProvider();
                        }
                        finally
                        {
                            // Set in finally so the wait further down is released even when a
                            // provider launch throws.
                            flagContacts.Set();
                        }
                    } );

                // Validate TAPI

                if (!ZALRIRO.UI.Properties.Settings.Default.AreaCodesUseObleniaSettings)
                {
                    // TAPI is only checked when the application's own area code settings are not
                    // in use. If it is invalid, the setting is switched on, so later runs skip
                    // this check.
                    TAPIManager.Initialize();
                    if (!TAPIManager.IsValid) ZALRIRO.UI.Properties.Settings.Default.AreaCodesUseObleniaSettings = true;
                }

                // Instantiate this object early and before the message pump
                Hardware.Init();

                // The default radio is created and immediately disposed; nothing from it is kept.
                using (IBluetoothRadio btRadio = BTUtils.CreateDefaultRadio())
                    { }

                // UI

                Devices = new ZALRIRO.Structs.UniqueDevices();
                // Each newly noticed device pokes the firmware checker, so a new handset gets a
                // firmware check without waiting for the timer.
                Devices.NtNewDeviceNoticed += delegate { FirmwareWebChecker.ManualPoke(); };

                // A missing or unreadable storage file is ignored, and startup continues with
                // whatever the list then holds.
                try { Devices.Deserialize( ZALRIRO.UI.Paths.DevicesStorageFileName ); }
                catch { }

                var knownUsbDevices = DeviceFinderUsb.FastGetUsbDevices();

                foreach(var d in knownUsbDevices)
                {
                    // Only USB devices whose last connection state is Emergency are merged into
                    // the saved list here.
                    if(d.LastConnectionState == ConnSt.Emergency)
                        Devices.AddOrMerge( d );
                }

                var stopwatch2 = Stopwatch.StartNew();

                // Waits at most 5000 ms for the contacts thread. The result is ignored, so a slow
                // provider does not block startup.
                flagContacts.WaitOne( 5000, false );

                stopwatch2.Stop();

                // Catch firmware updates
                FirmwareWebChecker.NtTimeEvent +=
                    delegate
                    {
                        // The setting is read on each timer event, so turning it off takes effect
                        // without a restart.
                        if(!ZALRIRO.UI.Properties.Settings.Default.CheckAndPromptFromNewHsSoftware)
                            return;

                        // A unique list is used so that devices sharing a firmware URL produce one
                        // entry. ClearQuc still runs once per device.
                        var urls = new Melvinor.Collections.UniqueList<string>();

                        var knownDevices2 = Devices.GetKnownDevicesCopy();

                        foreach(var device in knownDevices2)
                        {
                            if(string.IsNullOrEmpty(device.FirmwareUrl))
                                continue;

                            var url = SettingsSupport.PrepareFirmwareUrl(device.FirmwareUrl, device.ProductName);
                            if(string.IsNullOrEmpty(url)) continue;

                            // IndForceUpdatePsb makes every device with a usable URL count as
                            // having new firmware.
                            bool newFirm = Oblenia.Firmware.FirmwareWebChecker.CheckIfNewFirmwarePublished(url) || ViewFirmwareUpdate.IndForceUpdatePsb;
                            if(!newFirm) continue;
 
                            urls.Add(url);

                            var firm = new UserActionConfig.Firmware(device.SerialNumber);
                            firm.ClearQuc();
                        }

                        // One dialog covers all devices with new firmware; it is shown through
                        // InvokeAsync rather than directly from the timer event.
                        if(urls.Count > 0)
                        {
                            ThreadUtils.InvokeAsync(delegate
                                {
                                    using (var mbox = new FormNewFirmwareAvailable(Devices, urls))
                                        mbox.ShowDialog();
                                });
                        }
                    };


                SoftwareWebChecker.NtTimeEvent +=
                    delegate
                    {
                        // Opens the download page only when the check reports newer software.
                        if(SoftwareWebChecker.CheckWebForNewSoftware())
                        {
                            SoftwareWebChecker.LaunchMelvinorQuickSyncPage();
                        }
                    };


                string[] cmdLn = Environment.GetCommandLineArgs();

                bool runCti = ZALRIRO.UI.Properties.Settings.Default.RunCtiAtAppStart;

                if(runCti)
                {
                    // In case the app has been restarted with command-line after a setting change,
                    // don't rely on the setting only. Perform other checks:
                    // * no cmd line args
                    // * or call chooser (runFromStartup = true)

                    if(cmdLn.Length == 1 || IsRunFromStartup)
                    {
                        bool bCtiBaseSatisfied = false;
                        bool bAnyHandsetInDb = false;
                        foreach(var kd in Devices.GetKnownDevicesCopy())
                        {
                            // Set on the first device seen, so it only tells whether the list is
                            // empty.
                            bAnyHandsetInDb = true;
                            try
                            {
                                var caps = kd.Caps;
                                if(caps != null && caps.HasFeatures( Melvinor.Data.Products.Features.Telephony ))
                                {
                                    // Telephony capable handset in DB
                                    bCtiBaseSatisfied = true;
                                    // The first device with telephony features is enough; any
                                    // exception while reading a device's caps just skips that
                                    // device.
                                    break;
                                }
                            }
                            catch
                            { }
                        }

                        // Three outcomes: a telephony-capable device turns on CTI at startup;
                        // devices without telephony give one warning; an empty list gives another
                        // warning.
                        if(bCtiBaseSatisfied)
                            SettingsSupport.Telephony.RunAtStartup = true;
                        else if(bAnyHandsetInDb)
                            ThreadUtils.InvokeContextAsync( delegate
                                {
                                    ObleniaMessageBox.Show( null, CommonWording.UI_CTI_NO_CTI_PROFILE,
                                        CommonWording.UI_G_WARNING, ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Warning );
                                } );
                        else
                            ThreadUtils.InvokeContextAsync( delegate
                                {
                                    ObleniaMessageBox.Show( null, CommonWording.UI_CTI_NO_CTI_NOPROFILESAVAILABLE,
                                        CommonWording.UI_G_WARNING, ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Warning );
                                } );
                    }
                }

                stopwatch1.Stop();

                var stopwatchCTM = stopwatch1.ElapsedMilliseconds;
                // Keeps the splash visible for at least 2500 ms. If startup took 900 ms it sleeps
                // 1600 ms; at 3000 ms the difference is negative and there is no sleep.
                var gainTcm = 2500 - stopwatchCTM;
                if(gainTcm > 0)
                {
                    System.Threading.Thread.Sleep( (int)gainTcm );
                }
                
                FormSplash.HideSplashScreen();

                // Launch/build GUI


                ZALRIRO.Structs.Device lastUsedDevice = null;

                // A saved serial that is no longer in the list leaves lastUsedDevice null, and the
                // profile form is shown first.
                if(!string.IsNullOrEmpty(ZALRIRO.UI.Properties.Settings.Default.LastUsedDevice))
                    lastUsedDevice = Devices.FindBySerial( ZALRIRO.UI.Properties.Settings.Default.LastUsedDevice );

                ProgramForm appForm = new ProgramForm();

                ntIcon = new NotifyIcon();
                ntIcon.Icon = ZALRIRO.UI.Properties.Resources.ApplicationIcon;
                ntIcon.Text = "Melvinor QuickSync";
                ntIcon.Visible = true;
                // Closing the balloon without clicking drops its callback, so a later click cannot
                // run an old action.
                ntIcon.BalloonTipClosed += delegate { miIconCallback = null; };
                ntIcon.BalloonTipClicked +=
                    delegate
                    {
                        if(miIconCallback != null)
                            ThreadUtils.NoThrow( delegate { miIconCallback(); } );
                    };
                ntIcon.Click +=
                    delegate
                    {
                        // Clicking the tray icon brings whichever form is current to the front.
                        appForm.BringCurrentFormToFront();
                    };

                // The whole form loop runs inside Load, after Application.Run has started. Each
                // modal ShowDialog runs its own message loop meanwhile.
                appForm.Load += delegate
                    {
                        // After displaying the GUI, trigger the first time Web threads
                        FirmwareWebChecker.Run( SettingsSupport.TimeSpans.FirmwareCheck );
                        SoftwareWebChecker.Run( SettingsSupport.TimeSpans.SoftwareCheck );

                        // Receives the full argument array, program path included.
                        appForm.HandleCommandline( Environment.GetCommandLineArgs() );

                        // States: no device shows the profile form, a chosen device is validated
                        // and shown in the device form, then it is back to profile selection. It
                        // exits on a profile form closed without a choice, or on the device form's
                        // Quit.
                        while(true) // need the infinite loop to switch between forms without re-launching the app
                        {
                            // If we have no lastUsedDevice, show the Profile Selection form.

                            if(lastUsedDevice == null)
                            {
                                using (FormProfiles profilesForm = new FormProfiles())
                                {
                                    appForm.CurrentForm = profilesForm;
                                    profilesForm.Devices = Devices;
                                    profilesForm.ShowDialog();
                                    // A profile form closed without a selection leaves null here
                                    // and ends the loop, which closes the application.
                                    lastUsedDevice = profilesForm.SelectedDevice;
                                    if(lastUsedDevice == null)
                                        break;
                                }
                            }

                            appForm.CurrentForm = null;

                            // It's up to us to recompute lastUsedDevice.Caps
                            if(lastUsedDevice != null)
                            {
                                // USB devices get caps and serial at enumeration. A device missing
                                // either is recovered only through its Bluetooth address; without
                                // one, or if the fix throws, it is dropped.
                                if(string.IsNullOrEmpty( lastUsedDevice.SerialNumber ) || lastUsedDevice.Caps == null)
                                {
                                    // Bluetooth won't have this property; only USB gets it at enumeration
                                    // Perform a dynamic search

                                    if(string.IsNullOrEmpty( lastUsedDevice.BthAddr ))
                                    {
                                        lastUsedDevice = null;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            Hardware.FixBluetoothDevice( lastUsedDevice );
                                        }
                                        catch(Exception)
                                        {
                                            lastUsedDevice = null;
                                        }
                                    }
                                }
                            }

                            // A device whose caps are still missing after recovery is dropped, and
                            // the user picks again.
                            if(lastUsedDevice != null && lastUsedDevice.Caps == null)
                            {
                                // Couldn't recover, even from Decter Database. Ask user again.
                                lastUsedDevice = null;
                            }

                            // With lastUsedDevice null, the next pass opens the profile form.
                            if(lastUsedDevice == null)
                                continue;

                            var deviceToProcess = lastUsedDevice;
                            // Cleared so the next pass shows the profile form, unless the
                            // handset-lost search below sets it again.
                            lastUsedDevice = null;

                            // If the serial is still empty, the saved value is empty, and the next
                            // start begins at profile selection.
                            ZALRIRO.UI.Properties.Settings.Default.LastUsedDevice = deviceToProcess.SerialNumber;
                            ZALRIRO.UI.Properties.Settings.Default.Save();

                            using (FormSingleDevice deviceForm = new FormSingleDevice(deviceToProcess))
                            {
                                appForm.CurrentForm = deviceForm;
                                deviceForm.ShowDialog();
                                // Quit ends the loop and closes the main form, which ends the
                                // application.
                                if(deviceForm.Quit)
                                    break;

                                // After a lost handset, the first active virtual port is probed. A
                                // device found there becomes lastUsedDevice, so the next pass
                                // opens it without asking; otherwise the profile form follows.
                                if(deviceForm.CloseReasonUserHelpContext == InternalDB.Interfaces.UserHelpContext.HandsetLost)
                                {
                                    using (var x = new System.Windows.Forms.Form())
                                    {
                                        // On a working area of 1920x1040, this gives 640x52.
                                        x.Width = Screen.PrimaryScreen.WorkingArea.Width / 3;
                                        x.Height = Screen.PrimaryScreen.WorkingArea.Height / 20;
                                        x.StartPosition = FormStartPosition.CenterScreen;
                                        x.FormBorderStyle = FormBorderStyle.None;
                                        var progress = new System.Windows.Forms.ProgressBar();
                                        progress.Style = ProgressBarStyle.Marquee;
                                        progress.MarqueeAnimationSpeed = 40;
                                        progress.Dock = DockStyle.Fill;
                                        x.Controls.Add( progress );

                                        try
                                        {
                                            ZALRIRO.Structs.Device handset2 = null;
                                            try
                                            {
                                                var comportNames = Melvinor.IO.MelvinorVirtualPortEnumerator.GetActivePorts();
                                                if(comportNames.Length > 0)
                                                {
                                                    // Only the first active port is tried.
                                                    handset2 = DeviceFinderUsb.FastGetDevice( comportNames[0] );
                                                    if(handset2 != null)
                                                    {
                                                        var device = FindDeviceBySerial( handset2.SerialNumber );
                                                        // Only devices not already in the list get full
                                                        // information read from the handset before being
                                                        // merged.
                                                        if(null == device)
                                                        {
                                                            using (var hs = new Melvinor.Devices.Handset( comportNames[0] ))
                                                                DeviceFinder.UpdateEssentialDeviceInfo( handset2, hs );

                                                            // The DECT name, when present, replaces the friendly
                                                            // name.
                                                            if(!string.IsNullOrEmpty( handset2.DectName ))
                                                                handset2.FriendlyName = handset2.DectName;

                                                            Devices.AddOrMerge( handset2 );
                                                        }
                                                    }
                                                }
                                            }
                                            catch(Exception)
                                            {
                                            }

                                            // Search failures are swallowed, and handset2 keeps
                                            // whatever it held when the failure happened.
                                            lastUsedDevice = handset2;
                                        }
                                        catch(Exception)
                                        {
                                        }
                                    }
                                }
                            }

                            appForm.CurrentForm = null;

                            // Go to ProfileSelection
                        }

                        appForm.CurrentForm = null;
                        // Closing the main form ends Application.Run below.
                        appForm.Close();
                    };

                // Blocks until the main form closes. The cleanup after it runs only when no
                // exception occurred, while the finally always runs.
                System.Windows.Forms.Application.Run( appForm );

                // Application cleanup goes here ...
                bootstraper.Dispose();

                ntIcon.Dispose();
            }
            catch(Exception)
            {
            }
            finally
            {
                BTUtils.FinalizeLib();
                OutlookContactManager.KillProvider();
                // Waits for the Outlook helper to finish before the process exits.
                Oblenia.Outlook.Program.WaitForFinish();
            }
        }

        /// <summary>
        /// Packs the listed data files that exist, plus every file directly inside InternalDB with
        /// no subfolders, into a gzipped tar in the temp folder, and returns its path. The name
        /// carries local time to the minute, so a second report in the same minute overwrites the
        /// first.
        /// </summary>
        public static string CreateFileReport( Exception e )
        {
            string[] files = 
            { 
                "user.config", 
                "db.nsq.xml.gz",
                "devices.xml.gz",
                "discovery.cache.xml.gz",
            };

            string tarName = System.IO.Path.Combine( System.IO.Path.GetTempPath(), 
                "zalriro_error_report_" + DateTime.Now.ToString( "yyyy_MM_dd_HH_mm" ) + ".tgz" );

            // The streams are disposed in reverse order: tar writer, buffer, gzip, then file. That
            // flushes the complete archive before the path is returned.
            using(var fs = File.Create( tarName ))
            using(var gz = new GZipStream( fs, CompressionMode.Compress ))
            using(var bs = new System.IO.BufferedStream( gz, 8192 ))
            using (var tarWrite = new Melvinor.IO.TarDumbWriter( bs ))
            {
                foreach(var f in files)
                {
                    var path = Path.Combine( ZALRIRO.UI.Paths.DataRoot, f );
                    if(!File.Exists( path ))
                        continue;

                    // Each file is stored under its bare name and read fully into memory first.
                    tarWrite.Put( f, File.ReadAllBytes( path ) );
                }

                var dbDir = new DirectoryInfo( Path.Combine( ZALRIRO.UI.Paths.DataRoot, "InternalDB" ) );
                if(dbDir.Exists)
                {
                    foreach(var fi in dbDir.GetFiles())
                    {
                        tarWrite.Put( "InternalDB/" + fi.Name, File.ReadAllBytes( fi.FullName ) );
                    }
                }
            }

            return tarName;
        }
    }
}
