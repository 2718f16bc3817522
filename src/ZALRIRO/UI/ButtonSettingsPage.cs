/*
 * Wraps one regular-weight button with a top-left icon in a 389 by 51 control and exposes it
 * through a read-only property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    public class ButtonSettingsPage : UserControl
    {
        private IContainer components = null;

        private Button _btn;

        public ButtonSettingsPage()
        {
            InitializeComponent();
        }

        [Browsable(false)]
        public Button Button { get { return _btn; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Anchored on all sides at (0, 4), the button keeps its 0, 4, 14 and 4 pixel margins as
        /// the control resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this._btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btn
            // 
            this._btn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btn.Image = global::ZALRIRO.UI.Properties.Resources.icon_inf;
            this._btn.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this._btn.Location = new System.Drawing.Point(0, 4);
            this._btn.Name = "_btn";
            this._btn.Size = new System.Drawing.Size(375, 43);
            this._btn.TabIndex = 1;
            this._btn.Text = " {template}";
            this._btn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btn.UseVisualStyleBackColor = true;
            // 
            // ButtonSettingsPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._btn);
            this.Name = "ButtonSettingsPage";
            this.Size = new System.Drawing.Size(389, 51);
            this.ResumeLayout(false);

        }
    }
}
