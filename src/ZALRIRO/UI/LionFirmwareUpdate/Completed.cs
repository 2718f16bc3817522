/*
 * Fixed message shown when the firmware update has finished, with a single Close button. The
 * constructor sets a CSS style and takes the title, HTML content and button label from the wording
 * resources. Because the button's DialogResult is OK, clicking it ends a modal display with that
 * result.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Oblenia.Wording;
using ZALRIRO.UI.Sources.UI.Core;

namespace ZALRIRO.UI.LionFirmwareUpdate
{
    public class Completed : ObleniaForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button _closeBtn;
        private ObleniaHtmlControl _htmlText;

        public Completed()
        {
            InitializeComponent();

            // Must come after InitializeComponent, which sets the style to an empty string.
            _htmlText.Style = "body{margin:10px} ol,ul{margin:10px 30px} ul{list-style:none} li{margin:5px 0} h2{font-size:14px;margin:5px 0}";

            this.Text = CommonWording.UI_TEXT_FWU_LION_COMPLETED_TITLE;
            _htmlText.Message = CommonWording.UI_TEXT_FWU_LION_COMPLETED_CONTENT;
            _closeBtn.Text = CommonWording.UI_TEXT_FWU_LION_COMPLETED_CLOSE;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this._htmlText = new ObleniaHtmlControl();
            this._closeBtn = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Size = new System.Drawing.Size(800, 10);
            // 
            // _pnMaster
            // 
            this._pnMaster.Size = new System.Drawing.Size(800, 525);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this._htmlText);
            this.panel1.Controls.Add(this._closeBtn);
            this.panel1.Location = new System.Drawing.Point(12, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(776, 513);
            this.panel1.TabIndex = 3;
            // 
            // _htmlText
            // 
            this._htmlText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._htmlText.Location = new System.Drawing.Point(0, 0);
            this._htmlText.Name = "_htmlText";
            this._htmlText.Size = new System.Drawing.Size(776, 481);
            this._htmlText.Style = "";
            this._htmlText.TabIndex = 11;
            // 
            // _closeBtn
            // 
            this._closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeBtn.Location = new System.Drawing.Point(698, 487);
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.Size = new System.Drawing.Size(75, 23);
            this._closeBtn.TabIndex = 7;
            this._closeBtn.Text = "?Close";
            this._closeBtn.UseVisualStyleBackColor = true;
            // 
            // Completed
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Name = "Completed";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?Firmware Update Done";
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
