/*
 * A UserControl that turns on call control for one device and then shows its call activity. It
 * shows the device, its contact source and its number settings. Initialize runs the checks, then
 * connects the handset on a worker thread while a modal progress dialog is open, and stores
 * _handset and _cti. UA_Dial, the pop-up buttons and ClearUp all use those two fields. Ring events
 * open a pop-up and look up the caller in the phonebook in the background, and driver pings cycle
 * through AT queries. Callbacks from other threads reach the UI through
 * ThreadUtils.InvokeContextSync.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using OBLENIA;
using OBLENIA.CTI;
using System.IO;
using System.Drawing;

using Melvinor.Diagnostics;
using Melvinor.Threading;
using InternalDB;
using InternalDB.Interfaces;
using ZALRIRO.Structs;
using Oblenia.Middleware.Contacts;
using Melvinor.Contacts;
using Newtonsoft.Json;
using Oblenia.Middleware;
using static Oblenia.Middleware.Starface;
using static Melvinor.Data.Format.Versit;

namespace ZALRIRO.UI
{
	public class ViewTelephony : UserControl
	{
		private static Logger log = new Logger("ViewTelephony");

		/// <summary>
		/// A signal reading must be at least 1 percent, so only 0 percent is treated as out of
		/// range, both in Initialize and in the ping handling.
		/// </summary>
		private const int MIN_SIGNAL_ACCEPTED = 1;
		/// <summary>
		/// Both conditions must hold for a low-battery warning: a discharging battery at 15 percent
		/// warns, a charging one at 15 percent does not.
		/// </summary>
		private const int MIN_BATTERY_ACCEPTED = 20;	// in %

		/// <summary>
		/// _handset and _cti are created by Initialize's worker and released by ClearUp or
		/// ClearUpConnection. A null _cti is how UA_Dial and the callbacks tell that telephony is
		/// off.
		/// </summary>
		private Device _device = null;
		private Melvinor.Devices.Handset _handset = null;
		private Oblenia.Middleware.CtiManager _cti = null;

        /// <summary>
        /// Contact configuration keyed by the device serial number. The Device setter never creates
        /// it for the design device.
        /// </summary>
        private UserActionConfig.ContactSource _cfgContacts = null;
		/// <summary>
		/// Bottom panel height measured in OnLoad. ShowUserActions moves the splitter back to leave
		/// exactly this much room.
		/// </summary>
		private int _bottomPanelHeight = 0;

		/// <summary>
		/// Created on demand by the Popup getter and dropped again by its setter.
		/// </summary>
		private IncomingCallPopupForm _popup = null;

        #region play with battery state

            /// <summary>
            /// Index of the ping command last queued. Driver_PingResultThrow advances it by one,
            /// wrapping around, after every ping result.
            /// </summary>
            int pingCmdIndex = 0;
            string[] pingCmd = new string[] {
                "AT",
                "AT^HMWI?", // MWI
                "AT+CBC",   // BatteryState
                "AT+CSQ",   // SignalState 
            };

        #endregion

        /// <summary>
        /// Start with empty handlers so they can be raised without a null check. The host reacts to
        /// them by opening the matching editor.
        /// </summary>
        public event EventHandler NtAreaCodesChangeRequest = (a, b) => { };
        public event EventHandler NtContactsChangeRequest = (a, b) => { };

		/// <summary>
		/// Stays null until RefreshProviderState reads a status. While null, the provider check in
		/// Initialize passes.
		/// </summary>
		private ProviderState? _providerState = null;

        #region constructor

            /// <summary>
            /// The designer constructor passes DesignDevice, for which the Device setter skips the
            /// contact configuration.
            /// </summary>
            public ViewTelephony()
                : this(ViewDeviceActions.DesignDevice)
            {
            }

            /// <summary>
            /// InitializeComponent must run before the Device setter, because the setter writes to
            /// _pb and _lbDeviceDisplayName.
            /// </summary>
            public ViewTelephony(Device d)
            {
                InitializeComponent();

                // Disposal runs ClearUp, so the pop-up, handset and CTI manager are released
                // together with the control.
                this.Disposed += new EventHandler(ViewTelephony_Disposed);

                this.Device = d;


                // validate Contact setting
			    Program.ValidateContactProvider();
                // A CtiNotCompatible link in the log re-runs Initialize, just as pressing the
                // enable button does.
                _lvDetails.NtLinkClicked += (sender, args) =>
                {
                    if(args.UserHelpContext == UserHelpContext.CtiNotCompatible)
                    {
                        _btnTelephony_Click(this, EventArgs.Empty);
                    }
                };
            }

            void ViewTelephony_Disposed(object sender, EventArgs e)
            {
                this.ClearUp();
            }

        #endregion

        #region Click2Dial

            public void UA_Dial(string number)
            {
                // Without a connection nothing is dialed. An error with a help link is logged
                // instead, worded differently depending on whether a number was given.
                if (_cti == null)
                {
                    if (String.IsNullOrEmpty(number))
                    {
                        this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_NO_CTI_PROFILE, MessageType.Error, UserHelpContext.CtiNotCompatible);
                    }
                    else
                    {
                        this.ReportDetail(String.Format(Oblenia.Wording.CommonWording.UI_CTI_DIAL_ERR_NO_CTI, number), MessageType.Error, UserHelpContext.CtiNotCompatible);
                    }
                    return;
                }
                _cti.Dial(number, true);
            }
        #endregion

        /// <summary>
        /// Releases only the handset and the CTI manager. Unlike ClearUp, it leaves the pop-up, the
        /// Detector flag and the tray icon as they are.
        /// </summary>
        public void ClearUpConnection()
        {
            Melvinor.Threading.ThreadUtils.Dispose(ref _handset);
            Melvinor.Threading.ThreadUtils.Dispose(ref _cti);
        }

		/// <summary>
		/// Full teardown, called on disposal and when the driver reports Offline.
		/// </summary>
		private void ClearUp()
		{
			this.ClosePopup();

            Melvinor.Threading.ThreadUtils.Dispose(ref _handset);
            Melvinor.Threading.ThreadUtils.Dispose(ref _cti);
			// Switches off the Detector while telephony is off.
			Oblenia.Middleware.Starface.Detector.Enabled = false;

            // Puts the tray icon back from Cti, which Initialize set, to App.
            Program.SetNotificationIcon(Program.NtIcon.App);
		}


		#region ReportDetail

			public void ReportDetail(string message, MessageType type, UserHelpContext context)
			{
				// Messages are dropped while the control has no window handle, both before it is
				// created and after it is destroyed.
				if(!Created)
				{
					// Ignore messages when form is not yet/no more created
					return;
				}

				// Calls from other threads are forwarded synchronously to the UI context. There
				// InvokeRequired is false, so the call goes straight to the log list.
				if(InvokeRequired)
				{
					ThreadUtils.VoidDelegate call = () => ReportDetail(message, type, context);
					ThreadUtils.InvokeContextSync(call);
					return;
				}
				_lvDetails.ReportDetail(message, type, context);
			}
        #endregion


        #region ui

			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);

				// The battery indicator stays hidden until Initialize reads a battery state that
				// is not null.
				_indBattery.SetVisible(false);

				// Shows "-/-" when no device or no contact configuration is set yet.
				_lnAreaCodes.Text = _device != null ? SettingsSupport.FormatHumanReadableAreaCodes() : "-/-";
				_lnContactSource.Text = _cfgContacts != null ? _cfgContacts.FormatHumanReadable() : "-/-";

				// With the designer sizes this is 344 - 282 = 62 pixels, the open height of the
				// user-action panel.
				_bottomPanelHeight = _container.Height - _container.SplitterDistance;

				// Localized texts replace the designer placeholders, which start with "?".
				_lbstDevice.Text = Oblenia.Wording.CommonWording.UI_DW_SEARCH_CH_DEVICE;  // "Device:"
				_lbstSource.Text = Oblenia.Wording.CommonWording.UI_F_SET_TCNT_CNT;     // Contact source:
				_lbstAreaCodes.Text = Oblenia.Wording.CommonWording.UI_NUMBERS;       // "Numbers:";
				_btnTelephony.Text = Oblenia.Wording.CommonWording.UI_G_ENABLE;      // "Enable Telephony";
			}

			/// <summary>
			/// Hidden from the designer property grid and from IntelliSense.
			/// </summary>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public Device Device
			{
				get
				{
					return _device;
				}
				set
				{
					_device = value;
					if(_device != null)
					{
						// For the design device _cfgContacts is not assigned here, so it keeps
						// whatever value it had before.
						if(_device.SerialNumber != ViewDeviceActions.DesignDevice.SerialNumber)
							_cfgContacts = new UserActionConfig.ContactSource(_device.SerialNumber);
                        // If the configured source cannot give a valid contact manager, the
                        // configuration is reset to its default. Later phonebook lookups and
                        // provider checks then start from a source that passes this check.
                        if (_cfgContacts != null)
                        {
                            PipedContactManager cm = _cfgContacts.CreateContactManager();
                            if(cm == null || !cm.IsValid())
                            {
                                _cfgContacts.ResetToDefault();
                            }
                        }
						// Loads the compact device picture into _pb and refreshes the name label.
						Products.FetchPicture(value, _pb, Products.PictureKind.Compact);
						_lbDeviceDisplayName.Text = _device.FriendlyName;
						Invalidate();
					}
				}
			}


		#endregion

		#region Telephony - respond to device changes

            /// <summary>
            /// Subscribes this control's handlers to the five telephony notifications of the new
            /// handset.
            /// </summary>
            private void BindTelephonyNotifications(Melvinor.Devices.Telephony tp)
            {
                tp.NtClip += new Melvinor.Devices.Telephony.NtEventHandler(tp_NtClip);
                tp.NtCnip += new Melvinor.Devices.Telephony.NtEventHandler(tp_NtCnip);
                tp.NtLineOpen += new Melvinor.Devices.Telephony.NtEventHandler(tp_NtLineOpen);
                tp.NtLineClose += new Melvinor.Devices.Telephony.NtEventHandler(tp_NtLineClose);
                tp.NtRing += new Melvinor.Devices.Telephony.NtEventHandler(tp_NtRing);
            }
            [System.Diagnostics.Conditional("TRACE")]
            private void ReportCti(string msg)
            {
            }

            private void tp_NtLineOpen(string line)
            {
            }

            private void tp_NtLineClose(string line)
            {
            }

            private void tp_NtClip(string line)
            {
            }

            private void tp_NtCnip(string line)
            {
            }

            private void tp_NtRing(string line)
            {
            }

        #endregion

		#region Initialize

			/// <summary>
			/// Called from the enable button and from the CtiNotCompatible log link. It runs on the
			/// UI thread and blocks in ShowDialog while the worker connects.
			/// </summary>
			public void Initialize()
			{
                #region check user action parameters

				    // Nothing can be checked without a device.
				    if (_device == null)
					    return;

				    this._lvDetails.Clear();


				    // An invalid area-code configuration first opens the user actions and raises
				    // the change request. The configuration is then checked again, and the method
				    // stops if it is still invalid.
				    if (SettingsSupport.ValidateAreaCodesConf() != ConversionNumbers.WRONG_AC.OK)
				    {
					    this.ShowUserActions();
					    this.UA_ChangeAreaCodes(this, new LinkLabelLinkClickedEventArgs(null));

					    if (SettingsSupport.ValidateAreaCodesConf() != ConversionNumbers.WRONG_AC.OK)
					    {
						    this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_MODE_FAILED, MessageType.Error, UserHelpContext.UserAcRequired);
						    return;
					    }
				    }
                #endregion


                #region start with checks
				    // Every check runs before the method acts on this flag, so a missing Telephony
				    // feature and a bad TAPI state are both logged before the attempt is
				    // abandoned.
				    bool fatal = false;

				    if (!_device.Caps.HasFeatures(Melvinor.Data.Products.Features.Telephony))
				    {
					    ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_ERR_NO_FEATURE, MessageType.Warning, UserHelpContext.NoCti);
					    fatal = true;
				    }

				    // A local manager used only to query the TAPI state. It is a different type
				    // from the middleware CtiManager later stored in _cti.
				    OBLENIA.CTI.CtiManager cti = new OBLENIA.CTI.CtiManager();

				    switch (cti.CheckTapiState())
				    {
					    case TapiStatus.Unpresent:
						    this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_ERR_NO_TAPI, MessageType.Warning, UserHelpContext.NoTapiState);
						    fatal = true;
						    break;

					    case TapiStatus.ObleniaTapiFailure:
						    this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_ERR_NO_GQSTSP, MessageType.Warning, UserHelpContext.NONE);
						    fatal = true;
						    break;

					    case TapiStatus.Present:
						    break;

					    // Any TAPI status other than the three listed is also fatal.
					    default:
						    fatal = true;
						    break;
				    }

				    if (fatal)
				    {
					    ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_MODE_FAILED + ".", MessageType.Warning, UserHelpContext.NoCtiEndless);
					    this.ShowUserActions();
					    return;
				    }
                #endregion

                bool ok = false;
                // Set when the user aborts the progress dialog. ConnectToDevice receives it, and
                // the worker checks it afterwards.
                ManualResetEvent abort = new ManualResetEvent(false);

                EventHandler<EventArgs> cbAbort = (a, b) => abort.Set();

                using (FormProgress fp = new FormProgress(this.FindForm(), Oblenia.Wording.CommonWording.UI_M_CTI))   // ... "CTI testing"
                {
                    IProgressView pv = fp.ProgressView;
                    // The worker waits for the Shown event, so it never updates the progress view
                    // before the dialog is visible.
                    ManualResetEvent ready = new ManualResetEvent(false);
                    fp.Shown += (a, b) => ready.Set();
                    fp.NtAbort += cbAbort;

                    // Runs off the UI thread. The results reach the UI thread through _handset,
                    // _cti and the captured ok, which are read after ShowDialog returns.
                    ThreadUtils.InvokeAsync(() =>
                    {
                        ready.WaitOne();

                        fp.ProgressView.SetStatus(Oblenia.Wording.CommonWording.UI_TEXT_CONNECTING);    // "Connecting...");

                        #region abort on provider failure

                        // The contact provider is checked before any hardware is touched. In an
                        // error state the dialog is finished with errors and no connection is
                        // made.
                        if (RefreshProviderStateAndFinishIfErrorState(pv, fp.ProgressView.Progress, fp))
                        {
                            return;
                        }
                        #endregion

                        // The progress steps are 10, 20, 30, 40, 50, 60 and finally 100.
                        fp.ProgressView.Progress.OnProgress(10);

                        Melvinor.Devices.HandsetDriver driver = Hardware.ConnectToDevice(abort, _device, pv.Progress);

                        // WaitOne with a timeout of 0 only checks whether abort was set; it does
                        // not wait.
                        if (abort.WaitOne(0, false))
                        {
                            Melvinor.Threading.ThreadUtils.Dispose(ref driver);
                            pv.SetStatus(Oblenia.Wording.CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Warning);       // "Connection cancelled."
                        }

                        // A connection that failed or was cancelled leaves a telephony-disabled
                        // warning in the log.
                        if (driver == null)
                        {
                            ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_DISABLED, MessageType.Warning, UserHelpContext.NoCtiDevice);
                            return;
                        }

                        // The handset is wrapped and its notifications are bound before the driver
                        // features and pings are set up.
                        _handset = new Melvinor.Devices.Handset(driver);
                        BindTelephonyNotifications(_handset.Telephony);

                        fp.ProgressView.Progress.OnProgress(20);

                        // Sets NoCollectingCalls and clears PermitNoCallNotifications. Every other
                        // feature bit keeps its value.
                        driver.Feature |= Melvinor.Devices.HandsetDriver.FeatureEnum.NoCollectingCalls;
                        driver.Feature &= ~Melvinor.Devices.HandsetDriver.FeatureEnum.PermitNoCallNotifications;

                        // The first ping is "AT". Each ping result then queues the next command
                        // from pingCmd.
                        driver.Ping = new Melvinor.Devices.DeviceCommandAT("AT");
                        driver.PingResult += new Melvinor.Devices.HandsetDriver.DeviceCommandHandler(Driver_PingResult);

                        // An Offline state reported later tears the connection down through
                        // Driver_ConnectionStateChanged.
                        driver.ConnectionStateChanged += new Melvinor.Devices.HandsetDriver.ConnectionStateChangedHandler(Driver_ConnectionStateChanged);

                        // Check general handset state   (power, signal, battery...)

                        bool warn = false;


                        #region Power, Signal, Battery

                            // Devices with the PowerSupply feature skip both the signal and the
                            // battery reads. ss and b are then null, so neither check can warn and
                            // the indicator stays hidden.
                            bool bPsu = _device.Caps.HasFeatures(Melvinor.Data.Products.Features.PowerSupply);

                            Melvinor.Protocols.AT.Struct.SignalState ss = bPsu ? null : _handset.Caps.SignalState.Value as Melvinor.Protocols.AT.Struct.SignalState;

                            fp.ProgressView.Progress.OnProgress(30);

                            if (ss != null)
                            {
                                if (ss.Percentage < ViewTelephony.MIN_SIGNAL_ACCEPTED)
                                {
                                    pv.Progress.OnMessage(Oblenia.Wording.CommonWording.UI_CTI_WRN_NOTINRANGE, MessageType.Warning, UserHelpContext.NoCti);
                                    warn = true;
                                }
                            }

                            // Only a DectName that is present but empty warns that the handset is
                            // not registered. A null name gives no warning.
                            object dectName = _handset.Caps.DectName;

                            if (dectName != null)
                            {
                                string name = dectName.ToString();

                                if (String.IsNullOrEmpty(name))
                                {
                                    pv.Progress.OnMessage(Oblenia.Wording.CommonWording.UI_CTI_WRN_NOTREGISTERED, MessageType.Warning, UserHelpContext.NoCti);
                                    warn = true;
                                }
                            }

                            fp.ProgressView.Progress.OnProgress(40);

                            Melvinor.Protocols.AT.Struct.BatteryState b = bPsu ? null : _handset.Caps.BatteryState.Value as Melvinor.Protocols.AT.Struct.BatteryState;

                            fp.ProgressView.Progress.OnProgress(50);

                            if (b != null)
                            {
                                _indBattery.SetVisible(true);

                                _indBattery.SetState(b);
                                // Example: discharging at 19 percent warns because 19 < 20, while
                                // discharging at 20 percent does not.
                                if (b.State == Melvinor.Protocols.AT.Struct.BatteryState.StateEnum.Discharging &&
                                    b.Value < ViewTelephony.MIN_BATTERY_ACCEPTED)
                                {
                                    pv.Progress.OnMessage(Oblenia.Wording.CommonWording.UI_CTI_WRN_LOWBATTERY, MessageType.Warning);
                                    warn = true;
                                }
                            }
                            else
                            {
                                _indBattery.SetVisible(false);
                            }
                        #endregion
                        // The middleware manager is created only after every check has passed. Its
                        // call-info events drive the pop-up and the log.
                        _cti = new Oblenia.Middleware.CtiManager(_handset);
                        _cti.NtIncomingCallInfoChanged += new Oblenia.Middleware.CtiManager.IncomingCallInfoChangedHandler(_cti_NtIncomingCallInfoChanged);
                        _cti.NtOutgoingCallInfoChanged += new Oblenia.Middleware.CtiManager.OutgoingCallInfoHandler(_cti_NtOutgoingCallInfoChanged);

                        fp.ProgressView.Progress.OnProgress(60);

                        pv.SetStatus(Oblenia.Wording.CommonWording.UI_ST_CONNECTED);

                        // ok is set before the dialog is finished, so the UI thread reads true
                        // once ShowDialog returns.
                        ok = true;
                        fp.ProgressView.Progress.OnProgress(100);


                        // With warnings the dialog finishes as FinishWarnings after a summary
                        // message, and the same summary is logged again further down.
                        if (warn)
                        {
                            pv.Progress.OnMessage(Oblenia.Wording.CommonWording.UI_CTI_WRN_MAYNOTWORK, MessageType.Warning);
                            pv.Progress.OnFinish(FinishResult.FinishWarnings);
                        }
                        else
                        {
                            pv.Progress.OnFinish(FinishResult.Success);
                        }


                        // ClearUp switches this icon back when the connection ends.
                        Program.SetNotificationIcon(Program.NtIcon.Cti);


                        this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_ENABLED, MessageType.Notice, UserHelpContext.NONE);
                        this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_ENABLED_HINT, MessageType.Info, UserHelpContext.NoCti);
                        if (warn)
                            this.ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_WRN_MAYNOTWORK, MessageType.Warning, UserHelpContext.NoCti);
                        // Moves the splitter down to the full height, which collapses the
                        // enable-button panel.
                        this.HideUserActions();

                    });


                    // The UI thread stays here until the dialog closes; meanwhile the worker above
                    // runs.
                    fp.ShowDialog(this); // blocking!


                    // handle progress reason
                    ObleniaForm main = this.FindForm() as ObleniaForm;
                    // Passes on the close reason that the provider-check link handler may have
                    // set, NeedOnline or EnableExtContact.
                    if(main != null)
                    {
                        main.HandleProgressCloseReason(fp.CloseReasonUserHelpContext);
                    }

                    
                    if (ok)
                    {
                        // The disclaimer is built and shown only when this setting is true. The
                        // message box also receives the matching setting key.
                        if (ZALRIRO.UI.Properties.Settings.Default.AreaCodesDisclaimerDoNotShowAgain)
                        {
                            string caption = Oblenia.Wording.CommonWording.UI_M_CTI;

                            string text = Oblenia.Wording.CommonWording.UI_CTI_DIALING_RULES_DISCLAIMER;

                            string examples = Oblenia.Wording.CommonWording.UI_CTI_DIALING_RULES_EXAMPLE;

                            // The "$SampleNumber" placeholder gets culture-specific examples: the
                            // "pl" culture has its own, every other culture gets the default.
                            // Non-breaking spaces keep each number on one line.
                            switch(Oblenia.Wording.CommonWording.Culture.Name)
                            {
                                case "pl":
                                    examples = examples.Replace("$SampleNumber", "+48\u00A0(71)\u00A0#######, +48\u00A0(600)\u00A0######");
                                    break;
                                default:
                                    examples = examples.Replace("$SampleNumber", "+49\u00A0(89)\u00A0#######, +49\u00A0(172)\u00A0#######");
                                    break;
                            }

                            text += "\n\n" + examples;
                            // One more paragraph is added when the Detector reports
                            // IsStarfaceRunning.
                            if (Detector.IsStarfaceRunning)
                                text += "\n\n" + Oblenia.Wording.CommonWording.UI_CTI_OTHER_APP_DESCLEIMER;
                            
                            ObleniaMessageBox.Show(this, text, caption,
                                ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Asterisk,
                                Properties.Settings.Enum.AreaCodesDisclaimerDoNotShowAgain);

                        }
                    }

                }
			}

			/// <summary>
			/// The getter creates the pop-up and wires its button event only once per instance.
			/// </summary>
			private IncomingCallPopupForm Popup
			{
				get
				{
					if(_popup == null)
					{
						_popup = new IncomingCallPopupForm();
						_popup.ButtonEvent += new IncomingCallPopupForm.ButtonEventHandler(_popup_ButtonEvent);
					}
					return _popup;
				}
				// The assigned value is ignored: any assignment closes the current pop-up and
				// drops it, so the next get creates a new one.
				set
				{
					if(_popup != null)
						_popup.Close();
					_popup = null;
				}
			}

			/// <summary>
			/// OffHook answers with false, OffHookLoud with true, and OnHook calls Hold. Any button
			/// then closes the pop-up.
			/// </summary>
			private void _popup_ButtonEvent(IncomingCallPopupForm.Button b)
			{
				switch(b)
				{
					case IncomingCallPopupForm.Button.OffHook:
						_cti.Answer(false);
						break;
					case IncomingCallPopupForm.Button.OffHookLoud:
						_cti.Answer(true);
						break;
					case IncomingCallPopupForm.Button.OnHook:
						_cti.Hold();
						break;
				}
				ClosePopup();
			}

			/// <summary>
			/// Marshalled because CTI callbacks and the Disposed handler call it as well.
			/// </summary>
			private void ClosePopup()
			{
				ThreadUtils.InvokeContextSync(() => Popup = null);
			}

		#endregion

		#region Pop-up notifications

			/// <summary>
			/// A caller with no number is not looked up. Otherwise the search runs on a worker, and
			/// a match updates the already visible pop-up with the contact's name and picture.
			/// </summary>
			private void SearchPhonebookInBackground(string clip)
			{
				if(String.IsNullOrEmpty(clip))
					return;
				ThreadUtils.InvokeAsync(() =>
				{
					PhoneBook pb = new PhoneBook(_cfgContacts.Provider);
					vCard vc = pb.FindContactByPhone(clip, _cfgContacts.Folder);
					if(vc == null)
						return;
					byte[] bytes = vc.Picture;
					Bitmap pic = null;
					// A missing or empty picture is skipped, and image data that cannot be decoded
					// is ignored. In both cases pic stays null.
					if(bytes != null)
					{
						if(bytes.Length > 0)
						{
							try
							{
								// The decoded bitmap is copied, because a GDI+ Bitmap built from a
								// stream needs that stream for its whole lifetime and this stream
								// is disposed here.
								using(MemoryStream ms = new MemoryStream(bytes))
								using(Bitmap bmp = new Bitmap(ms))
									pic = new Bitmap(bmp);
							}
							catch(System.Exception)
							{
							}
						}
					}
					// The second Present call passes null for the first two arguments and adds the
					// DisplayName field and the picture.
					ThreadUtils.InvokeContextSync(() => Popup.Present(null, null, vc["DisplayName"].V, pic));
				});
			}

		#endregion


		#region CtiManager callbacks

			/// <summary>
			/// Logs the result of each dial attempt. A failure adds a help link marked
			/// CtiApplicationNotFunctional.
			/// </summary>
			private void _cti_NtOutgoingCallInfoChanged(Oblenia.Middleware.CtiManager sender, Oblenia.Middleware.CtiManager.OutgoingCallInfoEventArgs args)
			{
				if (args.Success)
					ReportDetail(string.Format(Oblenia.Wording.CommonWording.UI_CTI_DIALING, args.Number), MessageType.Info, UserHelpContext.NONE);
				else
					ReportDetail(string.Format(Oblenia.Wording.CommonWording.UI_CTI_DIAL_ERR_NO_DEVICE, args.Number), MessageType.Warning, UserHelpContext.CtiApplicationNotFunctional);
			}

			private void _cti_NtIncomingCallInfoChanged(Oblenia.Middleware.CtiManager sender, Oblenia.Middleware.CtiManager.IncomingCallInfoChangedEventArgs args)
			{
				Oblenia.Middleware.CtiManager.IncomingCallInfo ci = args.CallInfo;
				// A null call info means no call is active, so any open pop-up is closed.
				if(ci == null)
				{
					ClosePopup();
					return;
				}

				switch(ci.State)
				{
					case Oblenia.Middleware.CtiManager.State.Ring:
					{
						// The pop-up opens at once with the caller number and name from the
						// network, and the phonebook search then fills in the rest.
						ThreadUtils.InvokeContextSync(() =>
						{
							Popup.Present(ci.CLIP, ci.CNIP, null, null);
							SearchPhonebookInBackground(ci.CLIP);
							if(!string.IsNullOrEmpty(ci.CLIP))
							{
								ReportDetail(string.Format(Oblenia.Wording.CommonWording.UI_CTI_INCOMING_CALL_W_NUMBER, ci.CLIP), MessageType.Info, UserHelpContext.NONE);
							}
						});
					}
					break;

					// Once the call is answered or talking, the ringing pop-up is no longer
					// needed.
					case Oblenia.Middleware.CtiManager.State.Busy_Talking:
						ClosePopup();
						break;
					default:
						break;//We don't care
				}
			}

			/// <summary>
			/// Connecting and Dialing are ignored. Only Offline causes a reaction.
			/// </summary>
			private void Driver_ConnectionStateChanged(Melvinor.Devices.HandsetDriver handset, Melvinor.Devices.HandsetDriver.ConnectionState cs)
			{
				switch(cs)
				{
					case Melvinor.Devices.HandsetDriver.ConnectionState.Connecting:
					case Melvinor.Devices.HandsetDriver.ConnectionState.Dialing:
						break;
					case Melvinor.Devices.HandsetDriver.ConnectionState.Offline:
						// The teardown runs on another thread, so this driver callback returns
						// quickly. ClearUp, ReportDetail and ShowUserActions each marshal their
						// own UI work.
						ThreadUtils.InvokeAsync(() =>
						{
							ClearUp();
                            ReportDetail(Oblenia.Wording.CommonWording.UI_CTI_DISABLED, MessageType.Error, UserHelpContext.NONE);
							ShowUserActions();
						});
						break;
				}
			}

			/// <summary>
			/// Exceptions are caught so that a bad response does not escape into the driver
			/// callback. An exception also skips the rotation step, so the driver keeps its
			/// previous ping command.
			/// </summary>
			private void Driver_PingResult(Melvinor.Devices.HandsetDriver handset, Melvinor.Devices.DeviceCommand dc)
			{
                try
                {
                    Driver_PingResultThrow(handset, dc);
                }
                catch (Exception)
                {
                }
            }
            private void Driver_PingResultThrow(Melvinor.Devices.HandsetDriver handset, Melvinor.Devices.DeviceCommand dc)
            {
                // Only AT commands are parsed. The parser type is chosen from the command text and
                // created with Activator.
                Melvinor.Devices.DeviceCommandAT dcat = dc as Melvinor.Devices.DeviceCommandAT;
                if(dcat != null)
                {
                    Melvinor.Protocols.AT.Result result = dcat.Result;
                    if(result != null)
                    {
                        Melvinor.Protocols.AT.ResponseParser parser = Activator.CreateInstance(Melvinor.Protocols.AT.ResponseParser.GetParserType(dcat.Command)) as Melvinor.Protocols.AT.ResponseParser;
                        if(parser != null)
                        {
                            object o = parser.Parse(result.ToString());
                            // A battery reply updates the indicator on the UI thread.
                            if(o is Melvinor.Protocols.AT.Struct.BatteryState)
                            {
                                Melvinor.Protocols.AT.Struct.BatteryState battery = o as Melvinor.Protocols.AT.Struct.BatteryState;
                                ThreadUtils.InvokeContextSync(() =>
                                {
                                    _indBattery.SetState(battery);
                                });
                            }
                            else if(o is Melvinor.Protocols.AT.Struct.SignalState)
                            {
                                Melvinor.Protocols.AT.Struct.SignalState signal = o as Melvinor.Protocols.AT.Struct.SignalState;
                                if(signal.Percentage < ViewTelephony.MIN_SIGNAL_ACCEPTED)
                                {
                                    ThreadUtils.InvokeContextSync(() =>
                                    {
                                    });
                                }
                            }
                            else if(o is Melvinor.Protocols.AT.Struct.MWI)
                            {
                                ThreadUtils.InvokeContextSync(() =>
                                {
                                });
                            }
                        }
                    }
                }
                // Example: with index 3 the increment gives 4, and 4 % 4 = 0, so the next ping is
                // "AT" again.
                pingCmdIndex = ++pingCmdIndex % pingCmd.Length;
                handset.Ping = new Melvinor.Devices.DeviceCommandAT(pingCmd[pingCmdIndex]);
            }
		#endregion


		/// <summary>
		/// Raising the event and then invalidating lets OnInvalidated reread the area-code text
		/// after the host has handled the request.
		/// </summary>
		private void UA_ChangeAreaCodes(object sender, LinkLabelLinkClickedEventArgs e)
		{
			NtAreaCodesChangeRequest(this, EventArgs.Empty);
			this.Invalidate();
		}

		private void _lnContacts_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			NtContactsChangeRequest(this, EventArgs.Empty);
			this.Invalidate();
		}

		/// <summary>
		/// Every repaint request refreshes both link texts from the current settings and contact
		/// configuration.
		/// </summary>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
			_lnAreaCodes.Text = SettingsSupport.FormatHumanReadableAreaCodes();
			_lnContactSource.Text = _cfgContacts.FormatHumanReadable();
		}

		#region user actions visibility

			private void ShowUserActions()
			{
				// Moves the splitter over 400 ms from where it is to Height minus the saved bottom
				// height, which reopens the user-action panel.
				ThreadUtils.InvokeContextSync(() =>
                    Melvinor.UI.Animate.Blend(400, Melvinor.UI.Animate.Transition.EaseInEaseOut, _container.SplitterDistance, _container.Height - _bottomPanelHeight,
                    v => _container.SplitterDistance = v, this));
			}

			/// <summary>
			/// Moves the splitter to the full height. Panel2MinSize is 0, so the user-action panel
			/// disappears completely.
			/// </summary>
			private void HideUserActions()
			{
				ThreadUtils.InvokeContextSync(() =>
                    Melvinor.UI.Animate.Blend(400, Melvinor.UI.Animate.Transition.EaseInEaseOut, _container.SplitterDistance, _container.Height,
                    v => _container.SplitterDistance = v, this));
			}

		#endregion

		private void _btnTelephony_Click(object sender, EventArgs e)
		{
			Initialize();
		}

        #region provider test
            /// <summary>
            /// Returns true only for the Error and Unloaded provider states, after marking the
            /// progress view as finished with errors. Any other state, or no state, returns false.
            /// </summary>
            private bool RefreshProviderStateAndFinishIfErrorState(IProgressView pv, IProgressNotification pn, FormProgress fp)
            {
                RefreshProviderState();
                if (_providerState.HasValue)
                {
                    ViewProgress vp = pv as ViewProgress;
                    // Links in the progress view close the dialog and record why it was closed.
                    // Initialize hands that reason to the main form after ShowDialog returns.
                    vp.NtLinkClicked += (sender, args) =>
                    {
                        switch(args.UserHelpContext)
                        {
                            case UserHelpContext.NeedOnline:
                                // close progress
                                fp.CloseReasonUserHelpContext = UserHelpContext.NeedOnline;
                                fp.Close();

                                break;

                            case UserHelpContext.EnableExtContact:
                                // close progress
                                fp.CloseReasonUserHelpContext = UserHelpContext.EnableExtContact;
                                fp.Close();
                                break;
                        }
                    };

                    // Error and Unloaded both jump to 100 percent and show the same text as a
                    // message and as the status line, but with different help contexts.
                    if (_providerState == ProviderState.Error)
                    {
                        pv.Progress.OnProgress(100);
                        pv.Progress.OnMessage(Oblenia.Wording.CommonWording.UI_GC_CHECK_INTERNET, MessageType.Error , UserHelpContext.NeedOnline);
                        pv.SetStatus(Oblenia.Wording.CommonWording.UI_GC_CHECK_INTERNET, MessageType.Error, UserHelpContext.NeedOnline);

                        pn.OnFinish(FinishResult.FinishErrors, UserHelpContext.NeedOnline);	// force user to read error was reported
                        return true; // fail
                    }
                    if (_providerState == ProviderState.Unloaded)
                    {
                        pv.Progress.OnProgress(100);
                        pv.Progress.OnMessage(Oblenia.Wording.CommonWording.UI_GC_NOT_CONNECTED_MSG, MessageType.Error, UserHelpContext.EnableExtContact);
                        pv.SetStatus(Oblenia.Wording.CommonWording.UI_GC_NOT_CONNECTED_MSG, MessageType.Error, UserHelpContext.EnableExtContact);

                        pn.OnFinish(FinishResult.FinishErrors, UserHelpContext.EnableExtContact);	// force user to prevent unfriendly jump on help page
                        return true;  // fail
                    }
                }

                return false;
            }
            /// <summary>
            /// set ProviderStatus to current status without playing lazy
            /// </summary>
            private void RefreshProviderState()
            {
                PipedContactManager local = _cfgContacts.CreateContactManager();
                ProviderInfo pi = local.GetProviderInfo();
                // Without provider info, _providerState keeps its previous value.
                if (pi != null)
                {
                    pi.ProviderStatusChecker.RefreshStatus();
                    _providerState = pi.ProviderStatusChecker.State;
                }
            }
        #endregion


        #region IDispose implementation

            /// <summary>
            /// Only the designer components are released here. The connection itself is released by
            /// ClearUp through the Disposed handler added in the constructor.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Battery _indBattery;
        private System.Windows.Forms.TableLayoutPanel _description;
        private System.Windows.Forms.Label _lbstAreaCodes;
        private System.Windows.Forms.Label _lbstSource;
        private System.Windows.Forms.Label _lbDeviceDisplayName;
        private System.Windows.Forms.Label _lbstDevice;
        private System.Windows.Forms.LinkLabel _lnAreaCodes;
        private Melvinor.UI.NicePictureBox _pb;
        private Melvinor.UI.Line3D line3D1;
        private System.Windows.Forms.Button _btnTelephony;
        private System.Windows.Forms.LinkLabel _lnContactSource;
        /// <summary>
        /// Panel2 has a fixed size and the user cannot move the splitter. Only ShowUserActions and
        /// HideUserActions change SplitterDistance.
        /// </summary>
        private System.Windows.Forms.SplitContainer _container;
        private System.Windows.Forms.Panel _pnMain;
        private System.Windows.Forms.Panel _pnUserAction;
        private LogListView _lvDetails;

        /// <summary>
        /// Designer-built layout. Besides sizes and positions, it wires the area-code link, the
        /// contact link and the enable button to their click handlers in this class.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewTelephony));
            this._description = new System.Windows.Forms.TableLayoutPanel();
            this._lbstAreaCodes = new System.Windows.Forms.Label();
            this._lbstSource = new System.Windows.Forms.Label();
            this._lbDeviceDisplayName = new System.Windows.Forms.Label();
            this._lnAreaCodes = new System.Windows.Forms.LinkLabel();
            this._lbstDevice = new System.Windows.Forms.Label();
            this._lnContactSource = new System.Windows.Forms.LinkLabel();
            this._pb = new Melvinor.UI.NicePictureBox();
            this.line3D1 = new Melvinor.UI.Line3D();
            this._btnTelephony = new System.Windows.Forms.Button();
            this._container = new System.Windows.Forms.SplitContainer();
            this._pnMain = new System.Windows.Forms.Panel();
            this._lvDetails = new LogListView();
            this._indBattery = new Battery();
            this._pnUserAction = new System.Windows.Forms.Panel();
            this._description.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pb)).BeginInit();
            this._container.Panel1.SuspendLayout();
            this._container.Panel2.SuspendLayout();
            this._container.SuspendLayout();
            this._pnMain.SuspendLayout();
            this._pnUserAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // _description
            // 
            this._description.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._description.ColumnCount = 2;
            this._description.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.39467F));
            this._description.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.60533F));
            this._description.Controls.Add(this._lbstAreaCodes, 0, 2);
            this._description.Controls.Add(this._lbstSource, 0, 1);
            this._description.Controls.Add(this._lbDeviceDisplayName, 1, 0);
            this._description.Controls.Add(this._lnAreaCodes, 1, 2);
            this._description.Controls.Add(this._lbstDevice, 0, 0);
            this._description.Controls.Add(this._lnContactSource, 1, 1);
            this._description.Location = new System.Drawing.Point(144, 12);
            this._description.Name = "_description";
            this._description.RowCount = 3;
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._description.Size = new System.Drawing.Size(413, 140);
            this._description.TabIndex = 10;
            // 
            // _lbstAreaCodes
            // 
            this._lbstAreaCodes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbstAreaCodes.Location = new System.Drawing.Point(3, 50);
            this._lbstAreaCodes.Name = "_lbstAreaCodes";
            this._lbstAreaCodes.Size = new System.Drawing.Size(197, 25);
            this._lbstAreaCodes.TabIndex = 8;
            this._lbstAreaCodes.Text = "?Area Codes";
            // 
            // _lbstSource
            // 
            this._lbstSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbstSource.Location = new System.Drawing.Point(3, 25);
            this._lbstSource.Name = "_lbstSource";
            this._lbstSource.Size = new System.Drawing.Size(197, 25);
            this._lbstSource.TabIndex = 0;
            this._lbstSource.Text = "?Contact Source";
            // 
            // _lbDeviceDisplayName
            // 
            this._lbDeviceDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._lbDeviceDisplayName.AutoEllipsis = true;
            this._lbDeviceDisplayName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this._lbDeviceDisplayName.Location = new System.Drawing.Point(206, 0);
            this._lbDeviceDisplayName.Name = "_lbDeviceDisplayName";
            this._lbDeviceDisplayName.Size = new System.Drawing.Size(204, 20);
            this._lbDeviceDisplayName.TabIndex = 7;
            this._lbDeviceDisplayName.Text = "$device";
            // 
            // _lnAreaCodes
            // 
            this._lnAreaCodes.AutoSize = true;
            this._lnAreaCodes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lnAreaCodes.Location = new System.Drawing.Point(206, 50);
            this._lnAreaCodes.Name = "_lnAreaCodes";
            this._lnAreaCodes.Size = new System.Drawing.Size(131, 20);
            this._lnAreaCodes.TabIndex = 9;
            this._lnAreaCodes.TabStop = true;
            this._lnAreaCodes.Text = "[00 - 48][0 - 71]";
            this._lnAreaCodes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UA_ChangeAreaCodes);
            // 
            // _lbstDevice
            // 
            this._lbstDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this._lbstDevice.Location = new System.Drawing.Point(3, 0);
            this._lbstDevice.Name = "_lbstDevice";
            this._lbstDevice.Size = new System.Drawing.Size(100, 25);
            this._lbstDevice.TabIndex = 0;
            this._lbstDevice.Text = "?Device";
            // 
            // _lnContactSource
            // 
            this._lnContactSource.AutoEllipsis = true;
            this._lnContactSource.AutoSize = true;
            this._lnContactSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lnContactSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lnContactSource.Location = new System.Drawing.Point(206, 25);
            this._lnContactSource.Name = "_lnContactSource";
            this._lnContactSource.Size = new System.Drawing.Size(204, 25);
            this._lnContactSource.TabIndex = 9;
            this._lnContactSource.TabStop = true;
            this._lnContactSource.Text = "{contacts}";
            this._lnContactSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lnContacts_LinkClicked);
            // 
            // _pb
            // 
            this._pb.Location = new System.Drawing.Point(12, 12);
            this._pb.Name = "_pb";
            this._pb.Size = new System.Drawing.Size(110, 140);
            this._pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pb.TabIndex = 11;
            this._pb.TabStop = false;
            // 
            // line3D1
            // 
            this.line3D1.Dock = System.Windows.Forms.DockStyle.Top;
            this.line3D1.Location = new System.Drawing.Point(0, 0);
            this.line3D1.Margin = new System.Windows.Forms.Padding(7);
            this.line3D1.MinimumSize = new System.Drawing.Size(2, 2);
            this.line3D1.Name = "line3D1";
            this.line3D1.Size = new System.Drawing.Size(569, 5);
            this.line3D1.TabIndex = 13;
            // 
            // _btnTelephony
            // 
            this._btnTelephony.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnTelephony.Cursor = System.Windows.Forms.Cursors.Hand;
            this._btnTelephony.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btnTelephony.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnTelephony.Location = new System.Drawing.Point(288, 4);
            this._btnTelephony.Name = "_btnTelephony";
            this._btnTelephony.Size = new System.Drawing.Size(278, 45);
            this._btnTelephony.TabIndex = 12;
            this._btnTelephony.Text = "   ?Enable Telephony";
            this._btnTelephony.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnTelephony.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btnTelephony.UseVisualStyleBackColor = true;
            this._btnTelephony.Click += new System.EventHandler(this._btnTelephony_Click);
            // 
            // _container
            // 
            this._container.Dock = System.Windows.Forms.DockStyle.Fill;
            this._container.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._container.IsSplitterFixed = true;
            this._container.Location = new System.Drawing.Point(0, 0);
            this._container.Name = "_container";
            this._container.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _container.Panel1
            // 
            this._container.Panel1.Controls.Add(this._pnMain);
            // 
            // _container.Panel2
            // 
            this._container.Panel2.Controls.Add(this._pnUserAction);
            this._container.Panel2.Controls.Add(this.line3D1);
            this._container.Panel2MinSize = 0;
            this._container.Size = new System.Drawing.Size(569, 344);
            this._container.SplitterDistance = 282;
            this._container.TabIndex = 14;
            // 
            // _pnMain
            // 
            this._pnMain.Controls.Add(this._lvDetails);
            this._pnMain.Controls.Add(this._indBattery);
            this._pnMain.Controls.Add(this._pb);
            this._pnMain.Controls.Add(this._description);
            this._pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pnMain.Location = new System.Drawing.Point(0, 0);
            this._pnMain.Name = "_pnMain";
            this._pnMain.Size = new System.Drawing.Size(569, 282);
            this._pnMain.TabIndex = 15;
            // 
            // _lvDetails
            // 
            this._lvDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._lvDetails.ForeColor = System.Drawing.SystemColors.ControlText;
            this._lvDetails.Location = new System.Drawing.Point(12, 155);
            this._lvDetails.Margin = new System.Windows.Forms.Padding(0);
            this._lvDetails.Name = "_lvDetails";
            this._lvDetails.Size = new System.Drawing.Size(545, 115);
            this._lvDetails.TabIndex = 12;
            // 
            // _indBattery
            // 
            this._indBattery.BackColor = System.Drawing.Color.Transparent;
            this._indBattery.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_indBattery.BackgroundImage")));
            this._indBattery.Location = new System.Drawing.Point(97, 12);
            this._indBattery.Name = "_indBattery";
            this._indBattery.Size = new System.Drawing.Size(25, 14);
            this._indBattery.TabIndex = 1;
            // 
            // _pnUserAction
            // 
            this._pnUserAction.Controls.Add(this._btnTelephony);
            this._pnUserAction.Dock = System.Windows.Forms.DockStyle.Top;
            this._pnUserAction.Location = new System.Drawing.Point(0, 5);
            this._pnUserAction.Name = "_pnUserAction";
            this._pnUserAction.Size = new System.Drawing.Size(569, 52);
            this._pnUserAction.TabIndex = 15;
            // 
            // ViewTelephony
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._container);
            this.Name = "ViewTelephony";
            this.Size = new System.Drawing.Size(569, 344);
            this._description.ResumeLayout(false);
            this._description.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pb)).EndInit();
            this._container.Panel1.ResumeLayout(false);
            this._container.Panel2.ResumeLayout(false);
            this._container.ResumeLayout(false);
            this._pnMain.ResumeLayout(false);
            this._pnUserAction.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
