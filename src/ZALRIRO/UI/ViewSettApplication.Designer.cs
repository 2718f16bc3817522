namespace ZALRIRO.UI
{
partial class ViewSettApplication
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

   #region Component Designer generated code

   private void InitializeComponent()
   {
      this._gbGeneral = new System.Windows.Forms.GroupBox();
      this._layGeneral = new Melvinor.UI.TableLayoutPanelEx();
      this._cbCheckInternetForSWU = new Melvinor.UI.CheckBoxEx();
      this._cbRunAtSystemStartup = new Melvinor.UI.CheckBoxEx();
      this._cbAllowStatistics = new Melvinor.UI.CheckBoxEx();
      this._cbMinimizeToTray = new Melvinor.UI.CheckBoxEx();
      this._btnCreateReport = new System.Windows.Forms.Button();
      this._picAppIcon = new System.Windows.Forms.PictureBox();
      this._lblCompany = new System.Windows.Forms.Label();
      this._lblAppVersion = new System.Windows.Forms.Label();
      this._lblAppName = new System.Windows.Forms.Label();
      this._lblVersionCaption = new System.Windows.Forms.Label();
      this._pnInfo = new System.Windows.Forms.Panel();
      this._layMain = new System.Windows.Forms.TableLayoutPanel();
      this._gbProgress = new System.Windows.Forms.GroupBox();
      this._layProgress = new Melvinor.UI.TableLayoutPanelEx();
      this._cbCloseOnFinish = new Melvinor.UI.CheckBoxEx();
      this._gbGeneral.SuspendLayout();
      this._layGeneral.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._picAppIcon)).BeginInit();
      this._pnInfo.SuspendLayout();
      this._layMain.SuspendLayout();
      this._gbProgress.SuspendLayout();
      this._layProgress.SuspendLayout();
      this.SuspendLayout();
      // 
      // _gbGeneral
      // 
      this._gbGeneral.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._gbGeneral.Controls.Add(this._layGeneral);
      this._gbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gbGeneral.Location = new System.Drawing.Point(3, 3);
      this._gbGeneral.Name = "_gbGeneral";
      this._gbGeneral.Size = new System.Drawing.Size(315, 117);
      this._gbGeneral.TabIndex = 22;
      this._gbGeneral.TabStop = false;
      this._gbGeneral.Text = "?General";
      // 
      // _layGeneral
      // 
      this._layGeneral.AutoSize = true;
      this._layGeneral.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._layGeneral.ColumnCount = 1;
      this._layGeneral.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._layGeneral.Controls.Add(this._cbCheckInternetForSWU, 0, 1);
      this._layGeneral.Controls.Add(this._cbRunAtSystemStartup, 0, 3);
      this._layGeneral.Controls.Add(this._cbAllowStatistics, 0, 3);
      this._layGeneral.Controls.Add(this._cbMinimizeToTray, 0, 4);
      this._layGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
      this._layGeneral.HeightSizingAllowed = true;
      this._layGeneral.Location = new System.Drawing.Point(3, 16);
      this._layGeneral.Name = "_layGeneral";
      this._layGeneral.RowCount = 5;
      this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layGeneral.Size = new System.Drawing.Size(309, 98);
      this._layGeneral.TabIndex = 23;
      // 
      // _cbCheckInternetForSWU
      // 
      this._cbCheckInternetForSWU.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._cbCheckInternetForSWU.AutoSize = true;
      this._cbCheckInternetForSWU.BackColor = System.Drawing.Color.Transparent;
      this._cbCheckInternetForSWU.Checked = true;
      this._cbCheckInternetForSWU.CheckState = System.Windows.Forms.CheckState.Checked;
      this._cbCheckInternetForSWU.ForeColor = System.Drawing.Color.Black;
      this._cbCheckInternetForSWU.Location = new System.Drawing.Point(3, 3);
      this._cbCheckInternetForSWU.Name = "_cbCheckInternetForSWU";
      this._cbCheckInternetForSWU.Size = new System.Drawing.Size(303, 17);
      this._cbCheckInternetForSWU.TabIndex = 21;
      this._cbCheckInternetForSWU.Text = "?Check Internet for new version of application.";
      this._cbCheckInternetForSWU.UseVisualStyleBackColor = true;
      // 
      // _cbRunAtSystemStartup
      // 
      this._cbRunAtSystemStartup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._cbRunAtSystemStartup.AutoSize = true;
      this._cbRunAtSystemStartup.Location = new System.Drawing.Point(3, 49);
      this._cbRunAtSystemStartup.Name = "_cbRunAtSystemStartup";
      this._cbRunAtSystemStartup.Size = new System.Drawing.Size(303, 17);
      this._cbRunAtSystemStartup.TabIndex = 0;
      this._cbRunAtSystemStartup.Text = "?Run at System Startup";
      this._cbRunAtSystemStartup.UseVisualStyleBackColor = true;
      this._cbRunAtSystemStartup.CheckedChanged += new System.EventHandler(this._cbRunAtSystemStartup_CheckedChanged);
      // 
      // _cbAllowStatistics
      // 
      this._cbAllowStatistics.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._cbAllowStatistics.AutoSize = true;
      this._cbAllowStatistics.BackColor = System.Drawing.Color.Transparent;
      this._cbAllowStatistics.Checked = true;
      this._cbAllowStatistics.CheckState = System.Windows.Forms.CheckState.Checked;
      this._cbAllowStatistics.ForeColor = System.Drawing.Color.Black;
      this._cbAllowStatistics.Location = new System.Drawing.Point(3, 26);
      this._cbAllowStatistics.Name = "_cbAllowStatistics";
      this._cbAllowStatistics.Size = new System.Drawing.Size(303, 17);
      this._cbAllowStatistics.TabIndex = 22;
      this._cbAllowStatistics.Text = "?Allow gathering anonymous statistics";
      this._cbAllowStatistics.UseVisualStyleBackColor = true;
      // 
      // _cbMinimizeToTray
      // 
      this._cbMinimizeToTray.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._cbMinimizeToTray.AutoSize = true;
      this._cbMinimizeToTray.BackColor = System.Drawing.Color.Transparent;
      this._cbMinimizeToTray.Checked = true;
      this._cbMinimizeToTray.CheckState = System.Windows.Forms.CheckState.Checked;
      this._cbMinimizeToTray.ForeColor = System.Drawing.Color.Black;
      this._cbMinimizeToTray.Location = new System.Drawing.Point(3, 72);
      this._cbMinimizeToTray.Name = "_cbMinimizeToTray";
      this._cbMinimizeToTray.Size = new System.Drawing.Size(303, 17);
      this._cbMinimizeToTray.TabIndex = 23;
      this._cbMinimizeToTray.Text = "?Minimize to Tray";
      this._cbMinimizeToTray.UseVisualStyleBackColor = true;
      // 
      // _btnCreateReport
      // 
      this._btnCreateReport.Location = new System.Drawing.Point(3, 332);
      this._btnCreateReport.MinimumSize = new System.Drawing.Size(0, 24);
      this._btnCreateReport.Name = "_btnCreateReport";
      this._btnCreateReport.Size = new System.Drawing.Size(140, 24);
      this._btnCreateReport.TabIndex = 24;
      this._btnCreateReport.Text = "$Create Error Report";
      this._btnCreateReport.UseVisualStyleBackColor = true;
      this._btnCreateReport.Click += new System.EventHandler(this._btnCreateReport_Click);
      // 
      // _picAppIcon
      // 
      this._picAppIcon.Location = new System.Drawing.Point(32, 29);
      this._picAppIcon.Margin = new System.Windows.Forms.Padding(3, 3, 20, 3);
      this._picAppIcon.Name = "_picAppIcon";
      this._picAppIcon.Size = new System.Drawing.Size(48, 48);
      this._picAppIcon.TabIndex = 34;
      this._picAppIcon.TabStop = false;
      // 
      // _lblCompany
      // 
      this._lblCompany.Location = new System.Drawing.Point(103, 75);
      this._lblCompany.Name = "_lblCompany";
      this._lblCompany.Size = new System.Drawing.Size(180, 46);
      this._lblCompany.TabIndex = 33;
      this._lblCompany.Text = "?Copyright (C) 2007-2011 Fabrikam Ltd";
      // 
      // _lblAppVersion
      // 
      this._lblAppVersion.AutoSize = true;
      this._lblAppVersion.Location = new System.Drawing.Point(196, 46);
      this._lblAppVersion.Name = "_lblAppVersion";
      this._lblAppVersion.Size = new System.Drawing.Size(52, 13);
      this._lblAppVersion.TabIndex = 31;
      this._lblAppVersion.Text = "@version";
      // 
      // _lblAppName
      // 
      this._lblAppName.AutoSize = true;
      this._lblAppName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this._lblAppName.Location = new System.Drawing.Point(103, 17);
      this._lblAppName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
      this._lblAppName.Name = "_lblAppName";
      this._lblAppName.Size = new System.Drawing.Size(101, 13);
      this._lblAppName.TabIndex = 35;
      this._lblAppName.Text = "?Fabrikam PC SW";
      // 
      // _lblVersionCaption
      // 
      this._lblVersionCaption.AutoSize = true;
      this._lblVersionCaption.Location = new System.Drawing.Point(103, 46);
      this._lblVersionCaption.Name = "_lblVersionCaption";
      this._lblVersionCaption.Size = new System.Drawing.Size(48, 13);
      this._lblVersionCaption.TabIndex = 36;
      this._lblVersionCaption.Text = "?Version";
      // 
      // _pnInfo
      // 
      this._pnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._pnInfo.Controls.Add(this._picAppIcon);
      this._pnInfo.Controls.Add(this._lblCompany);
      this._pnInfo.Controls.Add(this._lblAppVersion);
      this._pnInfo.Controls.Add(this._lblAppName);
      this._pnInfo.Controls.Add(this._lblVersionCaption);
      this._pnInfo.Location = new System.Drawing.Point(3, 180);
      this._pnInfo.Name = "_pnInfo";
      this._pnInfo.Size = new System.Drawing.Size(315, 146);
      this._pnInfo.TabIndex = 37;
      // 
      // _layMain
      // 
      this._layMain.AutoScroll = true;
      this._layMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._layMain.ColumnCount = 1;
      this._layMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._layMain.Controls.Add(this._gbGeneral, 0, 0);
      this._layMain.Controls.Add(this._pnInfo, 0, 2);
      this._layMain.Controls.Add(this._gbProgress, 0, 1);
      this._layMain.Controls.Add(this._btnCreateReport, 0, 3);
      this._layMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this._layMain.Location = new System.Drawing.Point(0, 0);
      this._layMain.Name = "_layMain";
      this._layMain.RowCount = 5;
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layMain.Size = new System.Drawing.Size(321, 383);
      this._layMain.TabIndex = 38;
      // 
      // _gbProgress
      // 
      this._gbProgress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._gbProgress.Controls.Add(this._layProgress);
      this._gbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gbProgress.Location = new System.Drawing.Point(3, 126);
      this._gbProgress.MinimumSize = new System.Drawing.Size(30, 42);
      this._gbProgress.Name = "_gbProgress";
      this._gbProgress.Size = new System.Drawing.Size(315, 48);
      this._gbProgress.TabIndex = 38;
      this._gbProgress.TabStop = false;
      this._gbProgress.Text = "?Progress Window";
      // 
      // _layProgress
      // 
      this._layProgress.AutoSize = true;
      this._layProgress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._layProgress.ColumnCount = 1;
      this._layProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._layProgress.Controls.Add(this._cbCloseOnFinish, 0, 0);
      this._layProgress.Dock = System.Windows.Forms.DockStyle.Fill;
      this._layProgress.HeightSizingAllowed = true;
      this._layProgress.Location = new System.Drawing.Point(3, 16);
      this._layProgress.Name = "_layProgress";
      this._layProgress.RowCount = 2;
      this._layProgress.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layProgress.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._layProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this._layProgress.Size = new System.Drawing.Size(309, 29);
      this._layProgress.TabIndex = 23;
      // 
      // _cbCloseOnFinish
      // 
      this._cbCloseOnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._cbCloseOnFinish.AutoSize = true;
      this._cbCloseOnFinish.Location = new System.Drawing.Point(3, 3);
      this._cbCloseOnFinish.Name = "_cbCloseOnFinish";
      this._cbCloseOnFinish.Size = new System.Drawing.Size(303, 17);
      this._cbCloseOnFinish.TabIndex = 0;
      this._cbCloseOnFinish.Text = "?Close on successfull finish";
      this._cbCloseOnFinish.UseVisualStyleBackColor = true;
      // 
      // ViewSettApplication
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this._layMain);
      this.Name = "ViewSettApplication";
      this.Size = new System.Drawing.Size(321, 383);
      this._gbGeneral.ResumeLayout(false);
      this._gbGeneral.PerformLayout();
      this._layGeneral.ResumeLayout(false);
      this._layGeneral.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._picAppIcon)).EndInit();
      this._pnInfo.ResumeLayout(false);
      this._pnInfo.PerformLayout();
      this._layMain.ResumeLayout(false);
      this._gbProgress.ResumeLayout(false);
      this._gbProgress.PerformLayout();
      this._layProgress.ResumeLayout(false);
      this._layProgress.PerformLayout();
      this.ResumeLayout(false);
   }

   #endregion

   private Melvinor.UI.CheckBoxEx _cbRunAtSystemStartup;
   private Melvinor.UI.CheckBoxEx _cbCheckInternetForSWU;
   private System.Windows.Forms.GroupBox _gbGeneral;
   private Melvinor.UI.CheckBoxEx _cbAllowStatistics;
   private Melvinor.UI.CheckBoxEx _cbMinimizeToTray;
   private System.Windows.Forms.Button _btnCreateReport;
   private System.Windows.Forms.Label _lblAppVersion;
   private System.Windows.Forms.Label _lblCompany;
   private System.Windows.Forms.PictureBox _picAppIcon;
   private System.Windows.Forms.Label _lblAppName;
   private System.Windows.Forms.Label _lblVersionCaption;
   private System.Windows.Forms.Panel _pnInfo;
   private Melvinor.UI.TableLayoutPanelEx _layGeneral;
   private System.Windows.Forms.TableLayoutPanel _layMain;
   private System.Windows.Forms.GroupBox _gbProgress;
   private Melvinor.UI.TableLayoutPanelEx _layProgress;
   private Melvinor.UI.CheckBoxEx _cbCloseOnFinish;
}
}
