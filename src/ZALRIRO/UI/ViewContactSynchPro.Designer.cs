using System.Windows.Forms;

namespace ZALRIRO.UI
{
    partial class ViewContactSynchPro
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "",
            "test1"}, -1);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "",
            "test2"}, -1);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "",
            "test3"}, -1);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDevRowsNormal = new System.Windows.Forms.Button();
            this.tlpMasterContainer = new System.Windows.Forms.TableLayoutPanel();
            this._lvContacts = new ZALRIRO.UI.ViewContactSynchPro.ListViewContacts();
            this._chSyn = new System.Windows.Forms.ColumnHeader();
            this._chContact = new System.Windows.Forms.ColumnHeader();
            this._cmContacts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._miSynchronize = new System.Windows.Forms.ToolStripMenuItem();
            this._miDeleteFromHs = new System.Windows.Forms.ToolStripMenuItem();
            this._ilSynchInfo = new System.Windows.Forms.ImageList(this.components);
            this.tlpContactsControlContainer = new System.Windows.Forms.TableLayoutPanel();
            this._detailsPc = new ZALRIRO.UI.ViewContact();
            this._detailsHs = new ZALRIRO.UI.ViewContact();
            this.flpSelectionButtons = new System.Windows.Forms.FlowLayoutPanel();
            this._btnSelectAll = new System.Windows.Forms.Button();
            this._btnSelectNone = new System.Windows.Forms.Button();
            this._lbHint = new System.Windows.Forms.Label();
            this._lbDesc = new System.Windows.Forms.Label();
            this._ltInfo = new System.Windows.Forms.TableLayoutPanel();
            this.lblPC = new System.Windows.Forms.Label();
            this.lblHS = new System.Windows.Forms.Label();
            this.lblPCV = new System.Windows.Forms.Label();
            this.lblHSV = new System.Windows.Forms.Label();
            this._btnSynchronize = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.btnDevRowsExt = new System.Windows.Forms.Button();
            this.btnDevRowsMulti = new System.Windows.Forms.Button();
            this.tlpMasterContainer.SuspendLayout();
            this._cmContacts.SuspendLayout();
            this.tlpContactsControlContainer.SuspendLayout();
            this.flpSelectionButtons.SuspendLayout();
            this._ltInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(183, 6);
            // 
            // btnDevRowsNormal
            // 
            this.btnDevRowsNormal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDevRowsNormal.Location = new System.Drawing.Point(15, 450);
            this.btnDevRowsNormal.Name = "btnDevRowsNormal";
            this.btnDevRowsNormal.Size = new System.Drawing.Size(95, 23);
            this.btnDevRowsNormal.TabIndex = 17;
            this.btnDevRowsNormal.Text = "$Rows: Normal";
            this.btnDevRowsNormal.UseVisualStyleBackColor = true;
            this.btnDevRowsNormal.Click += new System.EventHandler(this.btnDevAddRows_Click);
            // 
            // tlpMasterContainer
            // 
            this.tlpMasterContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpMasterContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMasterContainer.BackColor = System.Drawing.Color.Transparent;
            this.tlpMasterContainer.ColumnCount = 1;
            this.tlpMasterContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMasterContainer.Controls.Add((System.Windows.Forms.Control)this._lvContacts, 0, 0);
            this.tlpMasterContainer.Controls.Add((System.Windows.Forms.Control)this.tlpContactsControlContainer, 0, 2);
            this.tlpMasterContainer.Controls.Add((System.Windows.Forms.Control)this.flpSelectionButtons, 0, 1);
            this.tlpMasterContainer.ForeColor = System.Drawing.Color.Black;
            this.tlpMasterContainer.Location = new System.Drawing.Point(15, 94);
            this.tlpMasterContainer.Name = "tlpMasterContainer";
            this.tlpMasterContainer.RowCount = 3;
            this.tlpMasterContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMasterContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpMasterContainer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMasterContainer.Size = new System.Drawing.Size(610, 354);
            this.tlpMasterContainer.TabIndex = 15;
            // 
            // _lvContacts
            // 
            this._lvContacts.CheckBoxes = true;
            this._lvContacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._chSyn,
            this._chContact});
            this._lvContacts.ContextMenuStrip = this._cmContacts;
            this._lvContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lvContacts.ForeColor = System.Drawing.SystemColors.ControlText;
            this._lvContacts.FullRowSelect = true;
            this._lvContacts.HideSelection = false;
            listViewItem1.StateImageIndex = 0;
            listViewItem2.StateImageIndex = 0;
            listViewItem3.StateImageIndex = 0;
            this._lvContacts.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
            this._lvContacts.Location = new System.Drawing.Point(0, 0);
            this._lvContacts.Margin = new System.Windows.Forms.Padding(0);
            this._lvContacts.Name = "_lvContacts";
            this._lvContacts.Size = new System.Drawing.Size(610, 74);
            this._lvContacts.SmallImageList = this._ilSynchInfo;
            this._lvContacts.Sorting = System.Windows.Forms.SortOrder.Descending;
            this._lvContacts.TabIndex = 13;
            this._lvContacts.UseCompatibleStateImageBehavior = false;
            this._lvContacts.View = System.Windows.Forms.View.Details;
            this._lvContacts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lvContacts_ItemCheck);
            this._lvContacts.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this._lvContacts_ItemSelectionChanged);
            this._lvContacts.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._lvContacts_KeyPressed);
            // 
            // _chSyn
            // 
            this._chSyn.Tag = ":adv-sync-state";
            this._chSyn.Text = "?Synchronize";
            this._chSyn.Width = 80;
            // 
            // _chContact
            // 
            this._chContact.Tag = ":string";
            this._chContact.Text = "?Contact";
            this._chContact.Width = 360;
            // 
            // _cmContacts
            // 
            this._cmContacts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._miSynchronize,
            this.toolStripMenuItem1,
            this._miDeleteFromHs});
            this._cmContacts.Name = "_lviMenu";
            this._cmContacts.ShowCheckMargin = true;
            this._cmContacts.ShowImageMargin = false;
            this._cmContacts.Size = new System.Drawing.Size(187, 54);
            this._cmContacts.Opening += new System.ComponentModel.CancelEventHandler(this._cmContacts_Opening);
            // 
            // _miSynchronize
            // 
            this._miSynchronize.Checked = true;
            this._miSynchronize.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._miSynchronize.Name = "_miSynchronize";
            this._miSynchronize.Size = new System.Drawing.Size(186, 22);
            this._miSynchronize.Tag = "";
            this._miSynchronize.Text = "?Synchronize";
            this._miSynchronize.Click += new System.EventHandler(this.UA_SyncContextItem);
            // 
            // _miDeleteFromHs
            // 
            this._miDeleteFromHs.Checked = true;
            this._miDeleteFromHs.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._miDeleteFromHs.Name = "_miDeleteFromHs";
            this._miDeleteFromHs.Size = new System.Drawing.Size(186, 22);
            this._miDeleteFromHs.Text = "?Delete from handset";
            this._miDeleteFromHs.Click += new System.EventHandler(this.UA_DeleteContextItem);
            // 
            // _ilSynchInfo
            // 
            this._ilSynchInfo.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._ilSynchInfo.ImageSize = new System.Drawing.Size(30, 16);
            this._ilSynchInfo.Tag = "## Images are added in runtime";
            this._ilSynchInfo.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tlpContactsControlContainer
            // 
            this.tlpContactsControlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpContactsControlContainer.AutoSize = true;
            this.tlpContactsControlContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpContactsControlContainer.BackColor = System.Drawing.Color.Transparent;
            this.tlpContactsControlContainer.ColumnCount = 2;
            this.tlpContactsControlContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpContactsControlContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpContactsControlContainer.Controls.Add((System.Windows.Forms.Control)this._detailsPc, 0, 0);
            this.tlpContactsControlContainer.Controls.Add((System.Windows.Forms.Control)this._detailsHs, 1, 0);
            this.tlpContactsControlContainer.Location = new System.Drawing.Point(0, 103);
            this.tlpContactsControlContainer.Margin = new System.Windows.Forms.Padding(0);
            this.tlpContactsControlContainer.Name = "tlpContactsControlContainer";
            this.tlpContactsControlContainer.RowCount = 1;
            this.tlpContactsControlContainer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpContactsControlContainer.Size = new System.Drawing.Size(610, 251);
            this.tlpContactsControlContainer.TabIndex = 14;
            // 
            // _detailsPc
            // 
            this._detailsPc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._detailsPc.AutoSize = true;
            this._detailsPc.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._detailsPc.BackColor = System.Drawing.Color.Transparent;
            this._detailsPc.ForeColor = System.Drawing.Color.Black;
            this._detailsPc.Location = new System.Drawing.Point(0, 0);
            this._detailsPc.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._detailsPc.MinimumSize = new System.Drawing.Size(200, 141);
            this._detailsPc.Name = "_detailsPc";
            this._detailsPc.Size = new System.Drawing.Size(302, 251);
            this._detailsPc.TabIndex = 11;
            this._detailsPc.TabStop = false;
            this._detailsPc.Title = "?Contact\'s details";
            this._detailsPc.Layout += new System.Windows.Forms.LayoutEventHandler(this._detailsPc_Layout);
            // 
            // _detailsHs
            // 
            this._detailsHs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._detailsHs.AutoSize = true;
            this._detailsHs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._detailsHs.BackColor = System.Drawing.Color.Transparent;
            this._detailsHs.ForeColor = System.Drawing.Color.Black;
            this._detailsHs.Location = new System.Drawing.Point(308, 0);
            this._detailsHs.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._detailsHs.MinimumSize = new System.Drawing.Size(200, 141);
            this._detailsHs.Name = "_detailsHs";
            this._detailsHs.Size = new System.Drawing.Size(302, 251);
            this._detailsHs.TabIndex = 11;
            this._detailsHs.TabStop = false;
            this._detailsHs.Title = "?Contact\'s details";
            // 
            // flpSelectionButtons
            // 
            this.flpSelectionButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpSelectionButtons.BackColor = System.Drawing.Color.Transparent;
            this.flpSelectionButtons.Controls.Add(this._btnSelectAll);
            this.flpSelectionButtons.Controls.Add(this._btnSelectNone);
            this.flpSelectionButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpSelectionButtons.Location = new System.Drawing.Point(0, 74);
            this.flpSelectionButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpSelectionButtons.Name = "flpSelectionButtons";
            this.flpSelectionButtons.Size = new System.Drawing.Size(610, 29);
            this.flpSelectionButtons.TabIndex = 14;
            // 
            // _btnSelectAll
            // 
            this._btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSelectAll.ForeColor = System.Drawing.Color.Black;
            this._btnSelectAll.Location = new System.Drawing.Point(485, 3);
            this._btnSelectAll.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._btnSelectAll.Name = "_btnSelectAll";
            this._btnSelectAll.Size = new System.Drawing.Size(125, 24);
            this._btnSelectAll.TabIndex = 9;
            this._btnSelectAll.Text = "?Select All";
            this._btnSelectAll.Click += new System.EventHandler(this.UA_SelectAll);
            // 
            // _btnSelectNone
            // 
            this._btnSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSelectNone.ForeColor = System.Drawing.Color.Black;
            this._btnSelectNone.Location = new System.Drawing.Point(354, 3);
            this._btnSelectNone.Name = "_btnSelectNone";
            this._btnSelectNone.Size = new System.Drawing.Size(125, 24);
            this._btnSelectNone.TabIndex = 10;
            this._btnSelectNone.Text = "?Select none";
            this._btnSelectNone.Click += new System.EventHandler(this.UA_SelectNone);
            // 
            // _lbHint
            // 
            this._lbHint.AutoSize = true;
            this._lbHint.BackColor = System.Drawing.Color.Transparent;
            this._lbHint.ForeColor = System.Drawing.Color.Black;
            this._lbHint.Location = new System.Drawing.Point(15, 78);
            this._lbHint.Name = "_lbHint";
            this._lbHint.Size = new System.Drawing.Size(286, 13);
            this._lbHint.TabIndex = 12;
            this._lbHint.Tag = "UI_AS_HINT_AFTER";
            this._lbHint.Text = "?Contacts\' state after synchronisation has been carried out.";
            // 
            // _lbDesc
            // 
            this._lbDesc.AutoSize = true;
            this._lbDesc.BackColor = System.Drawing.Color.Transparent;
            this._lbDesc.ForeColor = System.Drawing.Color.Black;
            this._lbDesc.Location = new System.Drawing.Point(15, 60);
            this._lbDesc.Name = "_lbDesc";
            this._lbDesc.Size = new System.Drawing.Size(177, 13);
            this._lbDesc.TabIndex = 12;
            this._lbDesc.Tag = "UI_AS_DESC";
            this._lbDesc.Text = "?Edit contacts’ synchronisation rule.";
            // 
            // _ltInfo
            // 
            this._ltInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ltInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._ltInfo.BackColor = System.Drawing.Color.Transparent;
            this._ltInfo.ColumnCount = 2;
            this._ltInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._ltInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._ltInfo.Controls.Add((System.Windows.Forms.Control)this.lblPC, 0, 0);
            this._ltInfo.Controls.Add((System.Windows.Forms.Control)this.lblHS, 0, 1);
            this._ltInfo.Controls.Add((System.Windows.Forms.Control)this.lblPCV, 1, 0);
            this._ltInfo.Controls.Add((System.Windows.Forms.Control)this.lblHSV, 1, 1);
            this._ltInfo.Location = new System.Drawing.Point(15, 9);
            this._ltInfo.Margin = new System.Windows.Forms.Padding(6);
            this._ltInfo.Name = "_ltInfo";
            this._ltInfo.RowCount = 2;
            this._ltInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._ltInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._ltInfo.Size = new System.Drawing.Size(610, 46);
            this._ltInfo.TabIndex = 6;
            // 
            // lblPC
            // 
            this.lblPC.AutoSize = true;
            this.lblPC.BackColor = System.Drawing.Color.Transparent;
            this.lblPC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblPC.ForeColor = System.Drawing.Color.Black;
            this.lblPC.Location = new System.Drawing.Point(0, 0);
            this.lblPC.Margin = new System.Windows.Forms.Padding(0);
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
            this.lblHS.Margin = new System.Windows.Forms.Padding(0);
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
            this.lblPCV.Padding = new System.Windows.Forms.Padding(5);
            this.lblPCV.Size = new System.Drawing.Size(792, 23);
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
            this.lblHSV.Padding = new System.Windows.Forms.Padding(5);
            this.lblHSV.Size = new System.Drawing.Size(792, 23);
            this.lblHSV.TabIndex = 3;
            this.lblHSV.Text = "@ HS source";
            // 
            // _btnSynchronize
            // 
            this._btnSynchronize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSynchronize.BackColor = System.Drawing.Color.Transparent;
            this._btnSynchronize.ForeColor = System.Drawing.Color.Black;
            this._btnSynchronize.Location = new System.Drawing.Point(500, 450);
            this._btnSynchronize.Name = "_btnSynchronize";
            this._btnSynchronize.Size = new System.Drawing.Size(125, 24);
            this._btnSynchronize.TabIndex = 10;
            this._btnSynchronize.Text = "?Synchronize";
            this._btnSynchronize.UseVisualStyleBackColor = false;
            this._btnSynchronize.Click += new System.EventHandler(this._btnSynchronize_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.BackColor = System.Drawing.Color.Transparent;
            this._btnCancel.ForeColor = System.Drawing.Color.Black;
            this._btnCancel.Location = new System.Drawing.Point(369, 450);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(125, 24);
            this._btnCancel.TabIndex = 10;
            this._btnCancel.Text = "?Cancel";
            this._btnCancel.UseVisualStyleBackColor = false;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // btnDevRowsExt
            // 
            this.btnDevRowsExt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDevRowsExt.Location = new System.Drawing.Point(116, 450);
            this.btnDevRowsExt.Name = "btnDevRowsExt";
            this.btnDevRowsExt.Size = new System.Drawing.Size(76, 23);
            this.btnDevRowsExt.TabIndex = 18;
            this.btnDevRowsExt.Text = "$Rows: Ext";
            this.btnDevRowsExt.UseVisualStyleBackColor = true;
            this.btnDevRowsExt.Click += new System.EventHandler(this.btnDevRowsExt_Click);
            // 
            // btnDevRowsMulti
            // 
            this.btnDevRowsMulti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDevRowsMulti.Location = new System.Drawing.Point(198, 450);
            this.btnDevRowsMulti.Name = "btnDevRowsMulti";
            this.btnDevRowsMulti.Size = new System.Drawing.Size(80, 23);
            this.btnDevRowsMulti.TabIndex = 19;
            this.btnDevRowsMulti.Text = "$Rows: Multi";
            this.btnDevRowsMulti.UseVisualStyleBackColor = true;
            this.btnDevRowsMulti.Click += new System.EventHandler(this.btnDevRowsMulti_Click);
            // 
            // ViewContactSynchPro
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnDevRowsMulti);
            this.Controls.Add(this.btnDevRowsExt);
            this.Controls.Add(this._lbHint);
            this.Controls.Add(this._btnSynchronize);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._lbDesc);
            this.Controls.Add(this._ltInfo);
            this.Controls.Add(this.btnDevRowsNormal);
            this.Controls.Add(this.tlpMasterContainer);
            this.ForeColor = System.Drawing.Color.Black;
            this.MinimumSize = new System.Drawing.Size(642, 481);
            this.Name = "ViewContactSynchPro";
            this.Size = new System.Drawing.Size(642, 481);
            this.tlpMasterContainer.ResumeLayout(false);
            this.tlpMasterContainer.PerformLayout();
            this._cmContacts.ResumeLayout(false);
            this.tlpContactsControlContainer.ResumeLayout(false);
            this.tlpContactsControlContainer.PerformLayout();
            this.flpSelectionButtons.ResumeLayout(false);
            this._ltInfo.ResumeLayout(false);
            this._ltInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ColumnHeader _chSyn;
        private System.Windows.Forms.TableLayoutPanel _ltInfo;
        private System.Windows.Forms.Label lblPC;
        private System.Windows.Forms.Label lblHS;
        private System.Windows.Forms.Label lblPCV;
        private System.Windows.Forms.Label lblHSV;
        private System.Windows.Forms.Button _btnSelectAll;
        private System.Windows.Forms.Button _btnSelectNone;
        private System.Windows.Forms.Label _lbHint;
        private System.Windows.Forms.Label _lbDesc;
        private ZALRIRO.UI.ViewContactSynchPro.ListViewContacts _lvContacts;
        private System.Windows.Forms.ImageList _ilSynchInfo;
        private System.Windows.Forms.TableLayoutPanel tlpContactsControlContainer;
        private ZALRIRO.UI.ViewContact _detailsHs;
        private System.Windows.Forms.ContextMenuStrip _cmContacts;
        private System.Windows.Forms.ToolStripMenuItem _miSynchronize;
        private System.Windows.Forms.ToolStripMenuItem _miDeleteFromHs;
        private ViewContact _detailsPc;
        private System.Windows.Forms.TableLayoutPanel tlpMasterContainer;
        private ColumnHeader _chContact;
        private FlowLayoutPanel flpSelectionButtons;
        private Button btnDevRowsNormal;
        private ToolStripSeparator toolStripMenuItem1;
        private Button _btnSynchronize;
        private Button _btnCancel;
        private Button btnDevRowsExt;
        private Button btnDevRowsMulti;
    }
}
