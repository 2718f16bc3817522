/*
 * Shows a device's sync details in a two-column table, filled by RefreshInfo from the device, its
 * contact source, SettingsSupport's area codes and the internal database. OnLoad sets the wording
 * and fills the values; before the handle exists, setting Device only stores it. Each link and the
 * button raise their event through Raise, which refreshes the values once the handlers return.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using InternalDB;
using InternalDB.Interfaces;
using Melvinor.Diagnostics;
using Melvinor.UI;
using Oblenia.Middleware.Contacts;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The contact sync page of a handset: the handset, its PC contact source, the area codes the numbers are
    /// converted with and the time of the last sync, with the Synchronize button and the links to the advanced sync
    /// and to the contact source and area code settings (NtSynchronize, NtSynchronizePro, NtContactsChangeRequest,
    /// NtAreaCodesChangeRequest). The shown values are read again on Invalidate and after each of these events.
    /// </summary>
    public class ViewContactSynch : UserControl
    {
        #region events

        /// <summary>
        /// Each event starts with an empty delegate, so Raise can call it even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler NtSynchronize = delegate { };
        public event EventHandler NtSynchronizePro = delegate { };
        public event EventHandler NtAreaCodesChangeRequest = delegate { };
        public event EventHandler NtContactsChangeRequest = delegate { };

        #endregion

        #region fields

        private static readonly Logger log = new Logger("ViewContactSynch");

        private ZALRIRO.Structs.Device _device;

        private TableLayoutPanelEx _layout;
        private Label _lblTitle;
        private Label _lblDevice;
        private Label _lblDeviceValue;
        private Label _lblSource;
        private LinkLabel _lnkSource;
        private Label _lblAreaCodes;
        private LinkLabel _lnkAreaCodes;
        private Label _lblLastSynch;
        private Label _lblLastSynchValue;
        private Button _btnSynchronize;
        private LinkLabel _lnkSynchronizePro;
        private Label _lblSynchronizePro;
        private ToolTip _toolTip;

        #endregion

        public ViewContactSynch()
        {
            InitializeComponent();
        }

        public ZALRIRO.Structs.Device Device
        {
            get { return _device; }
            set
            {
                _device = value;
                // Before the handle exists, OnLoad calls RefreshInfo itself.
                if (IsHandleCreated) {
                    RefreshInfo();
                }
            }
        }

        /// <summary>
        /// The time of the last sync between the device and its contact source, as text; "-" if there was none.
        /// </summary>
        public string GetLastSynchDate()
        {
            try {
                // Any failure here, including a null _device, is logged and the method falls back
                // to "-".
                PipedContactManager pcm = new UserActionConfig.ContactSource(_device.SerialNumber).CreateContactManager();
                if (pcm != null) {
                    ContactsManagerID hsID = new ContactsManagerID(ContactsManagerType.Handset, _device.SerialNumber);
                    DateTime? time = InternalDataBase.GetInstance(Paths.DataRoot, null).GetSynchronizationTime(pcm.GetID(), hsID);
                    if (time.HasValue) {
                        // The "g" format gives the short date and time in the current culture.
                        return time.Value.ToString("g");
                    }
                }
            } catch (Exception ex) {
                log.WriteError("last sync date: {0}", ex.Message);
            }
            return "-";
        }

        /// <summary>Shows the values anew (after their settings changed), then repaints.</summary>
        public new void Invalidate()
        {
            RefreshInfo();
            base.Invalidate();
        }

        #region overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _lblTitle.Text = CommonWording.UI_F_SET_TCNT_MANAGE_SYNCHRONIZATION;
            _lblDevice.Text = CommonWording.UI_MW_LBDEVICE + ":";
            _lblSource.Text = CommonWording.UI_MW_LBPCSOURCE + ":";
            _lblAreaCodes.Text = CommonWording.UI_NUMBERS + ":";
            _lblLastSynch.Text = CommonWording.UI_TEXT_LASTSYNCHRONIZATION + ":";
            _btnSynchronize.Text = CommonWording.UI_M_SYNCHRONIZE;
            _lnkSynchronizePro.Text = CommonWording.UI_ADVANCED_SYNCHRONIZATION;
            _lblSynchronizePro.Text = CommonWording.UI_AS_DESC;
            _toolTip.SetToolTip(_lnkSource, CommonWording.UI_G_CLICK2CHANGE_TT);
            _toolTip.SetToolTip(_lnkAreaCodes, CommonWording.UI_G_CLICK2CHANGE_TT);
            RefreshInfo();
        }

        #endregion

        /// <summary>Raises the event, then shows the values anew: its handler synchronized or changed the settings.</summary>
        private void Raise(EventHandler handler)
        {
            handler(this, EventArgs.Empty);
            // A handler may dispose this view, for example by closing its window, so no refresh is
            // done then.
            if (!IsDisposed) {
                RefreshInfo();
            }
        }

        private void RefreshInfo()
        {
            // Without a device, the links keep their "-/-" text.
            if (_device == null) {
                return;
            }
            _lblDeviceValue.Text = _device.FriendlyName;
            _lnkSource.Text = new UserActionConfig.ContactSource(_device.SerialNumber).FormatHumanReadable();
            // Invalid area codes are shown as a red link with the not-valid wording instead of the
            // codes.
            bool acValid = SettingsSupport.ValidateAreaCodesConf() == ConversionNumbers.WRONG_AC.NONE;
            _lnkAreaCodes.Text = acValid ? SettingsSupport.FormatHumanReadableAreaCodes() : CommonWording.UI_TEXT_AC_NOT_VALID;
            _lnkAreaCodes.LinkColor = acValid ? Color.Blue : Color.Red;
            _lblLastSynchValue.Text = GetLastSynchDate();
        }

        /// <summary>
        /// Captions sit in column 0, sized to their content, and values in column 1, which takes
        /// the remaining width. The title, the button, the advanced link and its description span
        /// both columns across the eight rows.
        /// </summary>
        private void InitializeComponent()
        {
            this._layout = new TableLayoutPanelEx();
            this._lblTitle = new Label();
            this._lblDevice = new Label();
            this._lblDeviceValue = new Label();
            this._lblSource = new Label();
            this._lnkSource = new LinkLabel();
            this._lblAreaCodes = new Label();
            this._lnkAreaCodes = new LinkLabel();
            this._lblLastSynch = new Label();
            this._lblLastSynchValue = new Label();
            this._btnSynchronize = new Button();
            this._lnkSynchronizePro = new LinkLabel();
            this._lblSynchronizePro = new Label();
            this._toolTip = new ToolTip();
            this._layout.SuspendLayout();
            this.SuspendLayout();
            // 
            // _layout
            // 
            this._layout.ColumnCount = 2;
            this._layout.ColumnStyles.Add(new ColumnStyle());
            this._layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._layout.Controls.Add(this._lblTitle, 0, 0);
            this._layout.Controls.Add(this._lblDevice, 0, 1);
            this._layout.Controls.Add(this._lblDeviceValue, 1, 1);
            this._layout.Controls.Add(this._lblSource, 0, 2);
            this._layout.Controls.Add(this._lnkSource, 1, 2);
            this._layout.Controls.Add(this._lblAreaCodes, 0, 3);
            this._layout.Controls.Add(this._lnkAreaCodes, 1, 3);
            this._layout.Controls.Add(this._lblLastSynch, 0, 4);
            this._layout.Controls.Add(this._lblLastSynchValue, 1, 4);
            this._layout.Controls.Add(this._btnSynchronize, 0, 5);
            this._layout.Controls.Add(this._lnkSynchronizePro, 0, 6);
            this._layout.Controls.Add(this._lblSynchronizePro, 0, 7);
            this._layout.SetColumnSpan(this._lblTitle, 2);
            this._layout.SetColumnSpan(this._btnSynchronize, 2);
            this._layout.SetColumnSpan(this._lnkSynchronizePro, 2);
            this._layout.SetColumnSpan(this._lblSynchronizePro, 2);
            this._layout.Dock = DockStyle.Fill;
            this._layout.HeightSizingAllowed = true;
            this._layout.Name = "_layout";
            this._layout.RowCount = 8;
            // 
            // _lblTitle
            // 
            this._lblTitle.AutoSize = true;
            this._lblTitle.Font = new Font(this.Font, FontStyle.Bold);
            this._lblTitle.Margin = new Padding(3, 3, 3, 12);
            this._lblTitle.Text = "?Manage synchronization";
            // 
            // value labels and links
            // 
            foreach (Label l in new Label[] { this._lblDevice, this._lblDeviceValue, this._lblSource, this._lnkSource, this._lblAreaCodes,
                this._lnkAreaCodes, this._lblLastSynch, this._lblLastSynchValue, this._lblSynchronizePro }) {
                l.AutoSize = true;
                l.Margin = new Padding(3, 3, 3, 6);
            }
            this._lblLastSynchValue.Name = "_lblLastSynchValue";
            this._lnkSource.Text = "-/-";
            this._lnkSource.LinkClicked += delegate { Raise(NtContactsChangeRequest); };
            this._lnkAreaCodes.Text = "-/-";
            this._lnkAreaCodes.LinkClicked += delegate { Raise(NtAreaCodesChangeRequest); };
            // 
            // _btnSynchronize
            // 
            this._btnSynchronize.Margin = new Padding(3, 12, 3, 12);
            this._btnSynchronize.Name = "_btnSynchronize";
            this._btnSynchronize.Size = new Size(160, 30);
            this._btnSynchronize.Text = "?&Synchronize";
            this._btnSynchronize.UseVisualStyleBackColor = true;
            this._btnSynchronize.Click += delegate { Raise(NtSynchronize); };
            // 
            // _lnkSynchronizePro
            // 
            this._lnkSynchronizePro.AutoSize = true;
            this._lnkSynchronizePro.Name = "_lnkSynchronizePro";
            this._lnkSynchronizePro.Text = "?Advanced synchronization";
            this._lnkSynchronizePro.LinkClicked += delegate { Raise(NtSynchronizePro); };
            // 
            // ViewContactSynch
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this._layout);
            this.Name = "ViewContactSynch";
            this.Size = new Size(575, 320);
            this._layout.ResumeLayout(false);
            this._layout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
