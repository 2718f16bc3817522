namespace ZALRIRO.UI
{
	partial class FormFirmwareUpdate
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this._view = new ZALRIRO.UI.ViewFirmwareUpdate();
			this._tsbRefresh = new Melvinor.UI.MelvinorToolStripButton();
			this._gToolStrip.SuspendLayout();
			this._pnMaster.SuspendLayout();
			this.SuspendLayout();
			// 
			// _gToolStrip
			// 
			this._gToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._tsbRefresh});
			this._gToolStrip.Location = new System.Drawing.Point(0, 50);
			this._gToolStrip.Size = new System.Drawing.Size(602, 25);
			// 
			// _pnTopGlow
			// 
			this._pnTopGlow.Size = new System.Drawing.Size(602, 10);
			// 
			// _pnMaster
			// 
			this._pnMaster.Controls.Add(this._view);
			this._pnMaster.Location = new System.Drawing.Point(0, 75);
			this._pnMaster.Size = new System.Drawing.Size(602, 341);
			// 
			// _view
			// 
			this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._view.BackColor = System.Drawing.Color.White;
			this._view.Device = null;
			this._view.Location = new System.Drawing.Point(12, 12);
			this._view.Name = "_view";
			this._view.Size = new System.Drawing.Size(578, 322);
			this._view.TabIndex = 1;
			// 
			// _tsbRefresh
			// 
			this._tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._tsbRefresh.Image = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Refresh_default;
			this._tsbRefresh.ImageActive = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Refresh_active;
			this._tsbRefresh.ImageHover = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Refresh_hover;
			this._tsbRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this._tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._tsbRefresh.Name = "_tsbRefresh";
			this._tsbRefresh.Size = new System.Drawing.Size(29, 22);
			this._tsbRefresh.Text = "?Refresh";
			this._tsbRefresh.Click += new System.EventHandler(this._tsbRefresh_Click);
			// 
			// FormFirmwareUpdate
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(602, 441);
			this.MinimumSize = new System.Drawing.Size(602, 441);
			this.Name = "FormFirmwareUpdate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "?FormFirmwareUpdate";
			this.UA_Back += new System.EventHandler(this.FormFirmwareUpdate_UA_Back);
			this._gToolStrip.ResumeLayout(false);
			this._pnMaster.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private ViewFirmwareUpdate _view;
		private Melvinor.UI.MelvinorToolStripButton _tsbRefresh;
	}
}
