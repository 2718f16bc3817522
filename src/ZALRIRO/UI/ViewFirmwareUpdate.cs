/*
 * Shows a device's name, product, firmware version and picture, and turns the update button into
 * an indicator that blinks and carries a tooltip when the device is in emergency mode or needs an
 * update. Assigning Device fills the labels, runs the indicator logic and decides whether the
 * compatibility link is shown. UA_Refresh reads the firmware data from the device, saves the
 * device list, and then updates the label and the button on the UI thread. Clicking the button or
 * the link raises an event for the host to handle, and OnLoad replaces the placeholder captions
 * with localized text.
 */
using System;
using System.Windows.Forms;
using Oblenia.Wording;
using ZALRIRO.Structs;
using Melvinor.Threading;
using Melvinor.UI;
using System.Drawing;
using System.ComponentModel;

namespace ZALRIRO.UI
{
    /// <summary>
    /// user control for firmware updates
    /// </summary>
    public partial class ViewFirmwareUpdate : UserControl
    {
        Device _device;

        /// <summary>
        /// Static images loaded once from Program.ImageCache and shared by every instance; indFwu
        /// is the resting image, and the other two are the alternate frames for the emergency and
        /// update blinking.
        /// </summary>
        private static Image indFwu  = Program.ImageCache["Media/Icons/icon_fwu.png"];
        private static Image indFwue = Program.ImageCache["Media/Icons/icon_fwue.png"];
        private static Image indFwua = Program.ImageCache["Media/Icons/icon_fwua.png"];
        /// <summary>
        /// When set, these flags force the emergency or update indication for every instance,
        /// whatever the device reports.
        /// </summary>
        public static bool IndForceEmergency  = false;
        public static bool IndForceUpdateReq  = false;
        public static bool IndForceUpdatePsb  = false;

        /// <summary>
        /// Emergency takes precedence over update-required; returns the tooltip text, or null when
        /// neither applies, in which case the button keeps indFwu without animation.
        /// </summary>
        public static string IndicateFirmwareUpdate(ZALRIRO.Structs.Device device, Button btn)
        {
            // emergency mode and update highlighting

            string ret        = null;
            bool indicateEmg  = (device.LastConnectionState == ConnSt.Emergency || IndForceEmergency);
            bool indicateUpd  = new UserActionConfig.Firmware(device.SerialNumber).UpdateRequired || IndForceUpdateReq;

            // clear any other animation on this button
            Melvinor.UI.Animate.Clear(btn);

            btn.Image = indFwu;
            if (indicateEmg)
            {
                // emergency mode update requirement
                ret = CommonWording.HSUPD_EMERGENCY_MODE_DETECTED;
                int cnt = 0;
                Melvinor.UI.Animate.Interval(500, delegate ()
                {
                    // Each 500 ms tick flips the frame: the first tick (cnt 0) shows the emergency
                    // image, the second (cnt 1) the resting one, and so on.
                    btn.Image = ((cnt++ & 1) == 1) ? indFwu : indFwue;
                }, btn);
            }
            else if (indicateUpd)
            {
                // normal update requirement
                ret = CommonWording.HSUPD_THIS_HANDSET_CAN_BE_UPDATED;
                int cnt = 0;
                Melvinor.UI.Animate.Interval(500, delegate ()
                {
                    btn.Image = ((cnt++ & 1) == 1) ? indFwu : indFwua;
                }, btn);
            }
            return ret;
        }

        public void UpdateBtnView()
        {
            string ret = IndicateFirmwareUpdate(_device, _btnUpdateFirmware);
            _toolTip.SetToolTip(_btnUpdateFirmware, ret);
        }

        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)
        ]
        public Device Device
        {
            get
            {
                return _device;
            }
            // Null is stored and the method returns at once, leaving the labels as they were; for
            // a non-null device, ProductName must be non-null for the product check that follows.
            set
            {
                _device = value;
                if (_device == null)
                    return;

                UpdateBtnView();

                _lbDeviceDisplayName.Text = _device.FriendlyName;
                _lbProduct.Text = _device.ProductName;
                _lbFirmware.Text = _device.FirmwareVersion;
                Products.FetchPicture(value, _pb, Products.PictureKind.Compact);

                SetSL910CompatibilityUpdateVisibility();
            }
        }

        /// <summary>
        /// Sets the visibility of SL910CompatibilityUpdateLink based on the device type and version.
        /// If the device is SL910 and the second part of the firmware version is above 50 and below 70
        /// the link should be visible.
        /// </summary>
        private void SetSL910CompatibilityUpdateVisibility()
        {
            bool shouldShowLl = false;
            bool isSL910 = _device.ProductName.StartsWith("SL910");
            if (isSL910)
            {
                // For example, version "1.55.3" gives part "55" and the link is shown; "1.70.0"
                // hides it; a missing or non-numeric part parses to 0 and hides it.
                string[] versionParts = (_device.FirmwareVersion ?? "").Split('.');
                int subVersion; Int32.TryParse(versionParts.Length > 1 ? versionParts[1] : null, out subVersion);
                if (subVersion > 50 && subVersion < 70)
                {
                    shouldShowLl = true;
                }
            }

            _SL910CompatibilityUpdateLink.Visible = shouldShowLl;
        }


        /// <summary>
        /// User clicked update firmware button
        /// </summary>
        public event EventHandler NtFirmwareUpdateRequest = delegate { };

        /// <summary>
        /// User clicked SL910CompatibilityUpdateLink
        /// </summary>
        public event EventHandler NtLionFirmwareUpdateRequest = delegate { };

        public ViewFirmwareUpdate()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _lbstDevice.Text = CommonWording.UI_DW_SEARCH_CH_DEVICE;
            _btnUpdateFirmware.Text = CommonWording.HSUPD_UPDATE;
            _lbstFirmware.Text = CommonWording.HSUPD_FIRMWARE;
            _lbstProduct.Text = CommonWording.UI_DEVICE_PRODUCT;
            _SL910CompatibilityUpdateLink.Text = CommonWording.UI_TEXT_FWU_LION_COMPATIBILITY_UPDATE;
        }

        public void UpdateVersionInfo(string fwver)
        {
            // Runs synchronously on the UI context, so callers on worker threads can update the
            // label.
            ThreadUtils.InvokeContextSync(delegate ()
            {
                _lbFirmware.Text = fwver;
            });
        }

        public void UA_Refresh(object sender, EventArgs e)
        {
            // The callback copies the firmware URL and version from the device capabilities into
            // the Device, saves all devices, and updates the label; the button refresh is queued
            // asynchronously on the UI context.
            var deRe = ViewDeviceActions.DeviceAction(FindForm(), _device, CommonWording.UI_G_REFRESH, (h, ui) =>
            {
                _device.FirmwareUrl = h.Caps.FirmwareUrl.ToString();
                _device.FirmwareVersion = h.Caps.FirmwareVersion.ToString();
                var mm_support = h.Caps.Multimedia.LiveValue;

                Program.SerializeDevices();
                UpdateVersionInfo(_device.FirmwareVersion);

                ThreadUtils.InvokeContextAsync(delegate ()
                {
                    UpdateBtnView();
                });

                return null;
            });
            (FindForm() as ObleniaForm)?.HandleProgressCloseReason(deRe);
        }

        private void _btnUpdateFirmware_Click(object sender, EventArgs e)
        {
            // The events start with an empty delegate, so raising them needs no null check; the
            // indicator is re-evaluated after the handlers return.
            NtFirmwareUpdateRequest(this, EventArgs.Empty);
            UpdateBtnView();
        }

        private void SL910CompatibilityUpdateLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            NtLionFirmwareUpdateRequest(this, EventArgs.Empty);
        }
    }
}
