namespace ZALRIRO.UI
{
  partial class FormEditSound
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
      this._view = new Oblenia.MediaEditor.UI.RingtoneEditorPanel();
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
      this._view.BackColor = System.Drawing.Color.Transparent;
      this._view.Location = new System.Drawing.Point(14, 0);
      this._view.Margin = new System.Windows.Forms.Padding(5);
      this._view.Name = "_view";
      this._view.Size = new System.Drawing.Size(711, 382);
      this._view.TabIndex = 1;
      // 
      // FormEditSound
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(739, 479);
      this.MinimumSize = new System.Drawing.Size(739, 479);
      this.Name = "FormEditSound";
      this.Text = "FormEditSound";
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
      this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
      this._pnMaster.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private Oblenia.MediaEditor.UI.RingtoneEditorPanel _view;
  }
}
