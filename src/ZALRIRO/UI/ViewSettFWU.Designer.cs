namespace ZALRIRO.UI
{
	partial class ViewSettFWU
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._gbGeneral = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelEx1 = new Melvinor.UI.TableLayoutPanelEx();
            this._cbCheckInternetForFWU = new Melvinor.UI.CheckBoxEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._gbGeneral.SuspendLayout();
            this.tableLayoutPanelEx1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbGeneral
            // 
            this._gbGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gbGeneral.Controls.Add(this.tableLayoutPanelEx1);
            this._gbGeneral.Location = new System.Drawing.Point(3, 3);
            this._gbGeneral.Name = "_gbGeneral";
            this._gbGeneral.Size = new System.Drawing.Size(394, 48);
            this._gbGeneral.TabIndex = 24;
            this._gbGeneral.TabStop = false;
            this._gbGeneral.Text = "?General";
            // 
            // tableLayoutPanelEx1
            // 
            this.tableLayoutPanelEx1.AutoSize = true;
            this.tableLayoutPanelEx1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx1.ColumnCount = 1;
            this.tableLayoutPanelEx1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelEx1.Controls.Add(this._cbCheckInternetForFWU, 0, 0);
            this.tableLayoutPanelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEx1.HeightSizingAllowed = true;
            this.tableLayoutPanelEx1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelEx1.Name = "tableLayoutPanelEx1";
            this.tableLayoutPanelEx1.RowCount = 1;
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.Size = new System.Drawing.Size(388, 29);
            this.tableLayoutPanelEx1.TabIndex = 23;
            // 
            // _cbCheckInternetForFWU
            // 
            this._cbCheckInternetForFWU.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbCheckInternetForFWU.AutoSize = true;
            this._cbCheckInternetForFWU.Location = new System.Drawing.Point(3, 3);
            this._cbCheckInternetForFWU.Name = "_cbCheckInternetForFWU";
            this._cbCheckInternetForFWU.Size = new System.Drawing.Size(382, 17);
            this._cbCheckInternetForFWU.TabIndex = 0;
            this._cbCheckInternetForFWU.Text = "?Check internet for latest firmware";
            this._cbCheckInternetForFWU.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._gbGeneral, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 182);
            this.tableLayoutPanel1.TabIndex = 25;
            // 
            // ViewSettFWU
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ViewSettFWU";
            this.Size = new System.Drawing.Size(400, 182);
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            this.tableLayoutPanelEx1.ResumeLayout(false);
            this.tableLayoutPanelEx1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.GroupBox _gbGeneral;
        private Melvinor.UI.CheckBoxEx _cbCheckInternetForFWU;
        private Melvinor.UI.TableLayoutPanelEx tableLayoutPanelEx1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
