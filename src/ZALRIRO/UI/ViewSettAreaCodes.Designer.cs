namespace ZALRIRO.UI
{
    partial class ViewSettAreaCodes
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btnWindowsAreaCodes = new System.Windows.Forms.Button();
            this._rbConvertUsingWindows = new Melvinor.UI.RadioButtonEx();
            this._rbConvertUsingOblenia = new Melvinor.UI.RadioButtonEx();
            this.lblMoreInformation = new System.Windows.Forms.Label();
            this.lblAreaCodesExplanation = new System.Windows.Forms.Label();
            this._tbAreaCode = new System.Windows.Forms.TextBox();
            this._tbLocalAccessCode = new System.Windows.Forms.TextBox();
            this.lblLocalAccessCodes = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._tbCountryCode = new System.Windows.Forms.TextBox();
            this.lblInternationalAccessCodes = new System.Windows.Forms.Label();
            this._tbInterAccessCode = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._cbRemoveAreaCode = new Melvinor.UI.CheckBoxEx();
            this._cbRemoveCountryCode = new Melvinor.UI.CheckBoxEx();
            this._btnGetRulesByCountry = new System.Windows.Forms.Button();
            this.line3D2 = new Melvinor.UI.Line3D();
            this._gbGeneral = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelEx1 = new Melvinor.UI.TableLayoutPanelEx();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._pnlConvertUsingOblenia2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._timerTooltipHide = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._gbGeneral.SuspendLayout();
            this.tableLayoutPanelEx1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this._pnlConvertUsingOblenia2.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnWindowsAreaCodes
            // 
            this._btnWindowsAreaCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnWindowsAreaCodes.ForeColor = System.Drawing.Color.Black;
            this._btnWindowsAreaCodes.Location = new System.Drawing.Point(246, 3);
            this._btnWindowsAreaCodes.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this._btnWindowsAreaCodes.Name = "_btnWindowsAreaCodes";
            this._btnWindowsAreaCodes.Size = new System.Drawing.Size(89, 23);
            this._btnWindowsAreaCodes.TabIndex = 41;
            this._btnWindowsAreaCodes.Text = "?Edit...";
            this._btnWindowsAreaCodes.UseVisualStyleBackColor = true;
            this._btnWindowsAreaCodes.Click += new System.EventHandler(this._btnWindowsAreaCodes_Click);
            // 
            // _rbConvertUsingWindows
            // 
            this._rbConvertUsingWindows.AutoSize = true;
            this._rbConvertUsingWindows.ForeColor = System.Drawing.Color.Black;
            this._rbConvertUsingWindows.Location = new System.Drawing.Point(3, 3);
            this._rbConvertUsingWindows.Name = "_rbConvertUsingWindows";
            this._rbConvertUsingWindows.Size = new System.Drawing.Size(207, 30);
            this._rbConvertUsingWindows.TabIndex = 39;
            this._rbConvertUsingWindows.TabStop = true;
            this._rbConvertUsingWindows.Text = "?Convert numbers using Dialing Rules dialog:";
            this._rbConvertUsingWindows.UseVisualStyleBackColor = true;
            this._rbConvertUsingWindows.CheckedChanged += new System.EventHandler(this._rbConvertUsingWindows_CheckedChanged);
            // 
            // _rbConvertUsingOblenia
            // 
            this._rbConvertUsingOblenia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._rbConvertUsingOblenia.AutoSize = true;
            this._rbConvertUsingOblenia.Checked = true;
            this._rbConvertUsingOblenia.ForeColor = System.Drawing.Color.Black;
            this._rbConvertUsingOblenia.Location = new System.Drawing.Point(3, 66);
            this._rbConvertUsingOblenia.Name = "_rbConvertUsingOblenia";
            this._rbConvertUsingOblenia.Size = new System.Drawing.Size(341, 17);
            this._rbConvertUsingOblenia.TabIndex = 40;
            this._rbConvertUsingOblenia.TabStop = true;
            this._rbConvertUsingOblenia.Text = "?Convert numbers using following rules";
            this._rbConvertUsingOblenia.UseVisualStyleBackColor = true;
            this._rbConvertUsingOblenia.CheckedChanged += new System.EventHandler(this._rbConvertUsingOblenia_CheckedChanged);
            // 
            // lblMoreInformation
            // 
            this.lblMoreInformation.AutoSize = true;
            this.lblMoreInformation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMoreInformation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMoreInformation.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblMoreInformation.Location = new System.Drawing.Point(3, 26);
            this.lblMoreInformation.Name = "lblMoreInformation";
            this.lblMoreInformation.Size = new System.Drawing.Size(91, 13);
            this.lblMoreInformation.TabIndex = 32;
            this.lblMoreInformation.Text = "?More information";
            this.lblMoreInformation.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblMoreInformation.Click += new System.EventHandler(this.lblMoreInformation_Click);
            // 
            // lblAreaCodesExplanation
            // 
            this.lblAreaCodesExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAreaCodesExplanation.AutoSize = true;
            this.lblAreaCodesExplanation.ForeColor = System.Drawing.Color.Black;
            this.lblAreaCodesExplanation.Location = new System.Drawing.Point(3, 0);
            this.lblAreaCodesExplanation.Name = "lblAreaCodesExplanation";
            this.lblAreaCodesExplanation.Size = new System.Drawing.Size(341, 26);
            this.lblAreaCodesExplanation.TabIndex = 34;
            this.lblAreaCodesExplanation.Text = "?Use the following settings for conversion of numbers during transfer to handset";
            // 
            // _tbAreaCode
            // 
            this._tbAreaCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbAreaCode.Location = new System.Drawing.Point(266, 3);
            this._tbAreaCode.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._tbAreaCode.MaxLength = 8;
            this._tbAreaCode.Name = "_tbAreaCode";
            this._tbAreaCode.Size = new System.Drawing.Size(46, 20);
            this._tbAreaCode.TabIndex = 50;
            // 
            // _tbLocalAccessCode
            // 
            this._tbLocalAccessCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbLocalAccessCode.Location = new System.Drawing.Point(194, 3);
            this._tbLocalAccessCode.MaxLength = 4;
            this._tbLocalAccessCode.Name = "_tbLocalAccessCode";
            this._tbLocalAccessCode.Size = new System.Drawing.Size(46, 20);
            this._tbLocalAccessCode.TabIndex = 48;
            // 
            // lblLocalAccessCodes
            // 
            this.lblLocalAccessCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLocalAccessCodes.AutoEllipsis = true;
            this.lblLocalAccessCodes.AutoSize = true;
            this.lblLocalAccessCodes.ForeColor = System.Drawing.Color.Black;
            this.lblLocalAccessCodes.Location = new System.Drawing.Point(95, 7);
            this.lblLocalAccessCodes.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblLocalAccessCodes.Name = "lblLocalAccessCodes";
            this.lblLocalAccessCodes.Size = new System.Drawing.Size(93, 13);
            this.lblLocalAccessCodes.TabIndex = 49;
            this.lblLocalAccessCodes.Text = "?Local area code:";
            this.lblLocalAccessCodes.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(249, 7);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 7, 3, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(10, 13);
            this.label8.TabIndex = 52;
            this.label8.Text = "-";
            // 
            // _tbCountryCode
            // 
            this._tbCountryCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbCountryCode.Location = new System.Drawing.Point(266, 3);
            this._tbCountryCode.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._tbCountryCode.MaxLength = 4;
            this._tbCountryCode.Name = "_tbCountryCode";
            this._tbCountryCode.Size = new System.Drawing.Size(46, 20);
            this._tbCountryCode.TabIndex = 47;
            // 
            // lblInternationalAccessCodes
            // 
            this.lblInternationalAccessCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInternationalAccessCodes.AutoEllipsis = true;
            this.lblInternationalAccessCodes.AutoSize = true;
            this.lblInternationalAccessCodes.ForeColor = System.Drawing.Color.Black;
            this.lblInternationalAccessCodes.Location = new System.Drawing.Point(63, 7);
            this.lblInternationalAccessCodes.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblInternationalAccessCodes.Name = "lblInternationalAccessCodes";
            this.lblInternationalAccessCodes.Size = new System.Drawing.Size(125, 13);
            this.lblInternationalAccessCodes.TabIndex = 45;
            this.lblInternationalAccessCodes.Text = "?International area code:";
            this.lblInternationalAccessCodes.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _tbInterAccessCode
            // 
            this._tbInterAccessCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbInterAccessCode.Location = new System.Drawing.Point(194, 3);
            this._tbInterAccessCode.MaxLength = 4;
            this._tbInterAccessCode.Name = "_tbInterAccessCode";
            this._tbInterAccessCode.Size = new System.Drawing.Size(46, 20);
            this._tbInterAccessCode.TabIndex = 46;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(249, 7);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 7, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(10, 13);
            this.label5.TabIndex = 51;
            this.label5.Text = "-";
            // 
            // _cbRemoveAreaCode
            // 
            this._cbRemoveAreaCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbRemoveAreaCode.AutoSize = true;
            this._cbRemoveAreaCode.ForeColor = System.Drawing.Color.Black;
            this._cbRemoveAreaCode.Location = new System.Drawing.Point(3, 26);
            this._cbRemoveAreaCode.Name = "_cbRemoveAreaCode";
            this._cbRemoveAreaCode.Size = new System.Drawing.Size(312, 17);
            this._cbRemoveAreaCode.TabIndex = 55;
            this._cbRemoveAreaCode.Text = "?Remove area code for local calls";
            this._cbRemoveAreaCode.UseVisualStyleBackColor = true;
            // 
            // _cbRemoveCountryCode
            // 
            this._cbRemoveCountryCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbRemoveCountryCode.AutoSize = true;
            this._cbRemoveCountryCode.ForeColor = System.Drawing.Color.Black;
            this._cbRemoveCountryCode.Location = new System.Drawing.Point(3, 3);
            this._cbRemoveCountryCode.Name = "_cbRemoveCountryCode";
            this._cbRemoveCountryCode.Size = new System.Drawing.Size(312, 17);
            this._cbRemoveCountryCode.TabIndex = 56;
            this._cbRemoveCountryCode.Text = "?Remove country code for domestic calls";
            this._cbRemoveCountryCode.UseVisualStyleBackColor = true;
            // 
            // _btnGetRulesByCountry
            // 
            this._btnGetRulesByCountry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnGetRulesByCountry.ForeColor = System.Drawing.Color.Black;
            this._btnGetRulesByCountry.Location = new System.Drawing.Point(91, 113);
            this._btnGetRulesByCountry.Name = "_btnGetRulesByCountry";
            this._btnGetRulesByCountry.Size = new System.Drawing.Size(224, 23);
            this._btnGetRulesByCountry.TabIndex = 41;
            this._btnGetRulesByCountry.Text = "?Get rules from country...";
            this._btnGetRulesByCountry.UseVisualStyleBackColor = true;
            this._btnGetRulesByCountry.Click += new System.EventHandler(this._btnGetRulesByCountry_Click);
            // 
            // line3D2
            // 
            this.line3D2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.line3D2.Location = new System.Drawing.Point(7, 46);
            this.line3D2.Margin = new System.Windows.Forms.Padding(7);
            this.line3D2.MinimumSize = new System.Drawing.Size(2, 2);
            this.line3D2.Name = "line3D2";
            this.line3D2.Size = new System.Drawing.Size(333, 10);
            this.line3D2.TabIndex = 37;
            // 
            // _gbGeneral
            // 
            this._gbGeneral.Controls.Add(this.tableLayoutPanelEx1);
            this._gbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbGeneral.Location = new System.Drawing.Point(3, 3);
            this._gbGeneral.Name = "_gbGeneral";
            this._gbGeneral.Size = new System.Drawing.Size(353, 323);
            this._gbGeneral.TabIndex = 46;
            this._gbGeneral.TabStop = false;
            this._gbGeneral.Text = "?General";
            // 
            // tableLayoutPanelEx1
            // 
            this.tableLayoutPanelEx1.AutoSize = true;
            this.tableLayoutPanelEx1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx1.ColumnCount = 1;
            this.tableLayoutPanelEx1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEx1.Controls.Add(this._rbConvertUsingOblenia, 0, 3);
            this.tableLayoutPanelEx1.Controls.Add(this.tableLayoutPanel3, 0, 4);
            this.tableLayoutPanelEx1.Controls.Add(this.lblMoreInformation, 0, 1);
            this.tableLayoutPanelEx1.Controls.Add(this.lblAreaCodesExplanation, 0, 0);
            this.tableLayoutPanelEx1.Controls.Add(this.line3D2, 0, 2);
            this.tableLayoutPanelEx1.Controls.Add(this.tableLayoutPanel2, 0, 5);
            this.tableLayoutPanelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEx1.HeightSizingAllowed = true;
            this.tableLayoutPanelEx1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelEx1.Name = "tableLayoutPanelEx1";
            this.tableLayoutPanelEx1.RowCount = 7;
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelEx1.Size = new System.Drawing.Size(347, 304);
            this.tableLayoutPanelEx1.TabIndex = 47;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this._pnlConvertUsingOblenia2, 1, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 89);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(341, 145);
            this.tableLayoutPanel3.TabIndex = 47;
            // 
            // _pnlConvertUsingOblenia2
            // 
            this._pnlConvertUsingOblenia2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlConvertUsingOblenia2.AutoSize = true;
            this._pnlConvertUsingOblenia2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._pnlConvertUsingOblenia2.ColumnCount = 1;
            this._pnlConvertUsingOblenia2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._pnlConvertUsingOblenia2.Controls.Add(this.tableLayoutPanel5, 0, 3);
            this._pnlConvertUsingOblenia2.Controls.Add(this._cbRemoveCountryCode, 0, 0);
            this._pnlConvertUsingOblenia2.Controls.Add(this._cbRemoveAreaCode, 0, 1);
            this._pnlConvertUsingOblenia2.Controls.Add(this._btnGetRulesByCountry, 0, 4);
            this._pnlConvertUsingOblenia2.Controls.Add(this.tableLayoutPanel4, 0, 2);
            this._pnlConvertUsingOblenia2.Location = new System.Drawing.Point(20, 3);
            this._pnlConvertUsingOblenia2.Name = "_pnlConvertUsingOblenia2";
            this._pnlConvertUsingOblenia2.RowCount = 5;
            this._pnlConvertUsingOblenia2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._pnlConvertUsingOblenia2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._pnlConvertUsingOblenia2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._pnlConvertUsingOblenia2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._pnlConvertUsingOblenia2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._pnlConvertUsingOblenia2.Size = new System.Drawing.Size(318, 139);
            this._pnlConvertUsingOblenia2.TabIndex = 47;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.ColumnCount = 4;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.tableLayoutPanel5.Controls.Add(this.label8, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this._tbAreaCode, 3, 0);
            this.tableLayoutPanel5.Controls.Add(this.lblLocalAccessCodes, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this._tbLocalAccessCode, 1, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 81);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.Size = new System.Drawing.Size(312, 26);
            this.tableLayoutPanel5.TabIndex = 58;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.tableLayoutPanel4.Controls.Add(this.lblInternationalAccessCodes, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this._tbCountryCode, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this._tbInterAccessCode, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.label5, 2, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 49);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(312, 26);
            this.tableLayoutPanel4.TabIndex = 57;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 98F));
            this.tableLayoutPanel2.Controls.Add(this._btnWindowsAreaCodes, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._rbConvertUsingWindows, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 240);
            this.tableLayoutPanel2.MaximumSize = new System.Drawing.Size(2000, 55);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(341, 55);
            this.tableLayoutPanel2.TabIndex = 46;
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // _timerTooltipHide
            // 
            this._timerTooltipHide.Interval = 5000;
            this._timerTooltipHide.Tick += new System.EventHandler(this._timerTooltipHide_Tick);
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
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(359, 426);
            this.tableLayoutPanel1.TabIndex = 47;
            // 
            // ViewSettAreaCodes
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ViewSettAreaCodes";
            this.Size = new System.Drawing.Size(359, 426);
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            this.tableLayoutPanelEx1.ResumeLayout(false);
            this.tableLayoutPanelEx1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this._pnlConvertUsingOblenia2.ResumeLayout(false);
            this._pnlConvertUsingOblenia2.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button _btnWindowsAreaCodes;
        private Melvinor.UI.RadioButtonEx _rbConvertUsingWindows;
        private Melvinor.UI.RadioButtonEx _rbConvertUsingOblenia;
        private Melvinor.UI.Line3D line3D2;
        private System.Windows.Forms.Label lblMoreInformation;
        private System.Windows.Forms.Label lblAreaCodesExplanation;
        private Melvinor.UI.CheckBoxEx _cbRemoveAreaCode;
        private Melvinor.UI.CheckBoxEx _cbRemoveCountryCode;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblLocalAccessCodes;
        private System.Windows.Forms.TextBox _tbCountryCode;
        private System.Windows.Forms.TextBox _tbInterAccessCode;
        private System.Windows.Forms.TextBox _tbLocalAccessCode;
        private System.Windows.Forms.TextBox _tbAreaCode;
        private System.Windows.Forms.Label lblInternationalAccessCodes;
        private System.Windows.Forms.GroupBox _gbGeneral;
        private System.Windows.Forms.Button _btnGetRulesByCountry;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Timer _timerTooltipHide;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Melvinor.UI.TableLayoutPanelEx tableLayoutPanelEx1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel _pnlConvertUsingOblenia2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    }
}
