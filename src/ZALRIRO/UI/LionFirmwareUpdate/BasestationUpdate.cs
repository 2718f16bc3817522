/*
 * Fixed notice about the basestation update with one Continue button. The constructor applies a
 * CSS style to the HTML control and replaces the designer's placeholder title, content and button
 * label with wording resources. The button's DialogResult is OK, so clicking it closes the form
 * with that result when it is shown modally.
 */
using ZALRIRO.UI.Sources.UI.Core;
using Oblenia.Wording;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALRIRO.UI.LionFirmwareUpdate
{
    public class BasestationUpdate : ObleniaForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button _continueBtn;
        private ObleniaHtmlControl _htmlText;

        public BasestationUpdate()
        {
            InitializeComponent();

            // Set after InitializeComponent, which clears the style to an empty string.
            _htmlText.Style = "body{margin:10px} ol,ul{margin:10px 30px} ul{list-style:none} li{margin:5px 0} h2{font-size:14px;margin:5px 0}";

            this.Text = CommonWording.UI_TEXT_FWU_LION_BASESTATIONUPDATE_TITLE;
            _htmlText.Message = CommonWording.UI_TEXT_FWU_LION_BASESTATIONUPDATE_CONTENT;
            _continueBtn.Text = CommonWording.UI_TEXT_FWU_LION_BASESTATIONUPDATE_CONTINUE;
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
            this._continueBtn = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Size = new System.Drawing.Size(800, 10);
            // 
            // _pnMaster
            // 
            this._pnMaster.Size = new System.Drawing.Size(800, 425);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this._htmlText);
            this.panel1.Controls.Add(this._continueBtn);
            this.panel1.Location = new System.Drawing.Point(12, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(776, 413);
            this.panel1.TabIndex = 3;
            // 
            // _htmlText
            // 
            this._htmlText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._htmlText.Location = new System.Drawing.Point(3, 3);
            this._htmlText.Name = "_htmlText";
            this._htmlText.Size = new System.Drawing.Size(770, 378);
            this._htmlText.Style = "";
            this._htmlText.TabIndex = 9;
            // 
            // _continueBtn
            // 
            this._continueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._continueBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._continueBtn.Location = new System.Drawing.Point(698, 387);
            this._continueBtn.Name = "_continueBtn";
            this._continueBtn.Size = new System.Drawing.Size(75, 23);
            this._continueBtn.TabIndex = 8;
            this._continueBtn.Text = "?Continue";
            this._continueBtn.UseVisualStyleBackColor = true;
            // 
            // BasestationUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.panel1);
            this.Name = "BasestationUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?Firmware Update - Basestation Update";
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
