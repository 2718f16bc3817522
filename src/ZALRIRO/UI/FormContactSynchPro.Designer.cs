namespace ZALRIRO.UI {
  partial class FormContactSynchPro {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this._view = new ViewContactSynchPro();
      this._pnMaster.SuspendLayout();
      this.SuspendLayout();
      // 
      // _pnTopGlow
      // 
      this._pnTopGlow.Size = new System.Drawing.Size(665, 10);
      // 
      // _pnMaster
      // 
      this._pnMaster.Controls.Add(this._view);
      this._pnMaster.Size = new System.Drawing.Size(665, 498);
      // 
      // _view
      // 
      this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._view.BackColor = System.Drawing.Color.White;
      this._view.ForeColor = System.Drawing.Color.Black;
      this._view.Location = new System.Drawing.Point(12, 12);
      this._view.Margin = new System.Windows.Forms.Padding(12, 12, 6, 6);
      this._view.MinimumSize = new System.Drawing.Size(642, 481);
      this._view.Name = "_view";
      this._view.Size = new System.Drawing.Size(642, 482);
      this._view.TabIndex = 1;
      // 
      // FormContactSynchPro
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(665, 573);
      this.MinimumSize = new System.Drawing.Size(665, 573);
      this.Name = "FormContactSynchPro";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "?FormContactSynch";
      this._pnMaster.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private ViewContactSynchPro _view;
  }
}
