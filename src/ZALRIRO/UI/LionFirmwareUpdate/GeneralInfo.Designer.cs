namespace ZALRIRO.UI.LionFirmwareUpdate
{
    partial class GeneralInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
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
            this.panel1 = new System.Windows.Forms.Panel();
            this._htmlText = new ZALRIRO.UI.Sources.UI.Core.ObleniaHtmlControl();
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
            this._pnMaster.Size = new System.Drawing.Size(800, 525);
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
            this.panel1.Size = new System.Drawing.Size(776, 513);
            this.panel1.TabIndex = 7;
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
            this._htmlText.TabIndex = 10;
            // 
            // _continueBtn
            // 
            this._continueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._continueBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._continueBtn.Location = new System.Drawing.Point(698, 487);
            this._continueBtn.Name = "_continueBtn";
            this._continueBtn.Size = new System.Drawing.Size(75, 23);
            this._continueBtn.TabIndex = 8;
            this._continueBtn.Text = "?Continue";
            this._continueBtn.UseVisualStyleBackColor = true;
            // 
            // GeneralInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Name = "GeneralInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?Firware Update - General Information";
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
