namespace ZALRIRO.UI
{
    partial class FormHandsetImage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ZALRIRO.UI.ViewHandsetImage _view;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHandsetImage));
            this._view = new ZALRIRO.UI.ViewHandsetImage();
            this.SuspendLayout();
            // 
            // _gToolStrip
            // 
            this._gToolStrip.Location = new System.Drawing.Point(0, 50);
            this._gToolStrip.Size = new System.Drawing.Size(602, 25);
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Size = new System.Drawing.Size(602, 10);
            // 
            // _pnMaster
            // 
            this._pnMaster.Location = new System.Drawing.Point(0, 75);
            this._pnMaster.Size = new System.Drawing.Size(602, 341);
            // 
            // _view
            // 
            this._view.BackColor = System.Drawing.Color.White;
            this._view.Location = new System.Drawing.Point(12, 82);
            this._view.Name = "_view";
            this._view.Size = new System.Drawing.Size(578, 322);
            this._view.TabIndex = 4;
            // 
            // FormHandsetImage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(602, 441);
            this.Controls.Add(this._view);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(602, 441);
            this.Name = "FormHandsetImage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?HandsetImage";
            this.Controls.SetChildIndex(this._pnMaster, 0);
            this.Controls.SetChildIndex(this._pnTopGlow, 0);
            this.Controls.SetChildIndex(this._gToolStrip, 0);
            this.Controls.SetChildIndex(this._view, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
