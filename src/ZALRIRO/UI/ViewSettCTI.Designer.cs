namespace ZALRIRO.UI
{
    partial class ViewSettCTI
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
            this._layGeneral = new Melvinor.UI.TableLayoutPanelEx();
            this._cbShowHints = new Melvinor.UI.CheckBoxEx();
            this._cbEnableAtStart = new Melvinor.UI.CheckBoxEx();
            this._layMain = new System.Windows.Forms.TableLayoutPanel();
            this._gbGeneral.SuspendLayout();
            this._layGeneral.SuspendLayout();
            this._layMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbGeneral
            // 
            this._gbGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gbGeneral.Controls.Add(this._layGeneral);
            this._gbGeneral.Location = new System.Drawing.Point(3, 3);
            this._gbGeneral.Name = "_gbGeneral";
            this._gbGeneral.Size = new System.Drawing.Size(316, 71);
            this._gbGeneral.TabIndex = 23;
            this._gbGeneral.TabStop = false;
            this._gbGeneral.Text = "?General";
            // 
            // _layGeneral
            // 
            this._layGeneral.AutoSize = true;
            this._layGeneral.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._layGeneral.ColumnCount = 1;
            this._layGeneral.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._layGeneral.Controls.Add(this._cbShowHints, 0, 0);
            this._layGeneral.Controls.Add(this._cbEnableAtStart, 0, 1);
            this._layGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this._layGeneral.HeightSizingAllowed = true;
            this._layGeneral.Location = new System.Drawing.Point(3, 16);
            this._layGeneral.Name = "_layGeneral";
            this._layGeneral.RowCount = 2;
            this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._layGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._layGeneral.Size = new System.Drawing.Size(310, 52);
            this._layGeneral.TabIndex = 23;
            // 
            // _cbShowHints
            // 
            this._cbShowHints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbShowHints.AutoSize = true;
            this._cbShowHints.Location = new System.Drawing.Point(3, 3);
            this._cbShowHints.Name = "_cbShowHints";
            this._cbShowHints.Size = new System.Drawing.Size(304, 17);
            this._cbShowHints.TabIndex = 1;
            this._cbShowHints.Text = "?Show hints";
            this._cbShowHints.UseVisualStyleBackColor = true;
            // 
            // _cbEnableAtStart
            // 
            this._cbEnableAtStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbEnableAtStart.AutoSize = true;
            this._cbEnableAtStart.Location = new System.Drawing.Point(3, 26);
            this._cbEnableAtStart.Name = "_cbEnableAtStart";
            this._cbEnableAtStart.Size = new System.Drawing.Size(304, 17);
            this._cbEnableAtStart.TabIndex = 0;
            this._cbEnableAtStart.Text = "?Enable CTI on Application start";
            this._cbEnableAtStart.UseVisualStyleBackColor = true;
            // 
            // _layMain
            // 
            this._layMain.AutoScroll = true;
            this._layMain.ColumnCount = 1;
            this._layMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._layMain.Controls.Add(this._gbGeneral, 0, 0);
            this._layMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._layMain.Location = new System.Drawing.Point(0, 0);
            this._layMain.Name = "_layMain";
            this._layMain.RowCount = 2;
            this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._layMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._layMain.Size = new System.Drawing.Size(322, 125);
            this._layMain.TabIndex = 24;
            // 
            // ViewSettCTI
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._layMain);
            this.Name = "ViewSettCTI";
            this.Size = new System.Drawing.Size(322, 125);
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            this._layGeneral.ResumeLayout(false);
            this._layGeneral.PerformLayout();
            this._layMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox _gbGeneral;
        private Melvinor.UI.CheckBoxEx _cbEnableAtStart;
        private Melvinor.UI.CheckBoxEx _cbShowHints;
        private Melvinor.UI.TableLayoutPanelEx _layGeneral;
        private System.Windows.Forms.TableLayoutPanel _layMain;
    }
}
