/*
 * Shows one Device as a card: a product picture beside a captioned group holding the friendly
 * name, DectName and Bluetooth address. All of the display is filled by the write-only Device
 * setter, either through the constructor that takes a Device or by later assignment. The
 * parameterless constructor leaves the designer's placeholder texts in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALRIRO.Structs;

using Oblenia.Middleware;

namespace ZALRIRO.UI
{
    public class ViewDeviceBthPair : Melvinor.UI.MelvinorControl
    {
        private static readonly Melvinor.Diagnostics.Logger _log = new Melvinor.Diagnostics.Logger("ViewDeviceBthPair");

        protected Device _device;

        public ViewDeviceBthPair()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the designer controls exist before the setter
        /// writes to them.
        /// </summary>
        public ViewDeviceBthPair(Structs.Device dd)
            : this()
        {
            this.Device = dd;
        }

        public Device Device
        {
            set
            {
                // Unlike ParentViewBthPair.Device, null throws here instead of being ignored.
                if (value == null)
                {
                    throw new NullReferenceException("DEVICE CANNOT BE NULL HERE, THIS EXCEPTION IS ON PURPOSE!!!!");
                }

                Device dd = (Device)value;
                _device = dd;

                this._gbCaption.Text = dd.ProductName;
                this._cbInfo.Text = dd.DectName;
                this._lblBthAddress.Text = dd.BthAddr;
                this._lbFriendlyName.Text = dd.FriendlyName;
                _pb.SizeMode = PictureBoxSizeMode.Zoom;

                // An empty or null ProductName goes straight to the generic compact picture. A
                // named product whose picture lookup returns null falls back to the same generic
                // picture.
                if (string.IsNullOrEmpty(dd.ProductName))
                {
                    _pb.Image = Products.GetGenericProductPicture(Products.PictureKind.Compact);
                }
                else
                {
                    _pb.Image =
                        Products.GetProductPicture(dd.ProductName, Products.PictureKind.Compact) ??
                        Products.GetGenericProductPicture(Products.PictureKind.Compact);
                }

                // The control name is derived from the product. For example, ProductName "A1"
                // gives "DSV_A1", and an empty ProductName gives "DSV_".
                this.Name = "DSV_" + dd.ProductName;
            }
        }

        /// <summary>
        /// AsyncCallback for a MethodInvoker BeginInvoke. The invoker must be passed as AsyncState;
        /// EndInvoke completes the call, and any exception it rethrows is swallowed.
        /// </summary>
        private void DeviceImageFetchAsyncCallback(IAsyncResult ar)
        {
            if (ar.IsCompleted)
            {
                System.Windows.Forms.MethodInvoker mi = ar.AsyncState as System.Windows.Forms.MethodInvoker;
                if (mi == null)
                {
                    return;
                }

                try
                {
                    mi.EndInvoke(ar);
                }
                catch (Exception)
                {
                }
            }
        }

        #region Component Designer generated code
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._pb = new Melvinor.UI.AnimatedPictureBox();
            this._cbInfo = new System.Windows.Forms.Label();
            this._lblBthAddress = new System.Windows.Forms.Label();
            this._lbFriendlyName = new System.Windows.Forms.Label();
            this._gbCaption = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._pb)).BeginInit();
            this._gbCaption.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pb
            // 
            this._pb.Location = new System.Drawing.Point(13, 14);
            this._pb.Name = "_pb";
            this._pb.Size = new System.Drawing.Size(153, 171);
            this._pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pb.TabIndex = 0;
            this._pb.TabStop = false;
            // 
            // _cbInfo
            // 
            this._cbInfo.AutoSize = true;
            this._cbInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._cbInfo.Location = new System.Drawing.Point(9, 70);
            this._cbInfo.Name = "_cbInfo";
            this._cbInfo.Size = new System.Drawing.Size(52, 24);
            this._cbInfo.TabIndex = 2;
            this._cbInfo.Text = "{info}";
            // 
            // _lblBthAddress
            // 
            this._lblBthAddress.AutoSize = true;
            this._lblBthAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lblBthAddress.Location = new System.Drawing.Point(9, 104);
            this._lblBthAddress.Name = "_lblBthAddress";
            this._lblBthAddress.Size = new System.Drawing.Size(141, 24);
            this._lblBthAddress.TabIndex = 3;
            this._lblBthAddress.Text = "{bluetooth mac}";
            // 
            // _lbFriendlyName
            // 
            this._lbFriendlyName.AutoSize = true;
            this._lbFriendlyName.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbFriendlyName.Location = new System.Drawing.Point(9, 35);
            this._lbFriendlyName.Name = "_lbFriendlyName";
            this._lbFriendlyName.Size = new System.Drawing.Size(155, 25);
            this._lbFriendlyName.TabIndex = 5;
            this._lbFriendlyName.Text = "{friendly name}";
            // 
            // _gbCaption
            // 
            this._gbCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gbCaption.Controls.Add(this._cbInfo);
            this._gbCaption.Controls.Add(this._lblBthAddress);
            this._gbCaption.Controls.Add(this._lbFriendlyName);
            this._gbCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._gbCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this._gbCaption.Location = new System.Drawing.Point(181, 14);
            this._gbCaption.Name = "_gbCaption";
            this._gbCaption.Size = new System.Drawing.Size(272, 139);
            this._gbCaption.TabIndex = 6;
            this._gbCaption.TabStop = false;
            this._gbCaption.Text = "{Caption}";
            // 
            // ViewDeviceBthPair
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._gbCaption);
            this.Controls.Add(this._pb);
            this.Name = "ViewDeviceBthPair";
            this.Size = new System.Drawing.Size(456, 202);
            ((System.ComponentModel.ISupportInitialize)(this._pb)).EndInit();
            this._gbCaption.ResumeLayout(false);
            this._gbCaption.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer-created controls; they are only valid after InitializeComponent has run in the
        /// constructor.
        /// </summary>
        private Melvinor.UI.AnimatedPictureBox _pb;
        private System.Windows.Forms.Label _cbInfo;
        private System.Windows.Forms.Label _lblBthAddress;
        private System.Windows.Forms.Label _lbFriendlyName;
        private System.Windows.Forms.GroupBox _gbCaption;

        #endregion
    }
}
