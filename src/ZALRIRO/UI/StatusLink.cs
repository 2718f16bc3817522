/*
 * Shows a 16-pixel icon beside either a plain bold label or a clickable link, using two pages of a
 * MultiControlPanel. SetLabel and SetLink each replace the icon and select their own page. SetLink
 * stores a caller object in the link's Tag, and that object comes back through NtLinkClick when
 * the link is clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.UI;

namespace ZALRIRO.UI
{
    public class StatusLink : UserControl
    {
        public class LinkEventArgs : EventArgs {
            public readonly Object UserData;
            public LinkEventArgs(Object param)
            {
                UserData = param;
            }
        }

        private IContainer components;
        private MultiControlPanel _text;
        private MultiControlItem _mciLink;
        private MultiControlItem _mciLabel;
        private Panel _icon;
        private LinkLabel _link;
        private Label _label;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even when nothing
        /// is subscribed.
        /// </summary>
        public event EventHandler<LinkEventArgs> NtLinkClick = new EventHandler<LinkEventArgs>((a, b) => { });

        public StatusLink()
        {
            InitializeComponent();
            _link.Click += new EventHandler(_link_Click);
        }

        void _link_Click(object sender, EventArgs e)
        {
            // Passes the object stored by the last SetLink call, or null if SetLink was never
            // called.
            NtLinkClick(this, new LinkEventArgs(_link.Tag));
        }

        public void SetLabel(String text, Image img)
        {
            _label.Text = text;
            _icon.BackgroundImage = img;
            _text.SelectPage(_mciLabel);
        }

        public void SetLink(String text, Image img, Object UserData)
        {
            _link.Tag = UserData;
            _link.Text = text;
            _icon.BackgroundImage = img;
            _text.SelectPage(_mciLink);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._text = new MultiControlPanel();
            this._mciLink = new MultiControlItem();
            this._link = new LinkLabel();
            this._mciLabel = new MultiControlItem();
            this._label = new Label();
            this._icon = new Panel();
            this._text.SuspendLayout();
            this._mciLink.SuspendLayout();
            this._mciLabel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _text
            // 
            this._text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._text.Controls.Add(this._mciLink);
            this._text.Controls.Add(this._mciLabel);
            this._text.Location = new Point(21, 3);
            this._text.Name = "_text";
            this._text.SelectedPage = null;
            this._text.Size = new Size(303, 16);
            this._text.TabIndex = 0;
            this._text.Text = "multiControlPanel1";
            // 
            // _mciLink
            // 
            this._mciLink.Controls.Add(this._link);
            this._mciLink.Dock = DockStyle.Fill;
            this._mciLink.Location = new Point(0, 0);
            this._mciLink.Name = "_mciLink";
            this._mciLink.Size = new Size(303, 16);
            this._mciLink.TabIndex = 1;
            this._mciLink.Text = "";
            // 
            // _link
            // 
            this._link.AutoEllipsis = true;
            this._link.AutoSize = true;
            this._link.Location = new Point(0, 2);
            this._link.Name = "_link";
            this._link.Size = new Size(31, 13);
            this._link.TabIndex = 0;
            this._link.TabStop = true;
            this._link.Text = "{link}";
            // 
            // _mciLabel
            // 
            this._mciLabel.Controls.Add(this._label);
            this._mciLabel.Dock = DockStyle.Fill;
            this._mciLabel.Location = new Point(0, 0);
            this._mciLabel.Name = "_mciLabel";
            this._mciLabel.Size = new Size(303, 16);
            this._mciLabel.TabIndex = 0;
            this._mciLabel.Text = "";
            // 
            // _label
            // 
            this._label.AutoEllipsis = true;
            this._label.AutoSize = true;
            this._label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._label.Location = new Point(0, 2);
            this._label.Name = "_label";
            this._label.Size = new Size(44, 13);
            this._label.TabIndex = 0;
            this._label.Text = "{label}";
            // 
            // _icon
            // 
            this._icon.Location = new Point(3, 3);
            this._icon.Name = "_icon";
            this._icon.Size = new Size(16, 16);
            this._icon.TabIndex = 1;
            // 
            // StatusLink
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this._icon);
            this.Controls.Add(this._text);
            this.Name = "StatusLink";
            this.Size = new Size(324, 23);
            this._text.ResumeLayout(false);
            this._mciLink.ResumeLayout(false);
            this._mciLink.PerformLayout();
            this._mciLabel.ResumeLayout(false);
            this._mciLabel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
