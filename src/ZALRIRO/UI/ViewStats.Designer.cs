namespace ZALRIRO.UI
{
    partial class ViewStats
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
            this._gbDevice = new System.Windows.Forms.GroupBox();
            this._lblFirmwareVersionValue = new System.Windows.Forms.Label();
            this._lblSerialNumberValue = new System.Windows.Forms.Label();
            this._lblDeviceTypeValue = new System.Windows.Forms.Label();
            this._lblHandsetValue = new System.Windows.Forms.Label();
            this._lblFirmwareVersion = new System.Windows.Forms.Label();
            this._lblSerialNumberCaption = new System.Windows.Forms.Label();
            this._lblDeviceTypeCaption = new System.Windows.Forms.Label();
            this._lblHandsetCaption = new System.Windows.Forms.Label();
            this._gbSpace = new System.Windows.Forms.GroupBox();
            this.pie3D1 = new Melvinor.UI.Pie3D();
            this._pncFreeSpace = new System.Windows.Forms.Panel();
            this._pncUsedSpace = new System.Windows.Forms.Panel();
            this.lblUsedSpaceValue = new System.Windows.Forms.Label();
            this.lblUsedSpace = new System.Windows.Forms.Label();
            this.lblFreeSpaceValue = new System.Windows.Forms.Label();
            this.lblCapacityValue = new System.Windows.Forms.Label();
            this.lblFreeSpace = new System.Windows.Forms.Label();
            this.lblCapacity = new System.Windows.Forms.Label();
            this._gbDevice.SuspendLayout();
            this._gbSpace.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbDevice
            // 
            this._gbDevice.Controls.Add(this._lblFirmwareVersionValue);
            this._gbDevice.Controls.Add(this._lblSerialNumberValue);
            this._gbDevice.Controls.Add(this._lblDeviceTypeValue);
            this._gbDevice.Controls.Add(this._lblHandsetValue);
            this._gbDevice.Controls.Add(this._lblFirmwareVersion);
            this._gbDevice.Controls.Add(this._lblSerialNumberCaption);
            this._gbDevice.Controls.Add(this._lblDeviceTypeCaption);
            this._gbDevice.Controls.Add(this._lblHandsetCaption);
            this._gbDevice.Dock = System.Windows.Forms.DockStyle.Top;
            this._gbDevice.Location = new System.Drawing.Point(0, 0);
            this._gbDevice.Name = "_gbDevice";
            this._gbDevice.Size = new System.Drawing.Size(701, 106);
            this._gbDevice.TabIndex = 2;
            this._gbDevice.TabStop = false;
            this._gbDevice.Text = "?Device";
            // 
            // _lblFirmwareVersionValue
            // 
            this._lblFirmwareVersionValue.AutoSize = true;
            this._lblFirmwareVersionValue.Location = new System.Drawing.Point(194, 82);
            this._lblFirmwareVersionValue.Name = "_lblFirmwareVersionValue";
            this._lblFirmwareVersionValue.Size = new System.Drawing.Size(10, 13);
            this._lblFirmwareVersionValue.TabIndex = 7;
            this._lblFirmwareVersionValue.Text = "-";
            // 
            // _lblSerialNumberValue
            // 
            this._lblSerialNumberValue.AutoSize = true;
            this._lblSerialNumberValue.Location = new System.Drawing.Point(194, 63);
            this._lblSerialNumberValue.Name = "_lblSerialNumberValue";
            this._lblSerialNumberValue.Size = new System.Drawing.Size(10, 13);
            this._lblSerialNumberValue.TabIndex = 6;
            this._lblSerialNumberValue.Text = "-";
            // 
            // _lblDeviceTypeValue
            // 
            this._lblDeviceTypeValue.AutoSize = true;
            this._lblDeviceTypeValue.Location = new System.Drawing.Point(194, 44);
            this._lblDeviceTypeValue.Name = "_lblDeviceTypeValue";
            this._lblDeviceTypeValue.Size = new System.Drawing.Size(10, 13);
            this._lblDeviceTypeValue.TabIndex = 5;
            this._lblDeviceTypeValue.Text = "-";
            // 
            // _lblHandsetValue
            // 
            this._lblHandsetValue.AutoSize = true;
            this._lblHandsetValue.Location = new System.Drawing.Point(194, 25);
            this._lblHandsetValue.Name = "_lblHandsetValue";
            this._lblHandsetValue.Size = new System.Drawing.Size(10, 13);
            this._lblHandsetValue.TabIndex = 4;
            this._lblHandsetValue.Text = "-";
            // 
            // _lblFirmwareVersion
            // 
            this._lblFirmwareVersion.Location = new System.Drawing.Point(13, 82);
            this._lblFirmwareVersion.Name = "_lblFirmwareVersion";
            this._lblFirmwareVersion.Size = new System.Drawing.Size(175, 16);
            this._lblFirmwareVersion.TabIndex = 3;
            this._lblFirmwareVersion.Text = "?Firmware version";
            // 
            // _lblSerialNumberCaption
            // 
            this._lblSerialNumberCaption.Location = new System.Drawing.Point(13, 63);
            this._lblSerialNumberCaption.Name = "_lblSerialNumberCaption";
            this._lblSerialNumberCaption.Size = new System.Drawing.Size(175, 16);
            this._lblSerialNumberCaption.TabIndex = 2;
            this._lblSerialNumberCaption.Text = "?Serial number";
            // 
            // _lblDeviceTypeCaption
            // 
            this._lblDeviceTypeCaption.Location = new System.Drawing.Point(13, 44);
            this._lblDeviceTypeCaption.Name = "_lblDeviceTypeCaption";
            this._lblDeviceTypeCaption.Size = new System.Drawing.Size(175, 16);
            this._lblDeviceTypeCaption.TabIndex = 1;
            this._lblDeviceTypeCaption.Text = "?Device type";
            // 
            // _lblHandsetCaption
            // 
            this._lblHandsetCaption.Location = new System.Drawing.Point(13, 25);
            this._lblHandsetCaption.Name = "_lblHandsetCaption";
            this._lblHandsetCaption.Size = new System.Drawing.Size(175, 16);
            this._lblHandsetCaption.TabIndex = 0;
            this._lblHandsetCaption.Text = "?Handset";
            // 
            // _gbSpace
            // 
            this._gbSpace.Controls.Add(this.pie3D1);
            this._gbSpace.Controls.Add(this._pncFreeSpace);
            this._gbSpace.Controls.Add(this._pncUsedSpace);
            this._gbSpace.Controls.Add(this.lblUsedSpaceValue);
            this._gbSpace.Controls.Add(this.lblUsedSpace);
            this._gbSpace.Controls.Add(this.lblFreeSpaceValue);
            this._gbSpace.Controls.Add(this.lblCapacityValue);
            this._gbSpace.Controls.Add(this.lblFreeSpace);
            this._gbSpace.Controls.Add(this.lblCapacity);
            this._gbSpace.Dock = System.Windows.Forms.DockStyle.Top;
            this._gbSpace.Location = new System.Drawing.Point(0, 106);
            this._gbSpace.Name = "_gbSpace";
            this._gbSpace.Size = new System.Drawing.Size(701, 243);
            this._gbSpace.TabIndex = 1;
            this._gbSpace.TabStop = false;
            this._gbSpace.Text = "?Disk space";
            // 
            // pie3D1
            // 
            this.pie3D1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pie3D1.Location = new System.Drawing.Point(289, 152);
            this.pie3D1.Name = "pie3D1";
            this.pie3D1.PercentFree = 0F;
            this.pie3D1.Size = new System.Drawing.Size(136, 72);
            this.pie3D1.TabIndex = 29;
            // 
            // _pncFreeSpace
            // 
            this._pncFreeSpace.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(164)))), ((int)(((byte)(173)))));
            this._pncFreeSpace.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._pncFreeSpace.Location = new System.Drawing.Point(16, 55);
            this._pncFreeSpace.Name = "_pncFreeSpace";
            this._pncFreeSpace.Size = new System.Drawing.Size(14, 14);
            this._pncFreeSpace.TabIndex = 28;
            // 
            // _pncUsedSpace
            // 
            this._pncUsedSpace.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(129)))), ((int)(((byte)(65)))));
            this._pncUsedSpace.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._pncUsedSpace.Location = new System.Drawing.Point(16, 33);
            this._pncUsedSpace.Name = "_pncUsedSpace";
            this._pncUsedSpace.Size = new System.Drawing.Size(14, 14);
            this._pncUsedSpace.TabIndex = 27;
            // 
            // lblUsedSpaceValue
            // 
            this.lblUsedSpaceValue.AutoSize = true;
            this.lblUsedSpaceValue.BackColor = System.Drawing.Color.Transparent;
            this.lblUsedSpaceValue.ForeColor = System.Drawing.Color.Black;
            this.lblUsedSpaceValue.Location = new System.Drawing.Point(194, 33);
            this.lblUsedSpaceValue.Name = "lblUsedSpaceValue";
            this.lblUsedSpaceValue.Size = new System.Drawing.Size(10, 13);
            this.lblUsedSpaceValue.TabIndex = 26;
            this.lblUsedSpaceValue.Text = "-";
            // 
            // lblUsedSpace
            // 
            this.lblUsedSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblUsedSpace.ForeColor = System.Drawing.Color.Black;
            this.lblUsedSpace.Location = new System.Drawing.Point(36, 33);
            this.lblUsedSpace.Name = "lblUsedSpace";
            this.lblUsedSpace.Size = new System.Drawing.Size(98, 16);
            this.lblUsedSpace.TabIndex = 25;
            this.lblUsedSpace.Text = "?Used space";
            // 
            // lblFreeSpaceValue
            // 
            this.lblFreeSpaceValue.AutoSize = true;
            this.lblFreeSpaceValue.BackColor = System.Drawing.Color.Transparent;
            this.lblFreeSpaceValue.ForeColor = System.Drawing.Color.Black;
            this.lblFreeSpaceValue.Location = new System.Drawing.Point(194, 55);
            this.lblFreeSpaceValue.Name = "lblFreeSpaceValue";
            this.lblFreeSpaceValue.Size = new System.Drawing.Size(10, 13);
            this.lblFreeSpaceValue.TabIndex = 24;
            this.lblFreeSpaceValue.Text = "-";
            // 
            // lblCapacityValue
            // 
            this.lblCapacityValue.AutoSize = true;
            this.lblCapacityValue.BackColor = System.Drawing.Color.Transparent;
            this.lblCapacityValue.ForeColor = System.Drawing.Color.Black;
            this.lblCapacityValue.Location = new System.Drawing.Point(194, 87);
            this.lblCapacityValue.Name = "lblCapacityValue";
            this.lblCapacityValue.Size = new System.Drawing.Size(10, 13);
            this.lblCapacityValue.TabIndex = 23;
            this.lblCapacityValue.Text = "-";
            // 
            // lblFreeSpace
            // 
            this.lblFreeSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblFreeSpace.ForeColor = System.Drawing.Color.Black;
            this.lblFreeSpace.Location = new System.Drawing.Point(36, 55);
            this.lblFreeSpace.Name = "lblFreeSpace";
            this.lblFreeSpace.Size = new System.Drawing.Size(98, 16);
            this.lblFreeSpace.TabIndex = 22;
            this.lblFreeSpace.Text = "?Free space";
            // 
            // lblCapacity
            // 
            this.lblCapacity.BackColor = System.Drawing.Color.Transparent;
            this.lblCapacity.ForeColor = System.Drawing.Color.Black;
            this.lblCapacity.Location = new System.Drawing.Point(35, 87);
            this.lblCapacity.Name = "lblCapacity";
            this.lblCapacity.Size = new System.Drawing.Size(98, 16);
            this.lblCapacity.TabIndex = 21;
            this.lblCapacity.Text = "?Capacity";
            // 
            // ViewStats
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._gbSpace);
            this.Controls.Add(this._gbDevice);
            this.Name = "ViewStats";
            this.Size = new System.Drawing.Size(701, 522);
            this._gbDevice.ResumeLayout(false);
            this._gbDevice.PerformLayout();
            this._gbSpace.ResumeLayout(false);
            this._gbSpace.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox _gbDevice;
        private System.Windows.Forms.GroupBox _gbSpace;
        private System.Windows.Forms.Panel _pncFreeSpace;
        private System.Windows.Forms.Panel _pncUsedSpace;
        private System.Windows.Forms.Label lblUsedSpaceValue;
        private System.Windows.Forms.Label lblUsedSpace;
        private System.Windows.Forms.Label lblFreeSpaceValue;
        private System.Windows.Forms.Label lblCapacityValue;
        private System.Windows.Forms.Label lblFreeSpace;
        private System.Windows.Forms.Label lblCapacity;
        private Melvinor.UI.Pie3D pie3D1;
        private System.Windows.Forms.Label _lblHandsetCaption;
        private System.Windows.Forms.Label _lblFirmwareVersionValue;
        private System.Windows.Forms.Label _lblSerialNumberValue;
        private System.Windows.Forms.Label _lblDeviceTypeValue;
        private System.Windows.Forms.Label _lblHandsetValue;
        private System.Windows.Forms.Label _lblFirmwareVersion;
        private System.Windows.Forms.Label _lblSerialNumberCaption;
        private System.Windows.Forms.Label _lblDeviceTypeCaption;
    }
}
