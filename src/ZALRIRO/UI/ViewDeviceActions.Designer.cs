namespace ZALRIRO.UI
{
    partial class ViewDeviceActions
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._pnAction = new System.Windows.Forms.FlowLayoutPanel();
            this._pb = new System.Windows.Forms.PictureBox();
            this._lbName = new Melvinor.UI.EditableLabel();
            this._pnInfoIcon = new System.Windows.Forms.Panel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._pb)).BeginInit();
            this.SuspendLayout();
            // 
            // _pnAction
            // 
            this._pnAction.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnAction.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._pnAction.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._pnAction.Location = new System.Drawing.Point(253, 0);
            this._pnAction.Margin = new System.Windows.Forms.Padding(0);
            this._pnAction.Name = "_pnAction";
            this._pnAction.Size = new System.Drawing.Size(314, 256);
            this._pnAction.TabIndex = 1;
            // 
            // _pb
            // 
            this._pb.Location = new System.Drawing.Point(0, 0);
            this._pb.Name = "_pb";
            this._pb.Size = new System.Drawing.Size(250, 250);
            this._pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pb.TabIndex = 4;
            this._pb.TabStop = false;
            // 
            // _lbName
            // 
            this._lbName.BackColor = System.Drawing.Color.White;
            this._lbName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._lbName.Content = "My Melvinor";
            this._lbName.EditFieldBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this._lbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbName.ForeColor = System.Drawing.Color.Black;
            this._lbName.Location = new System.Drawing.Point(6, 196);
            this._lbName.Margin = new System.Windows.Forms.Padding(6);
            this._lbName.MaxLength = 128;
            this._lbName.Name = "_lbName";
            this._lbName.Size = new System.Drawing.Size(238, 29);
            this._lbName.TabIndex = 5;
            this._lbName.NtContentChanged += new System.EventHandler(this._lbName_NtContentChanged);
            // 
            // _pnInfoIcon
            // 
            this._pnInfoIcon.BackColor = System.Drawing.Color.Transparent;
            this._pnInfoIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this._pnInfoIcon.Location = new System.Drawing.Point(6, 7);
            this._pnInfoIcon.Name = "_pnInfoIcon";
            this._pnInfoIcon.Size = new System.Drawing.Size(24, 24);
            this._pnInfoIcon.TabIndex = 6;
            this._pnInfoIcon.Click += new System.EventHandler(this._pnInfoIcon_Click);
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 5000;
            this._toolTip.InitialDelay = 100;
            this._toolTip.ReshowDelay = 100;
            this._toolTip.ShowAlways = true;
            // 
            // ViewDeviceActions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._pnInfoIcon);
            this.Controls.Add(this._lbName);
            this.Controls.Add(this._pb);
            this.Controls.Add(this._pnAction);
            this.Name = "ViewDeviceActions";
            this.Size = new System.Drawing.Size(567, 256);
            ((System.ComponentModel.ISupportInitialize)(this._pb)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel _pnAction;
        private System.Windows.Forms.PictureBox _pb;
        private Melvinor.UI.EditableLabel _lbName;
        private System.Windows.Forms.Panel _pnInfoIcon;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
