using System;
using System.Windows.Forms;
using InternalDB.Interfaces;
using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The window of one device: its picture, name and a button per job it can do (ViewDeviceActions). Closing it
    /// ends the program (Quit) unless the user went back to the profiles or a job closed it with a reason
    /// (CloseReasonUserHelpContext, e.g. the handset was lost).
    /// </summary>
    public class FormSingleDevice : ObleniaFormTT
    {
        #region fields

        private readonly Device _device;
        private ViewDeviceActions _view;
        private bool _quit = true;

        #endregion

        #region constructor

        public FormSingleDevice(Device device)
        {
            _device = device;
            InitializeComponent();

            _view.SetDevice(device);
            _view.NtDeviceNameChanged += delegate { Text = _device.FriendlyName; };
            Text = device.FriendlyName;

            UA_Back += FormSingleDevice_UA_Back;
            UA_Settings += FormSingleDevice_UA_Settings;
        }

        #endregion

        /// <summary>True when the program is to end with this window.</summary>
        public bool Quit
        {
            get { return _quit; }
        }

        public override string HelpTopic
        {
            get { return HelpIDs.WINDOW_MAIN; }
        }

        /// <summary>A job that ends with a reason closes the window; the program goes on (profiles, USB rescan).</summary>
        public override void HandleProgressCloseReason(UserHelpContext progressResult)
        {
            if (progressResult != UserHelpContext.Unknown)
                _quit = false;
            base.HandleProgressCloseReason(progressResult);
        }

        /// <summary>CTI with the program's start (SettingsSupport.Telephony.RunAtStartup): the telephony window opens once.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (SettingsSupport.Telephony.RunAtStartup && _device.Caps.HasFeatures(Melvinor.Data.Products.Features.Telephony))
            {
                SettingsSupport.Telephony.RunAtStartup = false;
                BeginInvoke((MethodInvoker)delegate { _view.UA_Telephony(this, EventArgs.Empty); });
            }
        }

        #region event handler

        private void FormSingleDevice_UA_Back(object sender, EventArgs e)
        {
            _quit = false;
            Close();
        }

        private void FormSingleDevice_UA_Settings(object sender, EventArgs e)
        {
            using (FormSettings frmSett = new FormSettings(_device))
            {
                frmSett.ShowDialog(this);
            }
            _view.Invalidate();
        }

        #endregion

        private void InitializeComponent()
        {
            _view = new ViewDeviceActions();
            SuspendLayout();
            _pnMaster.Padding = new Padding(12);
            _view.BackColor = System.Drawing.Color.White;
            _view.Dock = DockStyle.Fill;
            _view.Name = "_view";
            _pnMaster.Controls.Add(_view);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(600, 390);
            MinimumSize = new System.Drawing.Size(600, 390);
            Name = "FormSingleDevice";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
