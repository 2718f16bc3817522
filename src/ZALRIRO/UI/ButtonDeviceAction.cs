/*
 * Wraps one bold, hand-cursor button with its icon before its text in a 278 by 45 control that it
 * fills exactly, and exposes that button through a read-only property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    public class ButtonDeviceAction : UserControl
    {
        private IContainer components = null;

        private Button _btn;

        public ButtonDeviceAction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden from the designer's property grid.
        /// </summary>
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

        private void InitializeComponent()
        {
            this._btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btn
            // 
            this._btn.AutoEllipsis = true;
            this._btn.Cursor = System.Windows.Forms.Cursors.Hand;
            this._btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._btn.Image = global::ZALRIRO.UI.Properties.Resources.icon_inf;
            this._btn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btn.Location = new System.Drawing.Point(0, 0);
            this._btn.Name = "_btn";
            this._btn.Size = new System.Drawing.Size(278, 45);
            this._btn.TabIndex = 4;
            this._btn.Text = "   {template}";
            this._btn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btn.UseVisualStyleBackColor = true;
            // 
            // ButtonDeviceAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._btn);
            this.Name = "ButtonDeviceAction";
            this.Size = new System.Drawing.Size(278, 45);
            this.ResumeLayout(false);

        }
    }
}
