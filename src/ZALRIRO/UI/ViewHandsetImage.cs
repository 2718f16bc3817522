/*
 * Saves the handset's memory image to a file the user chooses. Setting Device proposes a path in
 * the documents folder, and Browse can replace it through a save dialog. Backup checks that the
 * target folder exists, then hands a delegate to ViewDeviceActions.DeviceAction. That delegate
 * reads the dump from the handset's file system while reporting progress, writes it to the file,
 * and returns a finish result. The help context that DeviceAction returns goes to the hosting form
 * when that form is an ObleniaForm.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using InternalDB.Interfaces;
using Melvinor.Devices;
using Oblenia.Wording;
using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The handset image (data backup): the handset's memory image, read over its data link, saved to the file the
    /// user picks.
    /// </summary>
    public class ViewHandsetImage : UserControl
    {
        private Device _device;

        private Label _lblDisclaimer;
        private Label _lblPath;
        private TextBox _tbPath;
        private Button _btnBrowse;
        private Button _btnBackup;
        private SaveFileDialog _dlgSave;

        public ViewHandsetImage()
        {
            InitializeComponent();

            _lblDisclaimer.Text = CommonWording.HSIMG_DISCLAIMER;
            _lblPath.Text = CommonWording.HSIMG_BACKUP_FILE_PATH;
            _btnBackup.Text = CommonWording.HSIMG_BTN_DOWNLOAD;
        }

        /// <summary>The handset to back up; the file is named after it in the documents folder until one is picked.</summary>
        public Device Device
        {
            get { return _device; }
            set
            {
                _device = value;
                // For example, a product "P1" with serial "42" gives "P1_42.bin" in My Documents;
                // setting the device again overwrites any path picked before.
                _tbPath.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                    _device.ProductName + "_" + _device.SerialNumber + ".bin");
            }
        }

        private void _btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current path; cancelling it leaves the text unchanged.
            _dlgSave.FileName = _tbPath.Text;
            if (_dlgSave.ShowDialog(FindForm()) == DialogResult.OK)
                _tbPath.Text = _dlgSave.FileName;
        }

        private void _btnBackup_Click(object sender, EventArgs e)
        {
            // The path is read once here, so the delegate below writes to this name even if the
            // text box changes later.
            string fileName = _tbPath.Text;
            string folder = Path.GetDirectoryName(fileName);
            // A bare file name has no folder part and is refused as well.
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                ObleniaMessageBox.Show(CommonWording.HSIMG_DIR_NOT_FOUND);
                return;
            }

            UserHelpContext uhc = ViewDeviceActions.DeviceAction(FindForm(), _device, CommonWording.HSIMG_DATA_BACKUP, delegate(Handset h, IProgressView pv)
            {
                pv.Progress.OnMessage(CommonWording.HSIMG_DATA_BACKUP, MessageType.Information, UserHelpContext.NoContext);
                // Progress is reported only when the expected total is positive, which also keeps
                // the division off zero. It is capped at 100 if more arrives than expected; 512 of
                // 2048 gives 25.
                byte[] image = h.FileSystem.GetDump(delegate(int currentCount, int expectedTotal, byte[] data, object param)
                {
                    if (expectedTotal > 0)
                        pv.Progress.OnProgress(Math.Min(100f, currentCount * 100f / expectedTotal));
                }, null);
                try
                {
                    // The whole image is written at once, replacing an existing file. Access and
                    // I/O failures end the action with an error and the SAVE_FAILED help context.
                    File.WriteAllBytes(fileName, image);
                }
                catch (UnauthorizedAccessException)
                {
                    pv.Progress.OnMessage(CommonWording.HSIMG_ACCESS_NOT_ALLOWED, MessageType.Error, UserHelpContext.SAVE_FAILED);
                    return new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.SAVE_FAILED);
                }
                catch (IOException)
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_SAVE_FAILED, MessageType.Error, UserHelpContext.SAVE_FAILED);
                    return new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.SAVE_FAILED);
                }
                pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_SUCCESS, MessageType.OK, UserHelpContext.NoContext);
                return new ViewDeviceActions.FinishDesc(FinishResult.OK, UserHelpContext.NoContext);
            });

            // The finished action's help context reaches the form only when the form is an
            // ObleniaForm.
            ObleniaForm obleniaForm = FindForm() as ObleniaForm;
            if (obleniaForm != null)
            {
                obleniaForm.HandleProgressCloseReason(uhc);
            }
        }

        private void InitializeComponent()
        {
            this._lblDisclaimer = new Label();
            this._lblPath = new Label();
            this._tbPath = new TextBox();
            this._btnBrowse = new Button();
            this._btnBackup = new Button();
            this._dlgSave = new SaveFileDialog();
            this.SuspendLayout();
            // 
            // _lblDisclaimer
            // 
            this._lblDisclaimer.Location = new Point(0, 0);
            this._lblDisclaimer.Name = "_lblDisclaimer";
            this._lblDisclaimer.Size = new Size(578, 48);
            this._lblDisclaimer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // 
            // _lblPath
            // 
            this._lblPath.AutoSize = true;
            this._lblPath.Location = new Point(0, 60);
            this._lblPath.Name = "_lblPath";
            // 
            // _tbPath
            // 
            this._tbPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._tbPath.Location = new Point(0, 80);
            this._tbPath.Name = "_tbPath";
            this._tbPath.Size = new Size(538, 20);
            // 
            // _btnBrowse
            // 
            this._btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnBrowse.Location = new Point(544, 78);
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Size = new Size(34, 23);
            this._btnBrowse.Text = "...";
            this._btnBrowse.Click += new EventHandler(this._btnBrowse_Click);
            // 
            // _btnBackup
            // 
            this._btnBackup.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnBackup.Location = new Point(458, 116);
            this._btnBackup.Name = "_btnBackup";
            this._btnBackup.Size = new Size(120, 28);
            this._btnBackup.Click += new EventHandler(this._btnBackup_Click);
            // 
            // _dlgSave
            // 
            this._dlgSave.Filter = "*.bin|*.bin";
            this._dlgSave.OverwritePrompt = true;
            // 
            // ViewHandsetImage
            // 
            this.Controls.Add(this._lblDisclaimer);
            this.Controls.Add(this._lblPath);
            this.Controls.Add(this._tbPath);
            this.Controls.Add(this._btnBrowse);
            this.Controls.Add(this._btnBackup);
            this.Name = "ViewHandsetImage";
            this.Size = new Size(578, 322);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
