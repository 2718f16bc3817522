namespace ZALRIRO.UI {
    partial class ViewSettPictureConv {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.lblFileExpl = new System.Windows.Forms.Label();
            this._rbResizeToFill = new System.Windows.Forms.RadioButtonPicture();
            this._rbResizeToFit = new System.Windows.Forms.RadioButtonPicture();
            this._rbResizeEdit = new System.Windows.Forms.RadioButtonPicture();
            this._gbGeneral = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelEx1 = new Melvinor.UI.TableLayoutPanelEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._gbGeneral.SuspendLayout();
            this.tableLayoutPanelEx1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFileExpl
            // 
            this.lblFileExpl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileExpl.AutoSize = true;
            this.lblFileExpl.BackColor = System.Drawing.Color.Transparent;
            this.lblFileExpl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblFileExpl.ForeColor = System.Drawing.Color.Black;
            this.lblFileExpl.Location = new System.Drawing.Point(3, 3);
            this.lblFileExpl.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this.lblFileExpl.Name = "lblFileExpl";
            this.lblFileExpl.Size = new System.Drawing.Size(322, 13);
            this.lblFileExpl.TabIndex = 10;
            this.lblFileExpl.Text = "?Use following settings for graphical file conversion ( if needed )";
            // 
            // _rbResizeToFill
            // 
            this._rbResizeToFill.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._rbResizeToFill.AutoSize = true;
            this._rbResizeToFill.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeToFill.Cursor = System.Windows.Forms.Cursors.Hand;
            this._rbResizeToFill.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._rbResizeToFill.ForeColor = System.Drawing.Color.Black;
            this._rbResizeToFill.Image = Properties.Resources.resize_to_fill;
            this._rbResizeToFill.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeToFill.Location = new System.Drawing.Point(3, 29);
            this._rbResizeToFill.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this._rbResizeToFill.Name = "_rbResizeToFill";
            this._rbResizeToFill.Size = new System.Drawing.Size(322, 87);
            this._rbResizeToFill.TabIndex = 14;
            this._rbResizeToFill.Text = "?Auto-mode: fill display with image (stretch)";
            this._rbResizeToFill.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeToFill.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this._rbResizeToFill.UseVisualStyleBackColor = false;
            this._rbResizeToFill.Click += new System.EventHandler(this._rbResizeToFill_Click);
            // 
            // _rbResizeToFit
            // 
            this._rbResizeToFit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._rbResizeToFit.AutoSize = true;
            this._rbResizeToFit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._rbResizeToFit.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeToFit.Checked = true;
            this._rbResizeToFit.Cursor = System.Windows.Forms.Cursors.Hand;
            this._rbResizeToFit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._rbResizeToFit.ForeColor = System.Drawing.Color.Black;
            this._rbResizeToFit.Image = Properties.Resources.resize_to_fit;
            this._rbResizeToFit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeToFit.Location = new System.Drawing.Point(3, 129);
            this._rbResizeToFit.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this._rbResizeToFit.Name = "_rbResizeToFit";
            this._rbResizeToFit.Size = new System.Drawing.Size(322, 87);
            this._rbResizeToFit.TabIndex = 13;
            this._rbResizeToFit.TabStop = true;
            this._rbResizeToFit.Text = "?Auto-mode: fit image to display (keep aspect ratio)";
            this._rbResizeToFit.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeToFit.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this._rbResizeToFit.UseVisualStyleBackColor = false;
            this._rbResizeToFit.Click += new System.EventHandler(this._rbResizeToFit_Click);
            // 
            // _rbResizeEdit
            // 
            this._rbResizeEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._rbResizeEdit.AutoSize = true;
            this._rbResizeEdit.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeEdit.Cursor = System.Windows.Forms.Cursors.Hand;
            this._rbResizeEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._rbResizeEdit.ForeColor = System.Drawing.Color.Black;
            this._rbResizeEdit.Image = Properties.Resources.resize_edit;
            this._rbResizeEdit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeEdit.Location = new System.Drawing.Point(3, 229);
            this._rbResizeEdit.Name = "_rbResizeEdit";
            this._rbResizeEdit.Size = new System.Drawing.Size(322, 87);
            this._rbResizeEdit.TabIndex = 15;
            this._rbResizeEdit.Text = "?Manually choose part of picture...";
            this._rbResizeEdit.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbResizeEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this._rbResizeEdit.UseVisualStyleBackColor = false;
            this._rbResizeEdit.Click += new System.EventHandler(this._rbResizeEdit_Click);
            // 
            // _gbGeneral
            // 
            this._gbGeneral.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._gbGeneral.Controls.Add(this.tableLayoutPanelEx1);
            this._gbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbGeneral.Location = new System.Drawing.Point(3, 3);
            this._gbGeneral.Name = "_gbGeneral";
            this._gbGeneral.Size = new System.Drawing.Size(334, 344);
            this._gbGeneral.TabIndex = 12;
            this._gbGeneral.TabStop = false;
            this._gbGeneral.Text = "?Convertion rules";
            // 
            // tableLayoutPanelEx1
            // 
            this.tableLayoutPanelEx1.AutoSize = true;
            this.tableLayoutPanelEx1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx1.ColumnCount = 1;
            this.tableLayoutPanelEx1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEx1.Controls.Add(this._rbResizeEdit, 0, 3);
            this.tableLayoutPanelEx1.Controls.Add(this._rbResizeToFit, 0, 2);
            this.tableLayoutPanelEx1.Controls.Add(this._rbResizeToFill, 0, 1);
            this.tableLayoutPanelEx1.Controls.Add(this.lblFileExpl, 0, 0);
            this.tableLayoutPanelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEx1.HeightSizingAllowed = true;
            this.tableLayoutPanelEx1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelEx1.Name = "tableLayoutPanelEx1";
            this.tableLayoutPanelEx1.RowCount = 4;
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.Size = new System.Drawing.Size(328, 325);
            this.tableLayoutPanelEx1.TabIndex = 12;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._gbGeneral, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(340, 359);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // ViewSettPictureConv
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ViewSettPictureConv";
            this.Size = new System.Drawing.Size(340, 359);
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            this.tableLayoutPanelEx1.ResumeLayout(false);
            this.tableLayoutPanelEx1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButtonPicture _rbResizeToFit;
        private System.Windows.Forms.RadioButtonPicture _rbResizeToFill;
        private System.Windows.Forms.RadioButtonPicture _rbResizeEdit;
        private System.Windows.Forms.Label lblFileExpl;
        private System.Windows.Forms.GroupBox _gbGeneral;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Melvinor.UI.TableLayoutPanelEx tableLayoutPanelEx1;
    }
}
