/*
 * Hosts the firmware-update view and runs two update flows when the view raises its request
 * events: a handset flow and a multi-step wizard flow that adds the dialogs it shows before and
 * after the update. Each flow opens a modal progress form, and that form's Shown event starts a
 * background worker. The worker connects to the device, checks the link type and the firmware
 * source, asks whether an update is needed and then runs FirmwareUpdateManager.FirmwareUpdate.
 * While the update runs, IsInsideFirmwareUpdate cancels closing of this form and the shutdown,
 * standby and logoff notifications, and the progress form stays open until the worker sets
 * CanClose.
 */
using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;

using Features = Melvinor.Data.Products.Features;
using Melvinor.Devices;
using Melvinor.Diagnostics;
using Melvinor.Protocols.AT.Struct;
using Melvinor.Runtime;
using Melvinor.Threading;
using Melvinor.UI;

using ZALRIRO.UI.LionFirmwareUpdate;
using ZALRIRO.UI.Properties;

using Oblenia.Firmware;
using Oblenia.Wording;

using InternalDB.Interfaces;

namespace ZALRIRO.UI
{
	using global::Oblenia.Wording;

	public partial class FormFirmwareUpdate : ObleniaFormTT
	{
		private static Logger log = new Logger("FWUForm");

		/// <summary>
		/// When set, the battery check reads the level as 29, which is below the threshold of 30,
		/// so the low-battery prompt always appears for a handset that passes the product-name
		/// check.
		/// </summary>
		public static bool ForceLowBatteryLevel = false;
		public static bool ForceSkipActualFirmwareUpdate = false;

		/// <summary>
		/// Assigned only by the device constructor, which is also the only place the two
		/// update-request handlers are attached.
		/// </summary>
		private Structs.Device _device;

		public FormFirmwareUpdate()
		{
			InitializeComponent();

			// All three system notifications share one guard, so shutdown, standby and logoff are
			// refused in the same way for as long as an update is running.
			base.NtSystemShutdown += SystemEventGuard;
			base.NtSystemStandbyQuery += SystemEventGuard;
			base.NtSystemUserLogoff += SystemEventGuard;

			UA_Settings += FormFirmwareUpdate_UA_Settings;
		}

		/// <summary>
		/// Opens the settings dialog for the device the view holds, with the firmware-update
		/// settings page selected and marked, and disposes it once the modal dialog returns.
		/// </summary>
		void FormFirmwareUpdate_UA_Settings(object sender, EventArgs e)
		{
			using (FormSettings form = new FormSettings(_view.Device))
			{
				form.Select(typeof(ViewSettFWU));
				form.Mark(typeof(ViewSettFWU));

				form.ShowDialog(this);
			}
		}

		private void SystemEventGuard(object sender, MessageEventArgs m)
		{
			m.Cancel = IsInsideFirmwareUpdate;
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the controls from InitializeComponent exist
		/// before the device is handed to the view and the view's events are attached.
		/// </summary>
		public FormFirmwareUpdate(Structs.Device device)
			: this()
		{
			_device = device;
			_view.Device = device;
			_view.NtFirmwareUpdateRequest += _view_NtFirmwareUpdateRequest;
			_view.NtLionFirmwareUpdateRequest += _view_NtLionFirmwareUpdateRequest;

			this.Text = CommonWording.HSUPD_FIRMWARE_UPDATE;

		}

		/// <summary>
		/// Fixed help page name for this form.
		/// </summary>
		public override string HelpTopic
		{
			get
			{
				return "Main_Application-Firmware-Update.htm";
			}
		}

		/// <summary>
		/// Refuses closing for the whole time IsInsideFirmwareUpdate is true, whether that comes
		/// from a running update or from the public force flag.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = IsInsideFirmwareUpdate;
		}

		private bool IsInsideFirmwareUpdate
		{
			// Reads true while an update is running or while ForceIsInsideFirmwareUpdate is set,
			// but the setter only changes the running-update flag, so the force flag can be
			// cleared only from outside.
			get { return _isInsideFirmwareUpdate || ForceIsInsideFirmwareUpdate; }
			set { _isInsideFirmwareUpdate = value; }
		}

		private bool _isInsideFirmwareUpdate = false;
		public bool ForceIsInsideFirmwareUpdate = false;

		/// <summary>
		/// Progress dialog whose closing is refused while CanClose is false; the flows clear
		/// CanClose before showing it and set it again only when the worker finishes or the user
		/// declines the disclaimer.
		/// </summary>
		private class FormFwuProgress : FormProgress
		{
			public bool CanClose = true;

			public FormFwuProgress(Form owner, String msg)
				: base(owner, msg)
			{ }

			protected override void OnClosing(CancelEventArgs e)
			{
				e.Cancel = !CanClose;
			}
		}

		/// <summary>
		/// Written by the worker's connection-failure handler and read on the UI thread after the
		/// progress dialog closes, so a failed connection skips the view refresh; it is reset after
		/// every run.
		/// </summary>
		private bool suppressRefresh = false;

		/// <summary>
		/// Default firmware source for the wizard flow; a non-empty registry tweak replaces it.
		/// </summary>
		private const string lionFirmwareUpdateUrl = "http://update.firmware.example/firmware/lion2_hs/lion__upd_initial.bin";

		/// <summary>
		/// Handset flow, started by the view's update request; devices that have the web-GUI update
		/// feature only get a dialog that points to the web GUI, and nothing else runs.
		/// </summary>
		void _view_NtFirmwareUpdateRequest(object sender, EventArgs ea)
		{
			if (this._device.Caps.HasFeatures(Features.FirmwareUpdateViaWebGui))
			{
				FirmwareUpdateDialogManager.Instance.ShowDialog(
					FirmwareUpdateDialogManager.FUD.UseWebGui,
					null,
					MessageType.Attention,
					InternalDB.Interfaces.UserHelpContext.NOID);

				return;
			}

			// Read here on the UI thread and used later in the error switch to pick the
			// major-error dialog variant that allows emergency mode.
			bool canEmergency = this._device.Caps.HasFeatures(Features.EmergencyMode);
			ManualResetEvent abort = new ManualResetEvent(false);
			// Pressing the dialog's abort sets the event, and the worker polls it without waiting
			// at fixed checkpoints, so an abort is noticed only at the next check.
			FormFwuProgress fp = new FormFwuProgress(this, CommonWording.HSUPD_FIRMWARE_UPDATE);
			fp.NtAbort += delegate { abort.Set(); };
			try
			{
				fp.CanClose = false;
				IProgressView pv = fp.ProgressView;
				IProgressNotification pn = pv.Progress;

				// Because of two events, ensure the update is not run twice by a TP
				bool running = false;

				// Shown can fire more than once, so the running flag makes sure only one worker
				// ever starts for this dialog.
				fp.Shown += delegate // Must be done delayed as OnLoad() resets Results
				{
					if (running)
						return;
					running = true;

					ThreadUtils.InvokeAsync(delegate
					{
						// Taken from the device's serial number and later passed as the first
						// argument of FirmwareUpdate.
						string fwVersionPreUpdate = this._device.SerialNumber;
						bool isEmergencyMode = false;
						String fwUrl = String.Empty;
						bool updateRequired = false;
						bool error = false;

						FinishResult finishResult = FinishResult.Unknown;
						UserHelpContext helpContext = UserHelpContext.NOID;

						FirmwareUpdateManager fuMgr = null;

						#region Access to the Handset
						// Progress moves in fixed steps of 10 through the checks, 10 on connecting
						// and 60 after the manager is built, and is set to 100 at the error label.
						pv.Progress.OnProgress(10.0f); // report initial progress
						pv.SetStatus(CommonWording.UI_TEXT_CONNECTING);

						HandsetDriver handsetDriver = Hardware.ConnectToDevice(
							abort,
							this._device,
							pv.Progress,
							Hardware.Sanity.AllowConnectionToHandsetInEmergency);

						// An abort during connecting only sets a status line here; the null check
						// that follows decides whether the flow stops.
						if (abort.WaitOne(0, false))
						{
							ThreadUtils.Dispose(ref handsetDriver);
							pv.SetStatus(CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Attention);
						}

						// No driver means no connection; the flow goes to the error label without
						// adding its own message.
						if (handsetDriver == null)
						{
							error = true;
							goto __error;
						}

						using (Handset handset = new Handset(handsetDriver))
						{
							pv.Progress.OnProgress(20.0f);
							// If the capability value is not a ConnectionInterface, the flow goes
							// to the error label without a message.
							ConnectionInterface connectionInterface = handset.Caps.Connection.Value as ConnectionInterface;
							if (connectionInterface == null)
							{
								error = true;
								goto __error;
							}

							isEmergencyMode = connectionInterface.State == ConnectionInterface.StateEnum.EmergencyMode;

							pv.Progress.OnProgress(30.0f);
							if (isEmergencyMode)
								pv.Progress.OnMessage(CommonWording.HSUPD_EMERGENCY_MODE_DETECTED, MessageType.Information, UserHelpContext.NOID);

							ConnectionInterface iFace = (ConnectionInterface)connectionInterface;

							// Only the USB UART interface counts as USB; every other interface is
							// allowed only through the registry tweak below.
							bool isUSB = (iFace.Interface == ConnectionInterface.InterfaceEnum.USB_UART);

							// string.Compare is case-sensitive here, so only the exact value yes
							// enables non-USB updates; a missing entry compares as unequal and
							// leaves it disabled.
							bool bluetooth = string.Compare(Tweaker.Registry["FWU-BluetoothAllowed"], "yes") == 0;

							pv.Progress.OnProgress(40.0f);
							if (!isUSB && !bluetooth)
							{
								pv.Progress.OnMessage(CommonWording.HSUPD_UPDATE_ONLY_USB, MessageType.Error, UserHelpContext.NOID);
								error = true;
								goto __error;
							}

							// Install the correct path ... by default ... if the registry contains an alternate location
							// use it to update the firmware.
							fwUrl = SettingsSupport.PrepareFirmwareUrl(handset.Caps.FirmwareUrl.ToString(), _device.ProductName);

							// The registry key is the device's product name plus _fwurl, so a
							// product named ABC reads ABC_fwurl, and any non-empty value there
							// overrides the URL built from the handset's capabilities.
							string tweakedFwUrl = Tweaker.Registry[this._device.ProductName + "_fwurl"];
							if (!string.IsNullOrEmpty(tweakedFwUrl))
								fwUrl = tweakedFwUrl;

							pv.Progress.OnProgress(50.0f);
							// An empty URL, from both the capabilities and the registry, means
							// this handset cannot be updated.
							if (string.IsNullOrEmpty(fwUrl))
							{
								pv.Progress.OnMessage(CommonWording.HSUPD_FIRMWARE_UPDATE_NOT_SUPPORTED, MessageType.Error, UserHelpContext.NOEMERGENCY);
								error = true;
								goto __error;
							}

							fuMgr = new FirmwareUpdateManager(fwUrl, isEmergencyMode);
							// Pre-filling the version with the current firmware means that, when
							// no update is needed, the version stored after the label is simply
							// the one already installed.
							try { fuMgr.FirmwareVersionAfterUpdate = handset.Caps.FirmwareVersion.ToString(); } catch (Exception) { } // if data is missing

							pv.Progress.OnProgress(60.0f);

							// quickupdate script only when handset is in normal mode, not in emergency mode
							if (!isEmergencyMode)
							{
								// Shared handler for the three link-level exceptions: it finishes
								// the progress as Failed right away and sets suppressRefresh so
								// the view is not refreshed after the dialog closes.
								Melvinor.Runtime.Action connectionFailed = delegate
								{
									pv.Progress.OnMessage(CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, UserHelpContext.NOID);
									pv.Progress.OnFinish(FinishResult.Failed, UserHelpContext.NOID);
									pv.SetStatus(CommonWording.UI_LINK_CONNECTIONFAILED);
									suppressRefresh = true;
									error = true;
								};

								try
								{
									// The check result is also written to the per-serial-number
									// user config so the required-update state is kept; the
									// exception handlers below leave updateRequired false.
									updateRequired = fuMgr.QuickUpdateCheck(handsetDriver, true, pv.Progress, abort);
									new UserActionConfig.Firmware(this._device.SerialNumber).UpdateRequired = updateRequired;
								}
								catch (FirmwareUpdateException e)
								{
									pv.Progress.OnMessage(e.UiMessage, MessageType.Error, e.HelpContext);
									error = true;
								}
								catch (Melvinor.IO.DataLinkException)
								{
									connectionFailed();
								}
								catch (System.IO.IOException)
								{
									connectionFailed();
								}
								catch (InvalidConnectionStateException)
								{
									connectionFailed();
								}
								catch (Exception)
								{
									pv.Progress.OnMessage(CommonWording.FUM_INTERNAL_ERROR, MessageType.Error, UserHelpContext.NOID);
									error = true;
								}
							}
							else
							{
								// QuickUpdateCheck is not executed in emergency mode, as communication with quickupdate script is not possible then
								// no information about the actual values is available, if no update is required, but not forced property is set
								updateRequired = true;
							}

							// The global force flag turns a negative check into a required update,
							// even after a check that failed without throwing.
							updateRequired |= FirmwareUpdateManager.ForceUpdateRequired;

							// Jumping with error still false leads to the already-updated branch,
							// which reports NotRequired.
							if (!updateRequired)
								goto __error;

							if (abort.WaitOne(0, false))
							{
								ThreadUtils.Dispose(ref handsetDriver);
								pv.Progress.OnMessage(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention, UserHelpContext.NOID);
								pv.SetStatus(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention);
								error = true;
								goto __error;
							}

							// Any exception while reading the product name leaves the flag false,
							// so the battery check is skipped.
							bool isSL910 = false;

							try
							{
								isSL910 = handset.Caps.ProductName.Value.ToString().StartsWith("SL910");
							}
							catch (System.Exception) { }

							// Only handsets whose product name starts with the checked prefix, and
							// that report a battery state, are checked; with a level of 45 nothing
							// happens, with 29 the user is asked.
							if (isSL910)
							{
								var batteryState = handset.Caps.BatteryState.Value as BatteryState;

								if (batteryState != null)
								{
									int batteryLevel = (ForceLowBatteryLevel) ? 29 : batteryState.Value;

									if (batteryLevel < 30)
									{
										// The prompt runs synchronously through
										// ThreadUtils.InvokeContextSync, so the worker waits for
										// the answer; anything other than Yes sets the abort
										// event, which the next check turns into a cancel.
										ThreadUtils.InvokeContextSync(() =>
										{
											DialogResult dlgRes = ObleniaMessageBox.Show(this,
												CommonWording.UI_FUD_DISCLAIER_LOW_BATTERY,
												CommonWording.HSUPD_FIRMWARE_UPDATE,
												ObleniaMessageBox.Buttons.YesNo,
												MessageBoxIcon.Warning);

											if (dlgRes != DialogResult.Yes)
											{
												abort.Set();
											}
										});
									}
								}
							}

							if (abort.WaitOne(0, false))
							{
								ThreadUtils.Dispose(ref handsetDriver);
								pv.Progress.OnMessage(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention, UserHelpContext.NOID);
								pv.SetStatus(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention);
								error = true;
								goto __error;
							}

						}

					// Every early exit from the checks lands here; the path taken is decided by
					// error and updateRequired.
					__error: // we may jump here while in the using(...) block - the handset is disposed

						pn.OnProgress(100);

						if (!error)
						{
							if (updateRequired)
							{
								// first ask for the disclaimer
								DialogResult dlgRes = DialogResult.No;
								// dlgRes starts as No, so the update goes ahead only if the
								// disclaimer dialog really returns Yes.
								ThreadUtils.InvokeContextSync(delegate
								{
									dlgRes = FirmwareUpdateDialogManager.Instance.ShowDialog(
										FirmwareUpdateDialogManager.FUD.Disclaimer,
										null,
										MessageType.Information,
										UserHelpContext.FWU_NOTES);
								});

								// A declined disclaimer finishes the progress as Canceled and
								// leaves the worker without storing a version or changing
								// finishResult.
								if (dlgRes != DialogResult.Yes)
								{
									fp.CanClose = true;	// This allows window closing when all worked fine .
									pv.Progress.OnMessage(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention, UserHelpContext.NOID);
									pv.SetStatus(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention);
									pv.Progress.OnProgress(100);
									pv.Progress.OnFinish(FinishResult.Canceled, UserHelpContext.FWU_NOTES);
									return;
								}

								bool result = false;

								try
								{
									// Set just before the update and cleared in finally, so
									// closing and system shutdown are refused only while
									// FirmwareUpdate is running, including when it throws.
									this.IsInsideFirmwareUpdate = true;
									result = fuMgr.FirmwareUpdate(fwVersionPreUpdate, pv, abort);

									// A false result without an exception leaves error unset, so
									// the version is still stored below while the progress
									// finishes as Failed.
									finishResult = result ? FinishResult.Successful : FinishResult.Failed;
									if (result)
									{
										// Queued asynchronously on the UI context: it clears the
										// stored update-required flag, refreshes the view's button
										// state and shows the success dialog, and the worker does
										// not wait for it.
										ThreadUtils.InvokeContextAsync(delegate
										{
											new UserActionConfig.Firmware(this._device.SerialNumber).UpdateRequired = false;
											this._view.UpdateBtnView();

											FirmwareUpdateDialogManager.Instance.ShowDialog(
											FirmwareUpdateDialogManager.FUD.Success,
											CommonWording.HSUPD_FIRMWARE_UPDATE_SUCCESSFUL,
											MessageType.Success,
											UserHelpContext.NOID);
										});


									}
								}
								catch (FirmwareUpdateException e)
								{
									var fud = FirmwareUpdateDialogManager.FUD.Unknown;
									var mt = MessageType.Unknown;

									// Five help contexts count as major errors and get the
									// emergency or no-emergency dialog depending on the device
									// feature; every other context gets the minor dialog with
									// Attention type.
									switch (e.HelpContext)
									{
										case UserHelpContext.FW_UNKNOWN:
										case UserHelpContext.FW_NOT_FOUND:
										case UserHelpContext.FW_LEN_INVALID:
										case UserHelpContext.FW_UPDATE_FAILED:
										case UserHelpContext.Device_FirmwareUpdate_GeneralError:
											fud = (canEmergency) ? FirmwareUpdateDialogManager.FUD.MajorError : FirmwareUpdateDialogManager.FUD.MajorErrorNoEmergency;
											mt = MessageType.Error;
											break;
										default:
											fud = FirmwareUpdateDialogManager.FUD.MinorError;
											mt = MessageType.Attention;
											break;
									}


									pv.Progress.OnMessage(e.UiMessage, mt, e.HelpContext);
									pv.SetStatus(e.UiMessage, mt, e.HelpContext);

									ThreadUtils.InvokeContextAsync(delegate
									{
										FirmwareUpdateDialogManager.Instance.ShowDialog(
										fud,
										e.UiMessage,
										mt,
										e.HelpContext);
									});

									error = true;
								}
								catch (Exception)
								{
									pv.SetStatus(CommonWording.FUM_INTERNAL_ERROR, MessageType.Error);
									pv.Progress.OnMessage(CommonWording.FUM_INTERNAL_ERROR, MessageType.Error);

									error = true;
								}
								finally
								{
									this.IsInsideFirmwareUpdate = false;
								}
							}
							else
							{
								pv.SetStatus(CommonWording.HSUPD_HS_ALREADY_UPDATED, MessageType.Attention);
								pv.Progress.OnMessage(CommonWording.HSUPD_HS_ALREADY_UPDATED, MessageType.Attention);
								finishResult = FinishResult.NotRequired;
							}

							// Reached both after an update attempt that did not throw and when no
							// update was needed; the device list is saved with the version held by
							// the manager.
							this._device.FirmwareVersion = fuMgr.FirmwareVersionAfterUpdate;
							Program.SerializeDevices();
							_view.UpdateVersionInfo(fuMgr.FirmwareVersionAfterUpdate);
						}
						// An error always overrides the result, including a Successful one set
						// before a later failure.
						if (error) finishResult = FinishResult.Failed;
						#endregion

						// Closing is allowed only now, after the final status is set; helpContext
						// is never changed in this method, so OnFinish always gets NOID.
						fp.CanClose = true;	// This allows window closing when all worked fine .

						pv.Progress.OnProgress(100);
						pv.Progress.OnFinish(finishResult, helpContext);
					});
				};
				// ShowDialog blocks the UI thread until the progress dialog is closed, which the
				// worker allows only by setting CanClose at its end.
				fp.ShowDialog(this);

				// A connection failure skips the view refresh, so its failure status is not
				// replaced.
				if (!suppressRefresh)
					this._view.UA_Refresh(this, null);

				suppressRefresh = false;
			}
			finally
			{
				// The progress dialog is disposed whether the flow ends normally or throws.
				if (fp != null) fp.Dispose();
			}
		}

		/// <summary>
		/// Wizard flow: four dialogs must each return OK before any device access, and a Completed
		/// dialog is shown at the end only if nothing failed or was aborted.
		/// </summary>
		private void _view_NtLionFirmwareUpdateRequest(object sender, EventArgs ea)
		{
			// Captured by the worker delegate, so failures there also set this flag, which is read
			// after the progress dialog closes.
			var error = false;
			if (!ShowDialogAndGetResult<Remark>())
			{
				return;
			}

			if (!ShowDialogAndGetResult<GeneralInfo>())
			{
				return;
			}

			if (!ShowDialogAndGetResult<BasestationUpdate>())
			{
				return;
			}

			if (!ShowDialogAndGetResult<HandsetUpdate>())
			{
				return;
			}

			// Checked after the wizard dialogs, so a web-GUI device goes through all four before
			// being pointed to the web GUI.
			if (this._device.Caps.HasFeatures(Features.FirmwareUpdateViaWebGui))
			{
				FirmwareUpdateDialogManager.Instance.ShowDialog(
					FirmwareUpdateDialogManager.FUD.UseWebGui,
					null,
					MessageType.Attention,
					InternalDB.Interfaces.UserHelpContext.NOID);

				return;
			}

			bool canEmergency = this._device.Caps.HasFeatures(Features.EmergencyMode);
			ManualResetEvent abort = new ManualResetEvent(false);
			FormFwuProgress fp = new FormFwuProgress(this, CommonWording.HSUPD_FIRMWARE_UPDATE);
			fp.NtAbort += delegate { abort.Set(); };
			try
			{
				fp.CanClose = false;
				IProgressView pv = fp.ProgressView;
				IProgressNotification pn = pv.Progress;

				// Because of two events, ensure the update is not run twice by a TP
				bool running = false;

				fp.Shown += delegate // Must be done delayed as OnLoad() resets Results
				{
					if (running)
						return;
					running = true;

					ThreadUtils.InvokeAsync(delegate
					{
						string fwVersionPreUpdate = this._device.SerialNumber;
						bool isEmergencyMode = false;
						String fwUrl = String.Empty;
						bool updateRequired = false;

						FinishResult finishResult = FinishResult.Unknown;
						UserHelpContext helpContext = UserHelpContext.NOID;

						FirmwareUpdateManager fuMgr = null;

						#region Access to the Handset
						pv.Progress.OnProgress(10.0f); // report initial progress
						pv.SetStatus(CommonWording.UI_TEXT_CONNECTING);

						HandsetDriver handsetDriver = Hardware.ConnectToDevice(
							abort,
							this._device,
							pv.Progress,
							Hardware.Sanity.AllowConnectionToHandsetInEmergency);

						if (abort.WaitOne(0, false))
						{
							ThreadUtils.Dispose(ref handsetDriver);
							pv.SetStatus(CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Attention);
						}

						if (handsetDriver == null)
						{
							error = true;
							goto __error;
						}

						using (Handset handset = new Handset(handsetDriver))
						{
							pv.Progress.OnProgress(20.0f);
							ConnectionInterface connectionInterface = handset.Caps.Connection.Value as ConnectionInterface;
							if (connectionInterface == null)
							{
								error = true;
								goto __error;
							}

							isEmergencyMode = connectionInterface.State == ConnectionInterface.StateEnum.EmergencyMode;

							pv.Progress.OnProgress(30.0f);
							if (isEmergencyMode)
								pv.Progress.OnMessage(CommonWording.HSUPD_EMERGENCY_MODE_DETECTED, MessageType.Information, UserHelpContext.NOID);

							ConnectionInterface iFace = (ConnectionInterface)connectionInterface;

							bool isUSB = (iFace.Interface == ConnectionInterface.InterfaceEnum.USB_UART);

							bool bluetooth = string.Compare(Tweaker.Registry["FWU-BluetoothAllowed"], "yes") == 0;

							pv.Progress.OnProgress(40.0f);
							if (!isUSB && !bluetooth)
							{
								pv.Progress.OnMessage(CommonWording.HSUPD_UPDATE_ONLY_USB, MessageType.Error, UserHelpContext.NOID);
								error = true;
								goto __error;
							}

							// Unlike the handset flow, the URL does not come from the handset's
							// capabilities but from the fixed constant, and a single fixed
							// registry key can override it.
							fwUrl = lionFirmwareUpdateUrl;

							string tweakedFwUrl = Tweaker.Registry["SL910_Compatible_fwurl"];
							if (!string.IsNullOrEmpty(tweakedFwUrl))
								fwUrl = tweakedFwUrl;

							pv.Progress.OnProgress(50.0f);
							if (string.IsNullOrEmpty(fwUrl))
							{
								pv.Progress.OnMessage(CommonWording.HSUPD_FIRMWARE_UPDATE_NOT_SUPPORTED, MessageType.Error, UserHelpContext.NOEMERGENCY);
								error = true;
								goto __error;
							}

							fuMgr = new FirmwareUpdateManager(fwUrl, isEmergencyMode);
							try { fuMgr.FirmwareVersionAfterUpdate = handset.Caps.FirmwareVersion.ToString(); } catch (Exception) { } // if data is missing

							pv.Progress.OnProgress(60.0f);

							// QuickUpdateCheck is not executed in emergency mode, as communication with quickupdate script is not possible then
							// no information about the actual values is available, if no update is required, but not forced property is set
							if (!isEmergencyMode)
							{
								Melvinor.Runtime.Action connectionFailed = delegate
								{
									pv.Progress.OnMessage(CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, UserHelpContext.NOID);
									pv.Progress.OnFinish(FinishResult.Failed, UserHelpContext.NOID);
									pv.SetStatus(CommonWording.UI_LINK_CONNECTIONFAILED);
									suppressRefresh = true;
									error = true;
								};

								try
								{
									// Unlike the handset flow, the check result is not written to
									// the user config.
									updateRequired = fuMgr.QuickUpdateCheck(handsetDriver, true, pv.Progress, abort);
								}
								catch (FirmwareUpdateException e)
								{
									pv.Progress.OnMessage(e.UiMessage, MessageType.Error, e.HelpContext);
									error = true;
								}
								catch (Melvinor.IO.DataLinkException)
								{
									connectionFailed();
								}
								catch (System.IO.IOException)
								{
									connectionFailed();
								}
								catch (InvalidConnectionStateException)
								{
									connectionFailed();
								}
								catch (Exception)
								{
									pv.Progress.OnMessage(CommonWording.FUM_INTERNAL_ERROR, MessageType.Error, UserHelpContext.NOID);
									error = true;
								}
							}
							else
							{
								// QuickUpdateCheck is not executed in emergency mode, as communication with quickupdate script is not possible then
								// no information about the actual values is available, if no update is required, but not forced property is set
								updateRequired = true;
							}

							// The global force flag also applies in this flow.
							updateRequired |= FirmwareUpdateManager.ForceUpdateRequired;

							if (!updateRequired)
								goto __error;

							if (abort.WaitOne(0, false))
							{
								ThreadUtils.Dispose(ref handsetDriver);
								pv.Progress.OnMessage(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention, UserHelpContext.NOID);
								pv.SetStatus(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention);
								error = true;
								goto __error;
							}

							bool isSL910 = false;

							try
							{
								isSL910 = handset.Caps.ProductName.Value.ToString().StartsWith("SL910");
							}
							catch (System.Exception) { }

							if (isSL910)
							{
								var batteryState = handset.Caps.BatteryState.Value as BatteryState;

								if (batteryState != null)
								{
									// Same battery rule as in the handset flow: a level below 30
									// asks the user, and any answer but Yes sets abort.
									int batteryLevel = (ForceLowBatteryLevel) ? 29 : batteryState.Value;

									if (batteryLevel < 30)
									{
										ThreadUtils.InvokeContextSync(() =>
										 {
											 DialogResult dlgRes = ObleniaMessageBox.Show(this,
												 CommonWording.UI_FUD_DISCLAIER_LOW_BATTERY,
												 CommonWording.HSUPD_FIRMWARE_UPDATE,
												 ObleniaMessageBox.Buttons.YesNo,
												 MessageBoxIcon.Warning);

											 if (dlgRes != DialogResult.Yes)
											 {
												 abort.Set();
											 }
										 });
									}
								}
							}

							if (abort.WaitOne(0, false))
							{
								ThreadUtils.Dispose(ref handsetDriver);
								pv.Progress.OnMessage(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention, UserHelpContext.NOID);
								pv.SetStatus(CommonWording.HSUPD_OPERATION_CANCELED, MessageType.Attention);
								error = true;
								goto __error;
							}

						}

					// All early exits jump here, and the using block disposes the handset when the
					// jump leaves it.
					__error: // we may jump here while in the using(...) block - the handset is disposed

						pn.OnProgress(100);

						if (!error)
						{
							// No disclaimer is shown here, since the wizard dialogs were answered
							// before the progress dialog opened.
							if (updateRequired)
							{
								bool result = false;

								try
								{
									this.IsInsideFirmwareUpdate = true;
									result = fuMgr.FirmwareUpdate(fwVersionPreUpdate, pv, abort);

									finishResult = result ? FinishResult.Successful : FinishResult.Failed;
									if (result)
									{
										// Queued on the UI context: it clears the stored
										// update-required flag and shows the success dialog;
										// unlike the handset flow, the button view is not
										// refreshed.
										ThreadUtils.InvokeContextAsync(delegate
										{
											new UserActionConfig.Firmware(this._device.SerialNumber).UpdateRequired = false;
											FirmwareUpdateDialogManager.Instance.ShowDialog(
											FirmwareUpdateDialogManager.FUD.Success,
											CommonWording.HSUPD_FIRMWARE_UPDATE_SUCCESSFUL,
											MessageType.Success,
											UserHelpContext.NOID);
										});
									}
								}
								catch (FirmwareUpdateException e)
								{
									var fud = FirmwareUpdateDialogManager.FUD.Unknown;
									var mt = MessageType.Unknown;

									switch (e.HelpContext)
									{
										case UserHelpContext.FW_UNKNOWN:
										case UserHelpContext.FW_NOT_FOUND:
										case UserHelpContext.FW_LEN_INVALID:
										case UserHelpContext.FW_UPDATE_FAILED:
										case UserHelpContext.Device_FirmwareUpdate_GeneralError:
											fud = (canEmergency) ? FirmwareUpdateDialogManager.FUD.MajorError : FirmwareUpdateDialogManager.FUD.MajorErrorNoEmergency;
											mt = MessageType.Error;
											break;
										default:
											fud = FirmwareUpdateDialogManager.FUD.MinorError;
											mt = MessageType.Attention;
											break;
									}


									pv.Progress.OnMessage(e.UiMessage, mt, e.HelpContext);
									pv.SetStatus(e.UiMessage, mt, e.HelpContext);

									ThreadUtils.InvokeContextAsync(delegate
									{
										FirmwareUpdateDialogManager.Instance.ShowDialog(
										fud,
										e.UiMessage,
										mt,
										e.HelpContext);
									});

									error = true;
								}
								catch (Exception)
								{
									pv.SetStatus(CommonWording.FUM_INTERNAL_ERROR, MessageType.Error);
									pv.Progress.OnMessage(CommonWording.FUM_INTERNAL_ERROR, MessageType.Error);

									error = true;
								}
								finally
								{
									this.IsInsideFirmwareUpdate = false;
								}
							}
							else
							{
								pv.SetStatus(CommonWording.HSUPD_HS_ALREADY_UPDATED, MessageType.Attention);
								pv.Progress.OnMessage(CommonWording.HSUPD_HS_ALREADY_UPDATED, MessageType.Attention);
								finishResult = FinishResult.NotRequired;
							}

							this._device.FirmwareVersion = fuMgr.FirmwareVersionAfterUpdate;
							Program.SerializeDevices();
							_view.UpdateVersionInfo(fuMgr.FirmwareVersionAfterUpdate);
						}
						if (error) finishResult = FinishResult.Failed;

						#endregion

						// Allows the progress dialog to close once the final result is known.
						fp.CanClose = true;	// This allows window closing when all worked fine .

						pv.Progress.OnProgress(100);
						pv.Progress.OnFinish(finishResult, helpContext);
					});
				};
				fp.ShowDialog(this);

				if (!suppressRefresh)
					this._view.UA_Refresh(this, null);

				suppressRefresh = false;
			}
			finally
			{
				if (fp != null) fp.Dispose();
			}

			// An abort from the dialog or from the low-battery prompt counts as an error, so the
			// Completed dialog is skipped.
			error |= abort.WaitOne(0, false);

			if (!error)
				if (!ShowDialogAndGetResult<Completed>())
					return;
		}

		/// <summary>
		/// Creates the form through its parameterless constructor and shows it modally without an
		/// owner; only OK gives true, so Cancel or closing the window gives false, and the form is
		/// disposed either way.
		/// </summary>
		private bool ShowDialogAndGetResult<T>() where T : Form, new()
		{
			bool result = true;

			using (T remarkForm = new T())
			{
				if (remarkForm.ShowDialog() != DialogResult.OK)
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Refreshes the view with the toolbar button's own event arguments.
		/// </summary>
		private void _tsbRefresh_Click(object sender, EventArgs e)
		{
			_view.UA_Refresh(this, e);
		}

		/// <summary>
		/// Back closes the form, which OnClosing refuses while an update is running.
		/// </summary>
		private void FormFirmwareUpdate_UA_Back(object sender, EventArgs e)
		{
			this.Close();
		}


		#region Wording
		/// <summary>
		/// The wording is set after the base load so the localized texts replace the placeholder
		/// texts set by the designer.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.updateWording();
		}

		/// <summary>
		/// Sets the title and the refresh button text from the wording tables; the button itself
		/// shows only its image.
		/// </summary>
		private void updateWording()
		{
			this.Text = CommonWording.HSUPD_FIRMWARE_UPDATE;

			this._tsbRefresh.Text = CommonWording.UI_G_REFRESH;
		}

		#endregion
	}
}
