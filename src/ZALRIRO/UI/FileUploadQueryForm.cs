/*
 * Modal dialog that asks whether to send a picture as a screensaver or as a clip picture. The
 * screensaver button returns DialogResult.Yes and the clip-picture button returns No, so the
 * caller reads the choice from ShowDialog. Escape closes the dialog.
 */
namespace ZALRIRO.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Oblenia.Wording;

    public class FileUploadQueryForm : ObleniaForm
    {
        private IContainer components = null;
        private GroupBox groupBox1;
        private Button btnClippicture;
        private Button btnScreensaver;
        private Label label1;
        private const int KEY_ESCAPE = 27;
        
        public FileUploadQueryForm()
        {
            this.InitializeComponent();
            this.updateWording();
        }

        
        /// <summary>
        /// Runs after InitializeComponent so the "?" placeholder texts are replaced by the shared
        /// wording.
        /// </summary>
        private void updateWording()
        {
            Text = CommonWording.UI_F_FUQ_CAPTION;
            btnClippicture.Text = CommonWording.UI_F_FUQ_B_CP;
            btnScreensaver.Text = CommonWording.UI_F_FUQ_B_SS;
            groupBox1.Text = CommonWording.UI_F_FUQ_GROUP;
            label1.Text = CommonWording.UI_F_FUQ_PROMPT;

        }

        /// <summary>
        /// KeyPreview lets this handler see Escape (character 27) even when a button has focus.
        /// </summary>
        private void FileUploadQueryForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == KEY_ESCAPE)
            {
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClippicture = new System.Windows.Forms.Button();
            this.btnScreensaver = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this._pnTopGlow.Size = new System.Drawing.Size(250, 10);
            this._pnMaster.Size = new System.Drawing.Size(250, 175);
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.btnClippicture);
            this.groupBox1.Controls.Add(this.btnScreensaver);
            this.groupBox1.Location = new System.Drawing.Point(13, 46);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(223, 113);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "?Would you like to send picture as:";
            this.btnClippicture.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnClippicture.Location = new System.Drawing.Point(53, 60);
            this.btnClippicture.Name = "btnClippicture";
            this.btnClippicture.Size = new System.Drawing.Size(143, 35);
            this.btnClippicture.TabIndex = 1;
            this.btnClippicture.Text = "?Clip Picture";
            this.btnClippicture.UseVisualStyleBackColor = true;
            this.btnScreensaver.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnScreensaver.Location = new System.Drawing.Point(53, 19);
            this.btnScreensaver.Name = "btnScreensaver";
            this.btnScreensaver.Size = new System.Drawing.Size(143, 35);
            this.btnScreensaver.TabIndex = 0;
            this.btnScreensaver.Text = "?Screensaver";
            this.btnScreensaver.UseVisualStyleBackColor = true;
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(13, 162);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(223, 49);
            this.label1.TabIndex = 4;
            this.label1.Text = "?Please, refer to handset manual, how to use transferred resources.";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(250, 250);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(250, 250);
            this.Name = "FileUploadQueryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?Send resources";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FileUploadQueryForm_KeyPress);
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
