using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.UI;

namespace ZALRIRO.UI
{
    partial class ViewFirmwareUpdate
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._description = new System.Windows.Forms.TableLayoutPanel();
            this._lbFirmware = new System.Windows.Forms.Label();
            this._lbstFirmware = new System.Windows.Forms.Label();
            this._lbstProduct = new System.Windows.Forms.Label();
            this._lbDeviceDisplayName = new System.Windows.Forms.Label();
            this._lbProduct = new System.Windows.Forms.Label();
            this._lbstDevice = new System.Windows.Forms.Label();
            this._pb = new Melvinor.UI.NicePictureBox();
            this._btnUpdateFirmware = new System.Windows.Forms.Button();
            this.line3D1 = new Melvinor.UI.Line3D();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._toolTip.ShowAlways = true;
            this._SL910CompatibilityUpdateLink = new System.Windows.Forms.LinkLabel();
            this._description.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pb)).BeginInit();
            this.SuspendLayout();
            // 
            // _description
            // 
            this._description.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._description.ColumnCount = 2;
            this._description.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40.92014F));
            this._description.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 59.07986F));
            this._description.Controls.Add(this._lbFirmware, 1, 2);
            this._description.Controls.Add(this._lbstFirmware, 0, 2);
            this._description.Controls.Add(this._lbstProduct, 0, 1);
            this._description.Controls.Add(this._lbDeviceDisplayName, 1, 0);
            this._description.Controls.Add(this._lbProduct, 1, 1);
            this._description.Controls.Add(this._lbstDevice, 0, 0);
            this._description.Location = new System.Drawing.Point(132, 3);
            this._description.Name = "_description";
            this._description.RowCount = 3;
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._description.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._description.Size = new System.Drawing.Size(413, 216);
            this._description.TabIndex = 13;
            // 
            // _lbFirmware
            // 
            this._lbFirmware.AutoSize = true;
            this._lbFirmware.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this._lbFirmware.Location = new System.Drawing.Point(172, 50);
            this._lbFirmware.Name = "_lbFirmware";
            this._lbFirmware.Size = new System.Drawing.Size(79, 20);
            this._lbFirmware.TabIndex = 14;
            this._lbFirmware.Text = "##.##.##";
            // 
            // _lbstFirmware
            // 
            this._lbstFirmware.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbstFirmware.Location = new System.Drawing.Point(3, 50);
            this._lbstFirmware.Name = "_lbstFirmware";
            this._lbstFirmware.Size = new System.Drawing.Size(163, 25);
            this._lbstFirmware.TabIndex = 0;
            this._lbstFirmware.Text = "?Firmware";
            // 
            // _lbstProduct
            // 
            this._lbstProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbstProduct.Location = new System.Drawing.Point(3, 25);
            this._lbstProduct.Name = "_lbstProduct";
            this._lbstProduct.Size = new System.Drawing.Size(163, 25);
            this._lbstProduct.TabIndex = 0;
            this._lbstProduct.Text = "?Product";
            // 
            // _lbDeviceDisplayName
            // 
            this._lbDeviceDisplayName.AutoEllipsis = true;
            this._lbDeviceDisplayName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this._lbDeviceDisplayName.Location = new System.Drawing.Point(172, 0);
            this._lbDeviceDisplayName.Name = "_lbDeviceDisplayName";
            this._lbDeviceDisplayName.Size = new System.Drawing.Size(238, 20);
            this._lbDeviceDisplayName.TabIndex = 7;
            this._lbDeviceDisplayName.Text = "$device";
            // 
            // _lbProduct
            // 
            this._lbProduct.AutoSize = true;
            this._lbProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this._lbProduct.Location = new System.Drawing.Point(172, 25);
            this._lbProduct.Name = "_lbProduct";
            this._lbProduct.Size = new System.Drawing.Size(80, 20);
            this._lbProduct.TabIndex = 2;
            this._lbProduct.Text = "$product";
            // 
            // _lbstDevice
            // 
            this._lbstDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this._lbstDevice.Location = new System.Drawing.Point(3, 0);
            this._lbstDevice.Name = "_lbstDevice";
            this._lbstDevice.Size = new System.Drawing.Size(163, 25);
            this._lbstDevice.TabIndex = 0;
            this._lbstDevice.Text = "?Device";
            // 
            // _pb
            // 
            this._pb.Location = new System.Drawing.Point(3, 3);
            this._pb.Name = "_pb";
            this._pb.Size = new System.Drawing.Size(110, 140);
            this._pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pb.TabIndex = 12;
            this._pb.TabStop = false;
            // 
            // _btnUpdateFirmware
            // 
            this._btnUpdateFirmware.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnUpdateFirmware.Cursor = System.Windows.Forms.Cursors.Hand;
            this._btnUpdateFirmware.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btnUpdateFirmware.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnUpdateFirmware.Location = new System.Drawing.Point(269, 275);
            this._btnUpdateFirmware.Name = "_btnUpdateFirmware";
            this._btnUpdateFirmware.Size = new System.Drawing.Size(278, 45);
            this._btnUpdateFirmware.TabIndex = 15;
            this._btnUpdateFirmware.Text = "   ?Update Firmware";
            this._btnUpdateFirmware.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnUpdateFirmware.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btnUpdateFirmware.UseVisualStyleBackColor = true;
            this._btnUpdateFirmware.Click += new System.EventHandler(this._btnUpdateFirmware_Click);
            // 
            // line3D1
            // 
            this.line3D1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.line3D1.Location = new System.Drawing.Point(3, 241);
            this.line3D1.Margin = new System.Windows.Forms.Padding(7);
            this.line3D1.MinimumSize = new System.Drawing.Size(2, 2);
            this.line3D1.Name = "line3D1";
            this.line3D1.Size = new System.Drawing.Size(547, 10);
            this.line3D1.TabIndex = 16;
            // 
            // _SL910CompatibilityUpdateLink
            // 
            this._SL910CompatibilityUpdateLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._SL910CompatibilityUpdateLink.AutoSize = true;
            this._SL910CompatibilityUpdateLink.Location = new System.Drawing.Point(269, 256);
            this._SL910CompatibilityUpdateLink.Name = "_SL910CompatibilityUpdateLink";
            this._SL910CompatibilityUpdateLink.Size = new System.Drawing.Size(140, 13);
            this._SL910CompatibilityUpdateLink.TabIndex = 17;
            this._SL910CompatibilityUpdateLink.TabStop = true;
            this._SL910CompatibilityUpdateLink.Text = "?SL910 compatibility update";
            this._SL910CompatibilityUpdateLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SL910CompatibilityUpdateLink_LinkClicked);
            // 
            // ViewFirmwareUpdate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._SL910CompatibilityUpdateLink);
            this.Controls.Add(this.line3D1);
            this.Controls.Add(this._btnUpdateFirmware);
            this.Controls.Add(this._description);
            this.Controls.Add(this._pb);
            this.Name = "ViewFirmwareUpdate";
            this.Size = new System.Drawing.Size(550, 326);
            this._description.ResumeLayout(false);
            this._description.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pb)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Melvinor.UI.NicePictureBox _pb;
        private System.Windows.Forms.TableLayoutPanel _description;
        private System.Windows.Forms.Label _lbFirmware;
        private System.Windows.Forms.Label _lbstFirmware;
        private System.Windows.Forms.Label _lbstProduct;
        private System.Windows.Forms.Label _lbDeviceDisplayName;
        private System.Windows.Forms.Label _lbProduct;
        private System.Windows.Forms.Label _lbstDevice;
        private System.Windows.Forms.Button _btnUpdateFirmware;
        private Melvinor.UI.Line3D line3D1;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.LinkLabel _SL910CompatibilityUpdateLink;
    }
}
