/*
 * Shows one device as a picture, an editable name and an info icon whose tooltip lists the device
 * details, next to a column of feature buttons that OnLoad builds from the device's capability
 * flags. Each button handler hides the host form, opens a modal feature dialog, keeps it in the
 * static CurrentForm while it is open, and passes the dialog's close reason to the host
 * ObleniaForm. Its finally block clears CurrentForm and shows the host again. The static
 * DeviceAction connects to a device and runs a caller-supplied handler inside a FormProgress
 * dialog. A static busy flag, shared by every instance, makes it refuse to start while another
 * action is running. Editing the name stores it on the device, serializes the device list and
 * raises NtDeviceNameChanged.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Timers;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Melvinor.Lib.UI;
using Melvinor.UI;

using ZALRIRO.Structs;

using Oblenia.Wording;
using Oblenia.Middleware;
using InternalDB.Interfaces;
using Melvinor.Diagnostics;
using Melvinor.Threading;
using Melvinor.Protocols;
using Melvinor.Protocols.Obex;
using Melvinor.Data;
using Melvinor.Devices;
using Features = Melvinor.Data.Products.Features;

namespace ZALRIRO.UI
{
    public partial class ViewDeviceActions : MelvinorControl
    {
        /// <summary>
        /// Result of a DeviceActionHandler: DeviceAction passes both fields unchanged to the
        /// progress view's OnFinish.
        /// </summary>
        public class FinishDesc
        {
            public readonly FinishResult FinishResult;
            public readonly UserHelpContext UserHelpContext;

            public FinishDesc(FinishResult fr, UserHelpContext uhc)
            {
                FinishResult = fr;
                UserHelpContext = uhc;
            }
        }

        /// <summary>
        /// Receives a Handset opened on the already connected driver, plus the progress view for
        /// status output; returning null makes DeviceAction report Completed with
        /// UserHelpContext.Unknown.
        /// </summary>
        public delegate FinishDesc DeviceActionHandler(Handset h, IProgressView pv);

        static Logger log = new Logger("ViewDeviceActions");
        /// <summary>
        /// Static, so it is shared by all instances; each handler that sets it resets it to null in
        /// its finally block, so it is non-null only while that handler's dialog is open.
        /// </summary>
        static ObleniaFormTT _currentForm = null;
        /// <summary>
        /// Read and written through IsBusy, so that each change also switches SendToLink.
        /// </summary>
        static bool _isBusy = false;
        /// <summary>
        /// Cleared at the start of DeviceAction and set by its cancel handler; exposed to other
        /// code as CancelByUser.
        /// </summary>
        static bool _cancelActionFlag = false;
        private Device _device;
        private String[] fts = { "Contact Synchronization", "icon_syn", "Pictures and Ringtones", "icon_media", "Computer Telephony Integration", "icon_talk", "Firmware Update", "icon_fwu", "Handset Image Download", "icon_bkp", "Handset Image Upload", "icon_bkp2" };
        /// <summary>
        /// Assigned in OnLoad only when a firmware feature is present; while it is null,
        /// UpdateFwuButtonView does nothing.
        /// </summary>
        private Button btnFwu = null;
        
        public ViewDeviceActions()
        {
            InitializeComponent();
        }

        public ViewDeviceActions(Device dd)
            : this()
        {
            this.SetDevice(dd);			
        }

        public static ObleniaFormTT CurrentForm
        {
            get { return _currentForm; }
        }

        /// <summary>
        /// SendToLink.DeleteLink runs on every call, including when disposing is false; only the
        /// designer components are limited to the disposing path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SendToLink.DeleteLink();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons are added in the order the checks run; without a device the panel stays empty
        /// and the info icon gets no image.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_device == null)
                return;
            if (_device.Caps.HasFeatures(Features.SynContacts))
            {
                AppendFeatureButton(CommonWording.UI_F_SET_TCNT_CAPTION, "icon_syn", UA_Synchronize);
            }
            // With clip or screensaver transfer, the browse button uses icon_media when ringtones
            // are also supported, otherwise icon_clr; without either transfer feature no browse
            // button is added, whatever the ringtone flag says.
            bool haveFileTransfer = _device.Caps.HasFeatures(Features.FileTransferClip) || _device.Caps.HasFeatures(Features.FileTransferScreenSaver);
            bool haveRingtone = _device.Caps.HasFeatures(Features.FileTransferRingtone);
            if (haveFileTransfer)
            {
                if (haveRingtone)
                    AppendFeatureButton(CommonWording.UI_HE_TITLE, "icon_media", UA_Browse);

            }
            if (haveFileTransfer && !haveRingtone)
                AppendFeatureButton(CommonWording.UI_HE_TITLE, "icon_clr", UA_Browse);
            if (_device.Caps.HasFeatures(Features.Telephony))
            {
                AppendFeatureButton(CommonWording.UI_M_CTI, "icon_talk", UA_Telephony);
            }
            bool haveFirmaware = _device.Caps.HasFeatures(Features.FirmwareUpdate) || _device.Caps.HasFeatures(Features.FirmwareUpdateViaWebGui);
            if (haveFirmaware)
            {
                var bdaFwu = AppendFeatureButton(CommonWording.HSUPD_FIRMWARE_UPDATE, "icon_fwu", UA_FirmwareUpdate);
                btnFwu = bdaFwu.Button;
                // The first firmware indication is computed here; later refreshes go through
                // UpdateFwuButtonView.
                string tip = ViewFirmwareUpdate.IndicateFirmwareUpdate(_device, btnFwu);
                this._toolTip.SetToolTip(bdaFwu, tip);
            }
            
            // A device whose friendly name is exactly "GigaSlide" gets the GigaSlide button and
            // skips the handset probe below.
            if (_device != null && _device.FriendlyName == "GigaSlide")
            {
                AppendFeatureButton("?GigaSlide", "reddot", UA_GigaSlide);
            }
            else
            {
                try
                {
                    // Opens a short-lived Handset on the device URL to refresh the stored
                    // features; the backup button appears only if the handset reports a feature
                    // dump. Any failure, such as an unreachable device, is swallowed and only
                    // leaves the button out.
                    String url = _device.Url;
                    using (var hset = new Handset(url))
                    {
                        hset.Driver.Authorizer = new Hardware.ObleniaAuthorizer(_device);
                        DeviceFinder.UpdateFeaturesOfDevice(_device, hset);
                        if (hset.Caps.GetFeatureDump())
                        {
                            AppendFeatureButton(CommonWording.HSIMG_DATA_BACKUP, "icon_bkp", UA_HandsetImage);
                        }
                    }
                }
                catch { }
            }            

            this._pnInfoIcon.BackgroundImage = Program.ImageCache["Media/Icons/icon_inf.png"];
            this._pnInfoIcon.BackgroundImageLayout = ImageLayout.Zoom;
        }

        /// <summary>
        /// The label gets three leading spaces so the text keeps clear of the icon. A missing icon
        /// is ignored. The flow break after each button puts every button on its own row, and the
        /// container is returned so the caller can reach its inner Button.
        /// </summary>
        ButtonDeviceAction AppendFeatureButton(string label, string icon, EventHandler action)
        {
            var bda = new ButtonDeviceAction();
            bda.Button.Text = "   " + label;
            bda.Button.Click += new EventHandler(action);
            try
            {
                bda.Button.Image = Program.ImageCache["Media/Icons/" + icon + ".png"];
            }
            catch { }
            this._pnAction.Controls.Add(bda);
            this._pnAction.SetFlowBreak(bda, true);
            return bda;
        }

        /// <summary>
        /// Recomputes the firmware indication and tooltip every time it is called, so the button
        /// reflects the device's current state after an update.
        /// </summary>
        private void UpdateFwuButtonView()
        {
            if (this.btnFwu != null)
            {
                string tip = ViewFirmwareUpdate.IndicateFirmwareUpdate(_device, this.btnFwu);
                this._toolTip.SetToolTip(this.btnFwu, tip);
            }
        }

        /// <summary>
        /// Counterpart to the FindForm().Hide() in each handler; it refreshes the firmware button
        /// before the host form becomes visible again.
        /// </summary>
        void ShowUp()
        {
            UpdateFwuButtonView();
            FindForm().Show();
        }

        /// <summary>
        /// Any invalidation of the control also refreshes the firmware button and its tooltip.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            UpdateFwuButtonView();
        }

        /// <summary>
        /// The close reason is forwarded only when the host form is an ObleniaForm; any other host
        /// ignores it.
        /// </summary>
        void HandleProgressCloseReason(UserHelpContext progressResult)
        {
            var form = FindForm() as ObleniaForm;
            if (form != null)
            {
                form.HandleProgressCloseReason(progressResult);
            }
        }

        /// <summary>
        /// Shows the wait cursor while the dialog is built, then restores the arrow before hiding
        /// the host. Exceptions are swallowed, and the finally block still shows the host again.
        /// </summary>
        public void UA_Synchronize(Object sender, EventArgs ea)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                UserHelpContext progressResult = UserHelpContext.Unknown;
                using (var fcs = new FormContactSynch(_device))
                {
                    _currentForm = fcs;
                    this.Cursor = Cursors.Arrow;
                    FindForm().Hide();
                    fcs.ShowDialog(this);
                    progressResult = fcs.CloseReasonUserHelpContext;
                }
                HandleProgressCloseReason(progressResult);
            }
            catch (Exception) { }
            finally
            {
                _currentForm = null;
                ShowUp();
            }
        }

        public void UA_Browse(object sender, EventArgs ea)
        {
            UA_Browse(sender, ea, null, null);
        }

        /// <summary>
        /// A non-empty key makes the explorer show a custom message. The SendToLink link exists
        /// only while the explorer is open and is deleted in the finally block.
        /// </summary>
        public void UA_Browse(object sender, EventArgs ea, string key,string message)		
        {			
            try
            { 
                FindForm().Hide();
                var progressResult = UserHelpContext.Unknown;
                using (var ffe = new FormFileExplorer(_device))
                {
                    _currentForm = ffe;
                    SendToLink.CreateLink();
                    if(!string.IsNullOrEmpty(key)){
                        ffe.SetCustomMessage(key, message);
                    }
                    ffe.ShowDialog(this);
                    progressResult = ffe.CloseReasonUserHelpContext;
                }
                HandleProgressCloseReason(progressResult);
            }
            catch (Exception) { }
            finally
            {
                SendToLink.DeleteLink();
                _currentForm = null;
                ShowUp();
            }            
        }

        public void UA_Telephony(Object sender, EventArgs ea)
        {
            FindForm().Hide();
            try
            {
                UserHelpContext progressResult = UserHelpContext.Unknown;
                using (var cti = new FormTelephony(_device))
                {
                    _currentForm = cti;
                    cti.ShowDialog(this);
                    progressResult = cti.CloseReasonUserHelpContext;
                }
                HandleProgressCloseReason(progressResult);
            }
            catch (Exception) { }
            finally
            {
                _currentForm = null;
                ShowUp();
            }
        }

        /// <summary>
        /// Devices that update through a web GUI get only a warning dialog; the host is never
        /// hidden, so no ShowUp is needed.
        /// </summary>
        public void UA_FirmwareUpdate(Object sender, EventArgs ea)
        {
            if (_device.Caps.HasFeatures(Features.FirmwareUpdateViaWebGui))
            {
                FirmwareUpdateDialogManager.Instance.ShowDialog(FirmwareUpdateDialogManager.FUD.UseWebGui, null, MessageType.Warning, UserHelpContext.Unknown);
                return;
            }

            try
            {
                FindForm().Hide();
                UserHelpContext progressResult = UserHelpContext.Unknown;
                using (var cti = new FormFirmwareUpdate(_device))
                {
                    _currentForm = cti;
                    cti.ShowDialog(this);
                    progressResult = cti.CloseReasonUserHelpContext;
                    // Called before the dialog is disposed so the info tooltip shows any firmware
                    // version that changed during the update.
                    UpdateDeviceInfo();
                }
                HandleProgressCloseReason(progressResult);
            }
            catch { }
            finally
            {
                _currentForm = null;
                ShowUp();
            }
        }

        /// <summary>
        /// Opens the slide dialog without a device; it does not set CurrentForm and forwards no
        /// close reason.
        /// </summary>
        public void UA_GigaSlide(Object semder, EventArgs ea)
        {
            try
            {
                FindForm().Hide();
                using (var ngs = new FormSlideTile())
                {
                    ngs.ShowDialog(this);
                }
            }
            catch { }
            finally
            {
                ShowUp();
            }
        }

        public void UA_HandsetImage(Object semder, EventArgs ea)
        {
            try
            {
                FindForm().Hide();
                UserHelpContext progressResult = UserHelpContext.Unknown;
                using (var hsi = new FormHandsetImage(_device))
                {
                    _currentForm = hsi;
                    hsi.ShowDialog(this);
                    progressResult = hsi.CloseReasonUserHelpContext;
                    // Refreshes the info tooltip in case the image transfer changed device details
                    // such as the firmware version.
                    UpdateDeviceInfo();
                }
                HandleProgressCloseReason(progressResult);
            }
            catch { }
            finally
            {
                _currentForm = null;
                ShowUp();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Device Device
        {
            get { return _device; }
        }

        /// <summary>
        /// The device must not be null: its FriendlyName and the fields read by UpdateDeviceInfo
        /// are used right away.
        /// </summary>
        public void SetDevice(Device device)
        {
            var _dd = device;
            this._device = _dd;
            Products.FetchPicture(_dd, this._pb, Products.PictureKind.Compact);
            this._lbName.Content = this._device.FriendlyName;
            UpdateDeviceInfo();
        }

        /// <summary>
        /// Builds the info text from a type line and a serial line, plus a firmware line only when
        /// FirmwareVersion is non-empty; for example, an empty version gives two lines and "2.1"
        /// gives three. The info icon's click handler shows the same text.
        /// </summary>
        public void UpdateDeviceInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(CommonWording.UI_F_SET_TDEV_GD_TYPE);
            sb.Append(": ");
            sb.Append(_device.ProductName);
            sb.Append(System.Environment.NewLine);
            sb.Append(CommonWording.UI_F_SET_TDEV_GD_SN);
            sb.Append(": ");
            sb.Append(_device.SerialNumber);
            if (!String.IsNullOrEmpty(_device.FirmwareVersion))
            {
                sb.Append(System.Environment.NewLine);
                sb.Append(CommonWording.UI_F_SET_TDEV_GD_FW);
                sb.Append(": ");
                sb.Append(_device.FirmwareVersion);
            }

            this._toolTip.SetToolTip(this._pnInfoIcon, sb.ToString());
        }
        /// <summary>
        /// Initialised with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event EventHandler NtDeviceNameChanged = delegate { };
        /// <summary>
        /// Each name edit is written to the device and persisted at once through
        /// Program.SerializeDevices before listeners are told.
        /// </summary>
        private void _lbName_NtContentChanged(object sender, EventArgs e)
        {
            this._device.FriendlyName = this._lbName.Content;
            Program.SerializeDevices();
            this.NtDeviceNameChanged(this, EventArgs.Empty);
        }

        private void _pnInfoIcon_Click(object sender, EventArgs e)
        {
            ObleniaMessageBox.Show(this,
                this._toolTip.GetToolTip(this._pnInfoIcon),
                CommonWording.UI_G_INFORMATION,
                ObleniaMessageBox.Buttons.OK,
                MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// While busy, SendToLink is disabled; clearing the flag enables it again.
        /// </summary>
        private static bool IsBusy
        {
            get { return _isBusy; }
            set 
            { 
                _isBusy = value;
                SendToLink.Enabled = !_isBusy;
            }
        }

        public static bool CancelByUser
        {
            get { return _cancelActionFlag; }
            set { _cancelActionFlag = value; }
        }

        /// <summary>
        /// Blocks until the progress dialog closes and returns its close reason. It returns
        /// UserHelpContext.Unknown without showing anything if another action is already running.
        /// </summary>
        public static UserHelpContext DeviceAction(
            Form parent, Device device, string title, DeviceActionHandler dah
            )
        {
            // The flag is cleared before the busy check, so a call rejected as busy still resets
            // it.
            _cancelActionFlag = false;
            ManualResetEvent abort = new ManualResetEvent(false);
            // Runs when the progress dialog raises NtAbort. It marks the cancel and signals the
            // event that Hardware.ConnectToDevice receives, so a pending connect can be stopped.
            EventHandler<EventArgs> onCancel = (a, b) =>
            {
                _cancelActionFlag = true;
                abort.Set();
            };

            if (IsBusy)
                return UserHelpContext.Unknown;
            IsBusy = true;
            using (var fp = new FormProgress(parent, title))
            {
                try
                {
                    IProgressView progressView = fp.ProgressView;
                    fp.NtAbort += onCancel;
                    // The work is attached to NtOnceShown, so connecting and the handler run only
                    // after the progress dialog is on screen.
                    fp.NtOnceShown += (a, b) =>
                        {
                            fp.ProgressView.SetStatus(CommonWording.UI_TEXT_CONNECTING);
                            HandsetDriver hd = Hardware.ConnectToDevice(abort, device, progressView.Progress);
                            // A zero timeout only checks whether an abort already happened during
                            // the connect; in that case the driver is released and a cancelled
                            // status is shown.
                            if (abort.WaitOne(0, false))
                            {
                                ThreadUtils.Dispose(ref hd);
                                progressView.SetStatus(CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Warning);
                            }
                            // With no driver the method returns before OnProgress and OnFinish,
                            // leaving the dialog to be closed by the user.
                            if (hd == null)
                                return;

                            FinishDesc fdsc = null;
                            try
                            {
                                using (Handset h = new Handset(hd))
                                {
                                    fdsc = dah(h, progressView);
                                }
                            }
                            catch (ObexEntryException)
                            {
                                fdsc = new FinishDesc(
                                    FinishResult.Error, UserHelpContext.TransportBluetoothSwitching
                                    );
                                progressView.Progress.OnMessage(
                                    CommonWording.TRANSPORT_IDLE_MODE, MessageType.Warning,
                                    UserHelpContext.TransportBluetoothSwitching
                                    );
                            }
                            catch (Exception)
                            {
                                fdsc = new FinishDesc(
                                    FinishResult.Critical, UserHelpContext.Unknown
                                    );
                                progressView.Progress.OnMessage(
                                    CommonWording.FUM_INTERNAL_ERROR, MessageType.Error,
                                    UserHelpContext.Unknown
                                    );
                            }

                            // Progress is pushed to 100 before finishing, whatever the outcome.
                            progressView.Progress.OnProgress(100.0f);
                            if (fdsc != null)
                                progressView.Progress.OnFinish(fdsc.FinishResult, fdsc.UserHelpContext);
                            else
                                progressView.Progress.OnFinish(FinishResult.Completed, UserHelpContext.Unknown);
                        };
                    // The returned reason is read after the modal dialog closes; the finally block
                    // releases the busy flag even if showing the dialog throws.
                    fp.ShowDialog(parent);
                    return fp.CloseReasonUserHelpContext;
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }
        
        static Device _designDevice = null;
        /// <summary>
        /// Created on first access and cached in _designDevice, so every later call returns the
        /// same instance.
        /// </summary>
        public static Device DesignDevice
        {
            get { return _designDevice ?? (_designDevice = CreateDesignDevice()); }
        }

        /// <summary>
        /// Fills every displayed field with fixed sample values so the control can render without a
        /// real device.
        /// </summary>
        static Device CreateDesignDevice()
        {
            return new Device()
            {
                BthAddr = "(00-11-22-33-44-55)",
                BthName = "Bth Desmond",
                DectName = "Dect Desmond",
                FriendlyName = "Friend Desmond",
                LastConnectionState = ConnSt.Success,
                ProductName = "Desmond",
                SerialNumber = "0123456789",
                Url = "oblenia-bt://(00-11-22-33-44-55)",
                VoipName = "VoIP Desmond"
            };
        }
    }
}
