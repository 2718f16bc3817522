namespace ZALRIRO.UI
{
  partial class FormEditPicture
  {
    private System.ComponentModel.IContainer components = null;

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
      this._view = new Melvinor.UI.PictureEditorPanel();
      this._pnMaster.SuspendLayout();
      this.SuspendLayout();
      // 
      // _pnTopGlow
      // 
      this._pnTopGlow.Location = new System.Drawing.Point(0, 40);
      this._pnTopGlow.Size = new System.Drawing.Size(739, 10);
      // 
      // _pnMaster
      // 
      this._pnMaster.Controls.Add(this._view);
      this._pnMaster.Location = new System.Drawing.Point(0, 50);
      this._pnMaster.Size = new System.Drawing.Size(739, 404);
      // 
      // _view
      // 
      this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._view.Location = new System.Drawing.Point(12, 0);
      this._view.Name = "_view";
      this._view.Size = new System.Drawing.Size(720, 389);
      this._view.TabIndex = 1;
      // 
      // FormEditPicture
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(739, 479);
      this.MinimumSize = new System.Drawing.Size(739, 479);
      this.Name = "FormEditPicture";
      this.Text = "FormEditPicture";
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
      this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
      this._pnMaster.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private Melvinor.UI.PictureEditorPanel _view;
  }
}
