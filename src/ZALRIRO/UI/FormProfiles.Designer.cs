namespace ZALRIRO.UI
{
    partial class FormProfiles
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ViewDevices _view;
        private Melvinor.UI.MelvinorControl _pn;
        private System.Windows.Forms.Label _lbHeader;
        private System.Windows.Forms.Button _btnAddAnother;
        private Melvinor.UI.Line3D line3D1;
        private System.Windows.Forms.SplitContainer _container;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._view = new ZALRIRO.UI.ViewDevices();
            this._pn = new Melvinor.UI.MelvinorControl();
            this._container = new System.Windows.Forms.SplitContainer();
            this._lbHeader = new System.Windows.Forms.Label();
            this.line3D1 = new Melvinor.UI.Line3D();
            this._btnAddAnother = new System.Windows.Forms.Button();
            this._pnMaster.SuspendLayout();
            this._pn.SuspendLayout();
            this._container.Panel1.SuspendLayout();
            this._container.Panel2.SuspendLayout();
            this._container.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gToolStrip
            // 
            this._gToolStrip.Location = new System.Drawing.Point(0, 50);
            this._gToolStrip.Size = new System.Drawing.Size(710, 25);
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Size = new System.Drawing.Size(710, 10);
            // 
            // _pnMaster
            // 
            this._pnMaster.Controls.Add(this._pn);
            this._pnMaster.Location = new System.Drawing.Point(0, 75);
            this._pnMaster.Size = new System.Drawing.Size(710, 442);
            // 
            // _view
            // 
            this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._view.BackColor = System.Drawing.Color.White;
            this._view.BorderColor = System.Drawing.Color.Gray;
            this._view.Location = new System.Drawing.Point(9, 42);
            this._view.Margin = new System.Windows.Forms.Padding(9);
            this._view.Name = "_view";
            this._view.Size = new System.Drawing.Size(665, 319);
            this._view.TabIndex = 0;
            // 
            // _pn
            // 
            this._pn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pn.BackColor = System.Drawing.Color.White;
            this._pn.Controls.Add(this._container);
            this._pn.EraseBackground = true;
            this._pn.Location = new System.Drawing.Point(12, 12);
            this._pn.Margin = new System.Windows.Forms.Padding(12, 12, 6, 6);
            this._pn.Name = "_pn";
            this._pn.Size = new System.Drawing.Size(683, 421);
            this._pn.TabIndex = 1;
            // 
            // _container
            // 
            this._container.Dock = System.Windows.Forms.DockStyle.Fill;
            this._container.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._container.IsSplitterFixed = true;
            this._container.Location = new System.Drawing.Point(0, 0);
            this._container.Name = "_container";
            this._container.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _container.Panel1
            // 
            this._container.Panel1.Controls.Add(this._lbHeader);
            this._container.Panel1.Controls.Add(this._view);
            // 
            // _container.Panel2
            // 
            this._container.Panel2.Controls.Add(this.line3D1);
            this._container.Panel2.Controls.Add(this._btnAddAnother);
            this._container.Panel2MinSize = 0;
            this._container.Size = new System.Drawing.Size(683, 421);
            this._container.SplitterDistance = 362;
            this._container.TabIndex = 4;
            // 
            // _lbHeader
            // 
            this._lbHeader.AutoSize = true;
            this._lbHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbHeader.Location = new System.Drawing.Point(3, 3);
            this._lbHeader.Margin = new System.Windows.Forms.Padding(3);
            this._lbHeader.Name = "_lbHeader";
            this._lbHeader.Size = new System.Drawing.Size(303, 33);
            this._lbHeader.TabIndex = 3;
            this._lbHeader.Text = "?Select your Device:";
            // 
            // line3D1
            // 
            this.line3D1.Dock = System.Windows.Forms.DockStyle.Top;
            this.line3D1.Location = new System.Drawing.Point(0, 0);
            this.line3D1.Margin = new System.Windows.Forms.Padding(7);
            this.line3D1.MinimumSize = new System.Drawing.Size(2, 2);
            this.line3D1.Name = "line3D1";
            this.line3D1.Size = new System.Drawing.Size(683, 5);
            this.line3D1.TabIndex = 8;
            // 
            // _btnAddAnother
            // 
            this._btnAddAnother.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAddAnother.Cursor = System.Windows.Forms.Cursors.Hand;
            this._btnAddAnother.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btnAddAnother.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnAddAnother.Location = new System.Drawing.Point(402, 7);
            this._btnAddAnother.Name = "_btnAddAnother";
            this._btnAddAnother.Size = new System.Drawing.Size(278, 45);
            this._btnAddAnother.TabIndex = 7;
            this._btnAddAnother.Text = "   ?Add another Device";
            this._btnAddAnother.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnAddAnother.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btnAddAnother.UseVisualStyleBackColor = true;
            this._btnAddAnother.Click += new System.EventHandler(this.UA_SearchForDevice);
            // 
            // FormProfiles
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(710, 542);
            this.MinimumSize = new System.Drawing.Size(710, 542);
            this.Name = "FormDevicesGroup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "?FormDevicesGroup";
            this.UA_Back += new System.EventHandler(this.FormDevicesGroup_UA_Back);
            this._pnMaster.ResumeLayout(false);
            this._pn.ResumeLayout(false);
            this._container.Panel1.ResumeLayout(false);
            this._container.Panel1.PerformLayout();
            this._container.Panel2.ResumeLayout(false);
            this._container.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
