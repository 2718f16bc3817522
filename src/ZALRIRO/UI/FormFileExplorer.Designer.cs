namespace ZALRIRO.UI
{
	partial class FormFileExplorer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._view = new ViewExplorer();
			this._pn = new System.Windows.Forms.Panel();
			this._tsbRefresh = new Melvinor.UI.MelvinorToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._tsbTransferFromDevice = new Melvinor.UI.MelvinorToolStripButton();
			this._tsbTransferFromPC = new Melvinor.UI.MelvinorToolStripButton();
			this._tsbPaste = new Melvinor.UI.MelvinorToolStripButton();
			this._tsbDelete = new Melvinor.UI.MelvinorToolStripButton();
			this._gToolStrip.SuspendLayout();
			this._pnMaster.SuspendLayout();
			this._pn.SuspendLayout();
			this.SuspendLayout();
			// 
			// _gToolStrip
			// 
			this._gToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbRefresh,
            this.toolStripSeparator1,
            this._tsbTransferFromDevice,
            this._tsbTransferFromPC,
            this._tsbPaste,
            this._tsbDelete});
			this._gToolStrip.Location = new System.Drawing.Point(0, 50);
			this._gToolStrip.Size = new System.Drawing.Size(714, 25);
			// 
			// _pnTopGlow
			// 
			this._pnTopGlow.Size = new System.Drawing.Size(714, 10);
			// 
			// _pnMaster
			// 
			this._pnMaster.Controls.Add(this._pn);
			this._pnMaster.Location = new System.Drawing.Point(0, 75);
			this._pnMaster.Size = new System.Drawing.Size(714, 373);
			// 
			// _view
			// 
			this._view.BackColor = System.Drawing.Color.White;
			this._view.Dock = System.Windows.Forms.DockStyle.Fill;
			this._view.Location = new System.Drawing.Point(0, 0);
			this._view.Margin = new System.Windows.Forms.Padding(0);
			this._view.Name = "_view";
			this._view.Size = new System.Drawing.Size(688, 341);
			this._view.TabIndex = 0;
			// 
			// _pn
			// 
			this._pn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pn.Controls.Add(this._view);
			this._pn.Location = new System.Drawing.Point(12, 12);
			this._pn.Name = "_pn";
			this._pn.Size = new System.Drawing.Size(688, 341);
			this._pn.TabIndex = 1;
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
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// _tsbTransferFromDevice
			// 
			this._tsbTransferFromDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._tsbTransferFromDevice.Image = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Download_default;
			this._tsbTransferFromDevice.ImageActive = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Download_active;
			this._tsbTransferFromDevice.ImageHover = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Download_hover;
			this._tsbTransferFromDevice.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this._tsbTransferFromDevice.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._tsbTransferFromDevice.Name = "_tsbTransferFromDevice";
			this._tsbTransferFromDevice.Size = new System.Drawing.Size(38, 22);
			this._tsbTransferFromDevice.Text = "?Download";
			this._tsbTransferFromDevice.Click += new System.EventHandler(this._tsbTransferFromDevice_Click);
			// 
			// _tsbTransferFromPC
			// 
			this._tsbTransferFromPC.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._tsbTransferFromPC.Image = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Upload_default;
			this._tsbTransferFromPC.ImageActive = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Upload_active;
			this._tsbTransferFromPC.ImageHover = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Upload_hover;
			this._tsbTransferFromPC.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this._tsbTransferFromPC.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._tsbTransferFromPC.Name = "_tsbTransferFromPC";
			this._tsbTransferFromPC.Size = new System.Drawing.Size(38, 22);
			this._tsbTransferFromPC.Text = "?Upload";
			this._tsbTransferFromPC.Click += new System.EventHandler(this._tsbTransferFromPC_Click);
			// 
			// _tsbPaste
			// 
			this._tsbPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._tsbPaste.Image = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Paste_Default;
			this._tsbPaste.ImageActive = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Paste_active;
			this._tsbPaste.ImageHover = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Paste_hover;
			this._tsbPaste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this._tsbPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._tsbPaste.Name = "_tsbPaste";
			this._tsbPaste.Size = new System.Drawing.Size(29, 22);
			this._tsbPaste.Text = "?Paste";
			this._tsbPaste.Click += new System.EventHandler(this._tsbPaste_Click);
			// 
			// _tsbDelete
			// 
			this._tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._tsbDelete.Image = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Delete_default;
			this._tsbDelete.ImageActive = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Delete_active;
			this._tsbDelete.ImageHover = global::ZALRIRO.UI.Properties.Resources.HSE_TB_Delete_hover;
			this._tsbDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this._tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._tsbDelete.Name = "_tsbDelete";
			this._tsbDelete.Size = new System.Drawing.Size(29, 22);
			this._tsbDelete.Text = "?Delete";
			this._tsbDelete.Click += new System.EventHandler(this._tsbDelete_Click);
			// 
			// FormFileExplorer
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(714, 473);
			this.MinimumSize = new System.Drawing.Size(714, 473);
			this.Name = "FormFileExplorer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "?FormFileExplorer";
			this.UA_Back += new System.EventHandler(this.FormFileExplorer_UA_Back);
			this.UA_Settings += new System.EventHandler(this._tsbSettings_Click);
			this._gToolStrip.ResumeLayout(false);
			this._pnMaster.ResumeLayout(false);
			this._pn.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private ViewExplorer _view;
		private System.Windows.Forms.Panel _pn;

		private Melvinor.UI.MelvinorToolStripButton _tsbRefresh;
		private Melvinor.UI.MelvinorToolStripButton _tsbTransferFromDevice;
		private Melvinor.UI.MelvinorToolStripButton _tsbTransferFromPC;
		private Melvinor.UI.MelvinorToolStripButton _tsbPaste;
		private Melvinor.UI.MelvinorToolStripButton _tsbDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
	}
}
