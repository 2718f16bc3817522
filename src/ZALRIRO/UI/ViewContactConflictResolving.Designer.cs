using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    public partial class ViewContactConflictResolving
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "???",
            "ContactPC",
            "ContactHS"}, -1);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "???",
            "ContactPC2",
            "ContactHS2"}, -1);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "???",
            "ContactPC3",
            "ContactHS3"}, -1);
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiLeaveIt = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFromHS = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFromPC = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUnlinkAndDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.imagesResolving = new System.Windows.Forms.ImageList(this.components);
            this.contactHS = new ZALRIRO.UI.ViewContact();
            this.contactPC = new ZALRIRO.UI.ViewContact();
            this.ltInfo = new System.Windows.Forms.TableLayoutPanel();
            this.lblPC = new System.Windows.Forms.Label();
            this.lblHS = new System.Windows.Forms.Label();
            this.lblPCV = new System.Windows.Forms.Label();
            this.lblHSV = new System.Windows.Forms.Label();
            this._lvContacts = new ZALRIRO.UI.ListViewDoubleBuffered();
            this.RCV = new System.Windows.Forms.ColumnHeader();
            this.PC = new System.Windows.Forms.ColumnHeader();
            this.HS = new System.Windows.Forms.ColumnHeader();
            this.tlpMasterContainer = new System.Windows.Forms.TableLayoutPanel();
            this.tlpContactsControlContainer = new System.Windows.Forms.TableLayoutPanel();
            this._btnSynchronize = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.contextMenuStrip.SuspendLayout();
            this.ltInfo.SuspendLayout();
            this.tlpMasterContainer.SuspendLayout();
            this.tlpContactsControlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(15, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(171, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "?Please resolve conflicts manually.";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiLeaveIt,
            this.tsmiFromHS,
            this.tsmiFromPC,
            this.tsmiUnlinkAndDuplicate});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(180, 92);
            // 
            // tsmiLeaveIt
            // 
            this.tsmiLeaveIt.Image = global::ZALRIRO.UI.Properties.Resources.ConflictResolving_Nowhere;
            this.tsmiLeaveIt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiLeaveIt.Name = "tsmiLeaveIt";
            this.tsmiLeaveIt.Size = new System.Drawing.Size(179, 22);
            this.tsmiLeaveIt.Text = "?Leave It";
            this.tsmiLeaveIt.Click += new System.EventHandler(this.tsmiLeaveIt_Click);
            // 
            // tsmiFromHS
            // 
            this.tsmiFromHS.Image = global::ZALRIRO.UI.Properties.Resources.ConflictResolving_ToLeft;
            this.tsmiFromHS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiFromHS.Name = "tsmiFromHS";
            this.tsmiFromHS.Size = new System.Drawing.Size(179, 22);
            this.tsmiFromHS.Text = "?Overwrite from HS";
            this.tsmiFromHS.Click += new System.EventHandler(this.tsmiFromHS_Click);
            // 
            // tsmiFromPC
            // 
            this.tsmiFromPC.Image = global::ZALRIRO.UI.Properties.Resources.ConflictResolving_ToRight;
            this.tsmiFromPC.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiFromPC.Name = "tsmiFromPC";
            this.tsmiFromPC.Size = new System.Drawing.Size(179, 22);
            this.tsmiFromPC.Text = "?Overwrite from PC";
            this.tsmiFromPC.Click += new System.EventHandler(this.tsmiFromPC_Click);
            // 
            // tsmiUnlinkAndDuplicate
            // 
            this.tsmiUnlinkAndDuplicate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiUnlinkAndDuplicate.Name = "tsmiUnlinkAndDuplicate";
            this.tsmiUnlinkAndDuplicate.Size = new System.Drawing.Size(179, 22);
            this.tsmiUnlinkAndDuplicate.Text = "?Unlink (duplicate)";
            this.tsmiUnlinkAndDuplicate.Click += new System.EventHandler(this.tsmiUnlinkAndDuplicate_Click);
            // 
            // imagesResolving
            // 
            this.imagesResolving.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imagesResolving.ImageSize = new System.Drawing.Size(16, 16);
            this.imagesResolving.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // contactHS
            // 
            this.contactHS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.contactHS.AutoSize = true;
            this.contactHS.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contactHS.BackColor = System.Drawing.Color.Transparent;
            this.contactHS.Location = new System.Drawing.Point(308, 0);
            this.contactHS.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.contactHS.MinimumSize = new System.Drawing.Size(200, 141);
            this.contactHS.Name = "contactHS";
            this.contactHS.Size = new System.Drawing.Size(302, 315);
            this.contactHS.TabIndex = 1;
            this.contactHS.Title = "?HS Contact\'s details";
            // 
            // contactPC
            // 
            this.contactPC.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.contactPC.AutoSize = true;
            this.contactPC.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contactPC.BackColor = System.Drawing.Color.Transparent;
            this.contactPC.Location = new System.Drawing.Point(0, 0);
            this.contactPC.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.contactPC.MinimumSize = new System.Drawing.Size(200, 141);
            this.contactPC.Name = "contactPC";
            this.contactPC.Size = new System.Drawing.Size(302, 315);
            this.contactPC.TabIndex = 0;
            this.contactPC.Title = "?PC Contact\'s details";
            this.contactPC.Layout += new System.Windows.Forms.LayoutEventHandler(this.contactPC_Layout);
            // 
            // ltInfo
            // 
            this.ltInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ltInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ltInfo.BackColor = System.Drawing.Color.Transparent;
            this.ltInfo.ColumnCount = 2;
            this.ltInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ltInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ltInfo.Controls.Add(this.lblPC, 0, 0);
            this.ltInfo.Controls.Add(this.lblHS, 0, 1);
            this.ltInfo.Controls.Add(this.lblPCV, 1, 0);
            this.ltInfo.Controls.Add(this.lblHSV, 1, 1);
            this.ltInfo.Location = new System.Drawing.Point(15, 0);
            this.ltInfo.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.ltInfo.Name = "ltInfo";
            this.ltInfo.RowCount = 3;
            this.ltInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ltInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ltInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ltInfo.Size = new System.Drawing.Size(619, 46);
            this.ltInfo.TabIndex = 7;
            // 
            // lblPC
            // 
            this.lblPC.AutoSize = true;
            this.lblPC.BackColor = System.Drawing.Color.Transparent;
            this.lblPC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblPC.ForeColor = System.Drawing.Color.Black;
            this.lblPC.Location = new System.Drawing.Point(0, 0);
            this.lblPC.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.lblPC.Name = "lblPC";
            this.lblPC.Padding = new System.Windows.Forms.Padding(0, 5, 5, 5);
            this.lblPC.Size = new System.Drawing.Size(35, 23);
            this.lblPC.TabIndex = 0;
            this.lblPC.Text = "?PC";
            // 
            // lblHS
            // 
            this.lblHS.AutoSize = true;
            this.lblHS.BackColor = System.Drawing.Color.Transparent;
            this.lblHS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblHS.ForeColor = System.Drawing.Color.Black;
            this.lblHS.Location = new System.Drawing.Point(0, 23);
            this.lblHS.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.lblHS.Name = "lblHS";
            this.lblHS.Padding = new System.Windows.Forms.Padding(0, 5, 5, 5);
            this.lblHS.Size = new System.Drawing.Size(36, 23);
            this.lblHS.TabIndex = 1;
            this.lblHS.Text = "?HS";
            // 
            // lblPCV
            // 
            this.lblPCV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPCV.AutoEllipsis = true;
            this.lblPCV.BackColor = System.Drawing.Color.Transparent;
            this.lblPCV.ForeColor = System.Drawing.Color.Black;
            this.lblPCV.Location = new System.Drawing.Point(39, 0);
            this.lblPCV.Name = "lblPCV";
            this.lblPCV.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.lblPCV.Size = new System.Drawing.Size(823, 23);
            this.lblPCV.TabIndex = 2;
            this.lblPCV.Text = "@PC source";
            // 
            // lblHSV
            // 
            this.lblHSV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHSV.AutoEllipsis = true;
            this.lblHSV.BackColor = System.Drawing.Color.Transparent;
            this.lblHSV.ForeColor = System.Drawing.Color.Black;
            this.lblHSV.Location = new System.Drawing.Point(39, 23);
            this.lblHSV.Name = "lblHSV";
            this.lblHSV.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.lblHSV.Size = new System.Drawing.Size(823, 23);
            this.lblHSV.TabIndex = 3;
            this.lblHSV.Text = "@ HS source";
            // 
            // _lvContacts
            // 
            this._lvContacts.AutoArrange = false;
            this._lvContacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.RCV,
            this.PC,
            this.HS});
            this._lvContacts.ContextMenuStrip = this.contextMenuStrip;
            this._lvContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lvContacts.ForeColor = System.Drawing.Color.Black;
            this._lvContacts.FullRowSelect = true;
            this._lvContacts.GridLines = true;
            this._lvContacts.HideSelection = false;
            listViewItem1.StateImageIndex = 0;
            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 1;
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 2;
            this._lvContacts.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
            this._lvContacts.Location = new System.Drawing.Point(0, 0);
            this._lvContacts.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this._lvContacts.Name = "_lvContacts";
            this._lvContacts.Size = new System.Drawing.Size(616, 125);
            this._lvContacts.SmallImageList = this.imagesResolving;
            this._lvContacts.TabIndex = 5;
            this._lvContacts.UseCompatibleStateImageBehavior = false;
            this._lvContacts.View = System.Windows.Forms.View.Details;
            this._lvContacts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDoubleClick);
            this._lvContacts.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            this._lvContacts.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this._lvContacts.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
            this._lvContacts.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this._lvContacts.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView_MouseMove);
            this._lvContacts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            this._lvContacts.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
            this._lvContacts.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listView_KeyPress);
            this._lvContacts.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.listView_ColumnWidthChanging);
            // 
            // RCV
            // 
            this.RCV.DisplayIndex = 1;
            this.RCV.Text = "?";
            this.RCV.Width = 33;
            // 
            // PC
            // 
            this.PC.DisplayIndex = 0;
            this.PC.Text = "?PC";
            this.PC.Width = 92;
            // 
            // HS
            // 
            this.HS.Text = "?HS";
            this.HS.Width = 120;
            // 
            // tlpMasterContainer
            // 
            this.tlpMasterContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.tlpMasterContainer.ColumnCount = 1;
            this.tlpMasterContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMasterContainer.Controls.Add(this._lvContacts, 0, 0);
            this.tlpMasterContainer.Controls.Add(this.tlpContactsControlContainer, 0, 1);
            this.tlpMasterContainer.Location = new System.Drawing.Point(18, 62);
            this.tlpMasterContainer.Name = "tlpMasterContainer";
            this.tlpMasterContainer.RowCount = 2;
            this.tlpMasterContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMasterContainer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMasterContainer.Size = new System.Drawing.Size(616, 446);
            this.tlpMasterContainer.TabIndex = 10;
            // 
            // tlpContactsControlContainer
            // 
            this.tlpContactsControlContainer.AutoSize = true;
            this.tlpContactsControlContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpContactsControlContainer.ColumnCount = 2;
            this.tlpContactsControlContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpContactsControlContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpContactsControlContainer.Controls.Add(this.contactPC, 0, 0);
            this.tlpContactsControlContainer.Controls.Add(this.contactHS, 1, 0);
            this.tlpContactsControlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpContactsControlContainer.Location = new System.Drawing.Point(3, 128);
            this.tlpContactsControlContainer.Name = "tlpContactsControlContainer";
            this.tlpContactsControlContainer.RowCount = 1;
            this.tlpContactsControlContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpContactsControlContainer.Size = new System.Drawing.Size(610, 315);
            this.tlpContactsControlContainer.TabIndex = 6;
            // 
            // _btnSynchronize
            // 
            this._btnSynchronize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSynchronize.ForeColor = System.Drawing.Color.Black;
            this._btnSynchronize.Location = new System.Drawing.Point(509, 514);
            this._btnSynchronize.Name = "_btnSynchronize";
            this._btnSynchronize.Size = new System.Drawing.Size(125, 24);
            this._btnSynchronize.TabIndex = 12;
            this._btnSynchronize.Text = "?Synchronize";
            this._btnSynchronize.Click += new System.EventHandler(this._btnSynchronize_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.ForeColor = System.Drawing.Color.Black;
            this._btnCancel.Location = new System.Drawing.Point(378, 514);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(125, 24);
            this._btnCancel.TabIndex = 11;
            this._btnCancel.Text = "?Cancel";
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // ViewContactConflictResolving
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._btnSynchronize);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this.tlpMasterContainer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ltInfo);
            this.Name = "ViewContactConflictResolving";
            this.Size = new System.Drawing.Size(650, 541);
            this.Resize += new System.EventHandler(this.ConflictResolvingForm_Resize);
            this.contextMenuStrip.ResumeLayout(false);
            this.ltInfo.ResumeLayout(false);
            this.ltInfo.PerformLayout();
            this.tlpMasterContainer.ResumeLayout(false);
            this.tlpMasterContainer.PerformLayout();
            this.tlpContactsControlContainer.ResumeLayout(false);
            this.tlpContactsControlContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private ZALRIRO.UI.ListViewDoubleBuffered _lvContacts;
        private System.Windows.Forms.ColumnHeader RCV;
        private System.Windows.Forms.ColumnHeader PC;
        private System.Windows.Forms.ColumnHeader HS;
        private System.Windows.Forms.ImageList imagesResolving;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmiLeaveIt;
        private System.Windows.Forms.ToolStripMenuItem tsmiFromHS;
        private System.Windows.Forms.ToolStripMenuItem tsmiFromPC;
        private ZALRIRO.UI.ViewContact contactPC;
        private ZALRIRO.UI.ViewContact contactHS;
        private System.Windows.Forms.ToolStripMenuItem tsmiUnlinkAndDuplicate;
        private System.Windows.Forms.TableLayoutPanel ltInfo;
        private System.Windows.Forms.Label lblPC;
        private System.Windows.Forms.Label lblHS;
        private System.Windows.Forms.Label lblPCV;
        private System.Windows.Forms.Label lblHSV;
        private System.Windows.Forms.TableLayoutPanel tlpMasterContainer;
        private System.Windows.Forms.TableLayoutPanel tlpContactsControlContainer;
        private System.Windows.Forms.Button _btnSynchronize;
        private System.Windows.Forms.Button _btnCancel;
    }
}
