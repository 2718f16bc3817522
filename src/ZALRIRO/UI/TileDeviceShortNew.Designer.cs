namespace ZALRIRO.UI
{
  partial class TileDeviceShortNew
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._btnUse = new System.Windows.Forms.Button();
      this._lb = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // _btnUse
      // 
      this._btnUse.Cursor = System.Windows.Forms.Cursors.Hand;
      this._btnUse.Location = new System.Drawing.Point(296, 139);
      this._btnUse.Name = "_btnUse";
      this._btnUse.Size = new System.Drawing.Size(145, 46);
      this._btnUse.TabIndex = 3;
      this._btnUse.Tag = "";
      this._btnUse.Text = "?Search for devices...";
      this._btnUse.UseVisualStyleBackColor = true;
      this._btnUse.Click += new System.EventHandler(this._btnUse_Click);
      // 
      // _lb
      // 
      this._lb.BackColor = System.Drawing.Color.Transparent;
      this._lb.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this._lb.ForeColor = System.Drawing.Color.White;
      this._lb.Location = new System.Drawing.Point(40, 40);
      this._lb.Name = "_lb";
      this._lb.Size = new System.Drawing.Size(212, 74);
      this._lb.TabIndex = 4;
      this._lb.Text = "?Add";
      this._lb.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // TileDeviceShortNew
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this._lb);
      this.Controls.Add(this._btnUse);
      this.FillColor = System.Drawing.Color.Silver;
      this.Name = "TileDeviceShortNew";
      this.Size = new System.Drawing.Size(456, 202);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button _btnUse;
    private System.Windows.Forms.Label _lb;

  }
}
