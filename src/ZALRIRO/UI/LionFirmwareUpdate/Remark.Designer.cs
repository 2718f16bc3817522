namespace ZALRIRO.UI.LionFirmwareUpdate
{
    partial class Remark
    {
        private System.Windows.Forms.Panel _pn;
        private System.Windows.Forms.Button _quitBtn;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _continueBtn;
        private ZALRIRO.UI.Sources.UI.Core.ObleniaHtmlControl _htmlText;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._pn = new System.Windows.Forms.Panel();
            this._htmlText = new ZALRIRO.UI.Sources.UI.Core.ObleniaHtmlControl();
            this._quitBtn = new System.Windows.Forms.Button();
            this._continueBtn = new System.Windows.Forms.Button();
            this._pn.SuspendLayout();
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
            // _pn
            // 
            this._pn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pn.BackColor = System.Drawing.Color.White;
            this._pn.Controls.Add(this._htmlText);
            this._pn.Controls.Add(this._quitBtn);
            this._pn.Controls.Add(this._continueBtn);
            this._pn.Location = new System.Drawing.Point(12, 56);
            this._pn.Name = "_pn";
            this._pn.Size = new System.Drawing.Size(776, 513);
            this._pn.TabIndex = 3;
            // 
            // _htmlText
            // 
            this._htmlText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._htmlText.Location = new System.Drawing.Point(3, 3);
            this._htmlText.Name = "_htmlText";
            this._htmlText.Size = new System.Drawing.Size(770, 478);
            this._htmlText.Style = "";
            this._htmlText.TabIndex = 9;
            // 
            // _quitBtn
            // 
            this._quitBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._quitBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._quitBtn.Location = new System.Drawing.Point(474, 487);
            this._quitBtn.Name = "_quitBtn";
            this._quitBtn.Size = new System.Drawing.Size(299, 23);
            this._quitBtn.TabIndex = 8;
            this._quitBtn.Text = "?Thank you, I don\'t need this update now";
            this._quitBtn.UseVisualStyleBackColor = true;
            // 
            // _continueBtn
            // 
            this._continueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._continueBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._continueBtn.Location = new System.Drawing.Point(393, 487);
            this._continueBtn.Name = "_continueBtn";
            this._continueBtn.Size = new System.Drawing.Size(75, 23);
            this._continueBtn.TabIndex = 7;
            this._continueBtn.Text = "?Continue";
            this._continueBtn.UseVisualStyleBackColor = true;
            // 
            // Remark
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this._pn);
            this.Name = "Remark";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?Firmware Update Remark";
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this.Controls.SetChildIndex(this._pn, 0);
            this._pn.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
