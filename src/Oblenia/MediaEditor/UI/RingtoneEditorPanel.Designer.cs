namespace Oblenia.MediaEditor.UI
{
    partial class RingtoneEditorPanel
    {
        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RingtoneEditorPanel));
            this._ringtoneEdit = new Oblenia.MediaEditor.UI.RingtoneEditorControl();
            this._toolStrip = new Melvinor.UI.MelvinorToolStrip();
            this._tsbSend = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbZoomIn = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbZoomOut = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbPlayStop = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbSelAll = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbClearSel = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbClose = new Melvinor.UI.MelvinorToolStripButton();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            toolStripSeparator3.Visible = false;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            toolStripSeparator4.Visible = false;
            // 
            // _ringtoneEdit
            // 
            this._ringtoneEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._ringtoneEdit.Location = new System.Drawing.Point(0, 32);
            this._ringtoneEdit.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this._ringtoneEdit.Name = "_ringtoneEdit";
            this._ringtoneEdit.Size = new System.Drawing.Size(700, 316);
            this._ringtoneEdit.TabIndex = 3;
            // 
            // _toolStrip
            // 
            this._toolStrip.AutoSize = false;
            this._toolStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbSend,
            toolStripSeparator5,
            this._tsbZoomIn,
            this._tsbZoomOut,
            toolStripSeparator1,
            this._tsbPlayStop,
            toolStripSeparator2,
            this._tsbSelAll,
            toolStripSeparator3,
            this._tsbClearSel,
            toolStripSeparator4,
            this._tsbClose});
            this._toolStrip.Location = new System.Drawing.Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new System.Drawing.Size(700, 31);
            this._toolStrip.TabIndex = 2;
            this._toolStrip.Text = "{toolstrip}";
            // 
            // _tsbSend
            // 
            this._tsbSend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSend.Image = global::Oblenia.MediaEditor.Properties.Resources.hme_send_default;
            this._tsbSend.ImageActive = global::Oblenia.MediaEditor.Properties.Resources.hme_send_active;
            this._tsbSend.ImageHover = global::Oblenia.MediaEditor.Properties.Resources.hme_send_hover;
            this._tsbSend.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbSend.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSend.Name = "_tsbSend";
            this._tsbSend.Size = new System.Drawing.Size(29, 28);
            this._tsbSend.Text = "?Send selected area.";
            this._tsbSend.Click += new System.EventHandler(this.UA_Send);
            // 
            // _tsbZoomIn
            // 
            this._tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbZoomIn.Image = global::Oblenia.MediaEditor.Properties.Resources.hme_zoomin_default;
            this._tsbZoomIn.ImageActive = global::Oblenia.MediaEditor.Properties.Resources.hme_zoomin_active;
            this._tsbZoomIn.ImageHover = global::Oblenia.MediaEditor.Properties.Resources.hme_zoomin_hover;
            this._tsbZoomIn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbZoomIn.Name = "_tsbZoomIn";
            this._tsbZoomIn.Size = new System.Drawing.Size(29, 28);
            this._tsbZoomIn.Text = "?Zoom in (also mouse wheel)";
            this._tsbZoomIn.Click += new System.EventHandler(this.UA_ZoomIn);
            // 
            // _tsbZoomOut
            // 
            this._tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbZoomOut.Image = global::Oblenia.MediaEditor.Properties.Resources.hme_zoomout_default;
            this._tsbZoomOut.ImageActive = global::Oblenia.MediaEditor.Properties.Resources.hme_zoomout_active;
            this._tsbZoomOut.ImageHover = global::Oblenia.MediaEditor.Properties.Resources.hme_zoomout_hover;
            this._tsbZoomOut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbZoomOut.Name = "_tsbZoomOut";
            this._tsbZoomOut.Size = new System.Drawing.Size(29, 28);
            this._tsbZoomOut.Text = "?Zoom out (also mouse wheel)";
            this._tsbZoomOut.Click += new System.EventHandler(this.UA_ZoomOut);
            // 
            // _tsbPlayStop
            // 
            this._tsbPlayStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbPlayStop.Image = global::Oblenia.MediaEditor.Properties.Resources.hre_play_default;
            this._tsbPlayStop.ImageActive = global::Oblenia.MediaEditor.Properties.Resources.hre_play_active;
            this._tsbPlayStop.ImageHover = global::Oblenia.MediaEditor.Properties.Resources.hre_play_hover;
            this._tsbPlayStop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbPlayStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbPlayStop.Name = "_tsbPlayStop";
            this._tsbPlayStop.Size = new System.Drawing.Size(29, 28);
            this._tsbPlayStop.Tag = "Play";
            this._tsbPlayStop.Text = "?Play/Stop";
            this._tsbPlayStop.Click += new System.EventHandler(this._tsbPlayStop_Click);
            // 
            // _tsbSelAll
            // 
            this._tsbSelAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSelAll.Image = global::Oblenia.MediaEditor.Properties.Resources.hre_sel;
            this._tsbSelAll.ImageActive = null;
            this._tsbSelAll.ImageHover = null;
            this._tsbSelAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSelAll.Name = "_tsbSelAll";
            this._tsbSelAll.Size = new System.Drawing.Size(28, 28);
            this._tsbSelAll.Text = "?Select all";
            this._tsbSelAll.Visible = false;
            // 
            // _tsbClearSel
            // 
            this._tsbClearSel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbClearSel.Image = ((System.Drawing.Image)(resources.GetObject("_tsbClearSel.Image")));
            this._tsbClearSel.ImageActive = null;
            this._tsbClearSel.ImageHover = null;
            this._tsbClearSel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbClearSel.Name = "_tsbClearSel";
            this._tsbClearSel.Size = new System.Drawing.Size(28, 28);
            this._tsbClearSel.Text = "?Clear selection (also right mouse button)";
            this._tsbClearSel.Visible = false;
            // 
            // _tsbClose
            // 
            this._tsbClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbClose.Image = global::Oblenia.MediaEditor.Properties.Resources.hme_abort_default;
            this._tsbClose.ImageActive = global::Oblenia.MediaEditor.Properties.Resources.hme_abort_active;
            this._tsbClose.ImageHover = global::Oblenia.MediaEditor.Properties.Resources.hme_abort_hover;
            this._tsbClose.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbClose.Name = "_tsbClose";
            this._tsbClose.Size = new System.Drawing.Size(29, 28);
            this._tsbClose.Text = "?Close window and abort audio upload.";
            this._tsbClose.Click += new System.EventHandler(this.UA_Abort);
            // 
            // RingtoneEditorPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._ringtoneEdit);
            this.Controls.Add(this._toolStrip);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "RingtoneEditorPanel";
            this.Size = new System.Drawing.Size(700, 351);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private Melvinor.UI.MelvinorToolStrip _toolStrip;
        private Melvinor.UI.MelvinorToolStripButton _tsbSend;
        private Melvinor.UI.MelvinorToolStripButton _tsbZoomIn;
        private Melvinor.UI.MelvinorToolStripButton _tsbZoomOut;
        private Melvinor.UI.MelvinorToolStripButton _tsbSelAll;
        private Melvinor.UI.MelvinorToolStripButton _tsbClearSel;
        private Melvinor.UI.MelvinorToolStripButton _tsbClose;
        private RingtoneEditorControl _ringtoneEdit;
        private Melvinor.UI.MelvinorToolStripButton _tsbPlayStop;
    }
}
