/*
 * Dialog that announces newly published handset firmware. It places a ViewNewFirmwareAvailable in
 * the inherited master panel and hands it the devices and URLs given to the constructor. The title
 * is taken from the wording resources when the form loads, replacing the designer's placeholder
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALRIRO.Structs;
using ZALRIRO.UI;
using Oblenia.Firmware;
using Oblenia.Wording;

using Melvinor.Diagnostics;
using Melvinor.Collections;

namespace ZALRIRO.UI
{
	/// <summary>
	/// Implements dialog box to inform about new provide version of FW.
	/// </summary>
    public class FormNewFirmwareAvailable : ObleniaForm
	{
        private System.ComponentModel.IContainer components;
        private ViewNewFirmwareAvailable _viewNewFirmwareAvailable;

		public FormNewFirmwareAvailable(UniqueDevices devices, UniqueList<string> urls)
		{
			InitializeComponent();

            // Must follow InitializeComponent, which is where the view is created.
            _viewNewFirmwareAvailable.Initialize(devices, urls);
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so the wording title overrides whatever the base class or
            // designer set.
            updateWording();
        }

        private void updateWording()
        {
            Text = CommonWording.HSUPD_NEW_HS_FIRMWARE_WAS_PUBLISHED;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._viewNewFirmwareAvailable = new ViewNewFirmwareAvailable();
            this._pnMaster.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Size = new System.Drawing.Size(575, 10);
            // 
            // _pnMaster
            // 
            this._pnMaster.Controls.Add(this._viewNewFirmwareAvailable);
            this._pnMaster.Size = new System.Drawing.Size(575, 348);
            // 
            // _viewNewFirmwareAvailable
            // 
            this._viewNewFirmwareAvailable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._viewNewFirmwareAvailable.BackColor = System.Drawing.Color.White;
            this._viewNewFirmwareAvailable.Location = new System.Drawing.Point(12, 6);
            this._viewNewFirmwareAvailable.Name = "_viewNewFirmwareAvailable";
            this._viewNewFirmwareAvailable.Size = new System.Drawing.Size(551, 336);
            this._viewNewFirmwareAvailable.TabIndex = 3;
            // 
            // FormNewFirmwareAvailable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 423);
            this.MinimumSize = new System.Drawing.Size(575, 423);
            this.Name = "FormNewFirmwareAvailable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "?New Handset Firmware Is Available";
            this._pnMaster.ResumeLayout(false);
            this.ResumeLayout(false);
        }
	}
}
