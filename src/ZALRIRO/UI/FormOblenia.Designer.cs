namespace ZALRIRO.UI
{
    partial class ObleniaFormTT
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private Melvinor.UI.MelvinorToolStripButton _gTsbHelp;
        private Melvinor.UI.MelvinorToolStripButton _gTsbSettings;
        private Melvinor.UI.MelvinorToolStripButton _gTsbBack;
        protected Melvinor.UI.ToolStripEx _gToolStrip;
        private System.Windows.Forms.ToolStripSeparator _gTsbSep;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._gTsbSep = new System.Windows.Forms.ToolStripSeparator();
            this._gToolStrip = new Melvinor.UI.ToolStripEx();
            this._gTsbHelp = new Melvinor.UI.MelvinorToolStripButton();
            this._gTsbBack = new Melvinor.UI.MelvinorToolStripButton();
            this._gTsbSettings = new Melvinor.UI.MelvinorToolStripButton();
            this._gToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Location = new System.Drawing.Point(0, 40);
            // 
            // _pnMaster
            // 
            this._pnMaster.Location = new System.Drawing.Point(0, 75);
            this._pnMaster.Size = new System.Drawing.Size(454, 256);
            // 
            // _gTsbSep
            // 
            this._gTsbSep.Name = "_gTsbSep";
            this._gTsbSep.Size = new System.Drawing.Size(6, 25);
            // 
            // _gToolStrip
            // 
            this._gToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._gTsbHelp,
            this._gTsbBack,
            this._gTsbSettings,
            this._gTsbSep});
            this._gToolStrip.Location = new System.Drawing.Point(0, 50);
            this._gToolStrip.Name = "_gToolStrip";
            this._gToolStrip.Size = new System.Drawing.Size(454, 25);
            this._gToolStrip.TabIndex = 3;
            this._gToolStrip.Text = "toolStrip1";
            // 
            // _gTsbHelp
            // 
            this._gTsbHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._gTsbHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._gTsbHelp.Image = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tb_help_default));
            this._gTsbHelp.ImageActive = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tb_help_active));
            this._gTsbHelp.ImageHover = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tb_help_hover));
            this._gTsbHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._gTsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._gTsbHelp.Name = "_gTsbHelp";
            this._gTsbHelp.Size = new System.Drawing.Size(29, 22);
            this._gTsbHelp.Text = "?Help";
            this._gTsbHelp.Click += new System.EventHandler(this._gTsbHelp_Click);
            // 
            // _gTsbBack
            // 
            this._gTsbBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._gTsbBack.Image = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tsb_back_default));
            this._gTsbBack.ImageActive = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tsb_back_active));
            this._gTsbBack.ImageHover = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tsb_back_hover));
            this._gTsbBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._gTsbBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._gTsbBack.Name = "_gTsbBack";
            this._gTsbBack.Size = new System.Drawing.Size(38, 22);
            this._gTsbBack.Text = "?Back";
            this._gTsbBack.Click += new System.EventHandler(this._gTsbBack_Click);
            // 
            // _gTsbSettings
            // 
            this._gTsbSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._gTsbSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._gTsbSettings.Image = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tb_settings_default));
            this._gTsbSettings.ImageActive = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tb_settings_active));
            this._gTsbSettings.ImageHover = ((System.Drawing.Image)(ZALRIRO.UI.Properties.Resources.tb_settings_hover));
            this._gTsbSettings.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._gTsbSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._gTsbSettings.Name = "_gTsbSettings";
            this._gTsbSettings.Size = new System.Drawing.Size(29, 22);
            this._gTsbSettings.Text = "?Settings";
            this._gTsbSettings.Click += new System.EventHandler(this._gTsbSettings_Click);
            // 
            // ObleniaFormTT
            // 
            this.ClientSize = new System.Drawing.Size(454, 356);
            this.Controls.Add(this._gToolStrip);
            this.MinimumSize = new System.Drawing.Size(454, 356);
            this.Name = "ObleniaFormTT";
            this.Text = "ObleniaFormTT";
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._gToolStrip, 0);
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this._gToolStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
