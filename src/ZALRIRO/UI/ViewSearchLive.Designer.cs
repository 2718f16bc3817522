namespace ZALRIRO.UI
{
	partial class ViewSearchLive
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

		private void InitializeComponent()
		{
			this._lbHeader = new System.Windows.Forms.Label();
			this._viewDevices = new ZALRIRO.UI.ViewDevices();
			this._mcpMain = new Melvinor.UI.MultiControlPanel();
			this._siResults = new Melvinor.UI.MultiControlItem();
			this._siPending = new Melvinor.UI.MultiControlItem();
			this._pbPending = new System.Windows.Forms.ProgressBar();
			this._lbPending = new System.Windows.Forms.Label();
			this._mcpMain.SuspendLayout();
			this._siResults.SuspendLayout();
			this._siPending.SuspendLayout();
			this.SuspendLayout();
			// 
			// _lbHeader
			// 
			this._lbHeader.AutoSize = true;
			this._lbHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this._lbHeader.Location = new System.Drawing.Point(3, 3);
			this._lbHeader.Margin = new System.Windows.Forms.Padding(3);
			this._lbHeader.Name = "_lbHeader";
			this._lbHeader.Size = new System.Drawing.Size(244, 33);
			this._lbHeader.TabIndex = 4;
			this._lbHeader.Text = "?Found devices:";
			// 
			// _viewDevices
			// 
			this._viewDevices.BorderColor = System.Drawing.SystemColors.Control;
			this._viewDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this._viewDevices.Location = new System.Drawing.Point(0, 0);
			this._viewDevices.Name = "_viewDevices";
			this._viewDevices.Size = new System.Drawing.Size(598, 348);
			this._viewDevices.TabIndex = 7;
			// 
			// _mcpMain
			// 
			this._mcpMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._mcpMain.Controls.Add(this._siResults);
			this._mcpMain.Controls.Add(this._siPending);
			this._mcpMain.Location = new System.Drawing.Point(9, 42);
			this._mcpMain.Name = "_mcpMain";
			this._mcpMain.SelectedPage = "_siPending";
			this._mcpMain.Size = new System.Drawing.Size(598, 348);
			this._mcpMain.TabIndex = 8;
			this._mcpMain.Text = "multiControlPanel1";
			// 
			// _siResults
			// 
			this._siResults.Controls.Add(this._viewDevices);
			this._siResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this._siResults.Location = new System.Drawing.Point(0, 0);
			this._siResults.Name = "_siResults";
			this._siResults.Size = new System.Drawing.Size(598, 348);
			this._siResults.TabIndex = 9;
			this._siResults.Text = "multiControlItem2";
			// 
			// _siPending
			// 
			this._siPending.Controls.Add(this._pbPending);
			this._siPending.Controls.Add(this._lbPending);
			this._siPending.Dock = System.Windows.Forms.DockStyle.Fill;
			this._siPending.Location = new System.Drawing.Point(0, 0);
			this._siPending.Name = "_siPending";
			this._siPending.Size = new System.Drawing.Size(598, 348);
			this._siPending.TabIndex = 0;
			this._siPending.Text = "multiControlItem1";
			// 
			// _pbPending
			// 
			this._pbPending.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._pbPending.Location = new System.Drawing.Point(12, 152);
			this._pbPending.Name = "_pbPending";
			this._pbPending.Size = new System.Drawing.Size(574, 10);
			this._pbPending.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this._pbPending.TabIndex = 1;
			// 
			// _lbPending
			// 
			this._lbPending.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._lbPending.Location = new System.Drawing.Point(12, 112);
			this._lbPending.Name = "_lbPending";
			this._lbPending.Size = new System.Drawing.Size(574, 23);
			this._lbPending.TabIndex = 0;
			this._lbPending.Text = "?Please wait...";
			this._lbPending.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ViewSearchLive
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._mcpMain);
			this.Controls.Add(this._lbHeader);
			this.Name = "ViewSearchLive";
			this.Size = new System.Drawing.Size(621, 397);
			this._mcpMain.ResumeLayout(false);
			this._siResults.ResumeLayout(false);
			this._siPending.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label _lbHeader;
		private ZALRIRO.UI.ViewDevices _viewDevices;
		private Melvinor.UI.MultiControlPanel _mcpMain;
		private Melvinor.UI.MultiControlItem _siResults;
		private Melvinor.UI.MultiControlItem _siPending;
		private System.Windows.Forms.ProgressBar _pbPending;
		private System.Windows.Forms.Label _lbPending;
	}
}
