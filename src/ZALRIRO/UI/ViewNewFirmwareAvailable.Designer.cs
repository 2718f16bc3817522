namespace ZALRIRO.UI
{
    partial class ViewNewFirmwareAvailable
    {
        private System.ComponentModel.IContainer components = null;
        private ViewDevices _viewDevices;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._viewDevices = new ViewDevices();
            this.SuspendLayout();
            // 
            // _viewDevices
            // 
            this._viewDevices.AllowedView = ZALRIRO.UI.ViewDevices.View.None;
            this._viewDevices.BorderColor = System.Drawing.SystemColors.Control;
            this._viewDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this._viewDevices.Location = new System.Drawing.Point(0, 0);
            this._viewDevices.Name = "_viewDevices";
            this._viewDevices.Size = new System.Drawing.Size(489, 288);
            this._viewDevices.TabIndex = 0;
            // 
            // ViewNewFirmwareAvailable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._viewDevices);
            this.Name = "ViewNewFirmwareAvailable";
            this.Size = new System.Drawing.Size(489, 288);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
