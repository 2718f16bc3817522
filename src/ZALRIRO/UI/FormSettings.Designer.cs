namespace ZALRIRO.UI
{
    partial class FormSettings
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this._view = new ZALRIRO.UI.ViewSettings();
            this._pnMaster.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gToolStrip
            // 
            this._gToolStrip.Location = new System.Drawing.Point(0, 50);
            this._gToolStrip.Size = new System.Drawing.Size(669, 25);
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Size = new System.Drawing.Size(669, 10);
            // 
            // _pnMaster
            // 
            this._pnMaster.Controls.Add(this._view);
            this._pnMaster.Location = new System.Drawing.Point(0, 75);
            this._pnMaster.Size = new System.Drawing.Size(669, 412);
            // 
            // _view
            // 
            this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._view.Location = new System.Drawing.Point(10, 0);
            this._view.Name = "_view";
            this._view.Size = new System.Drawing.Size(647, 400);
            this._view.TabIndex = 1;
            // 
            // FormSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(669, 512);
            this.MinimumSize = new System.Drawing.Size(669, 512);
            this.Name = "FormSettings";
            this.ShowTsbSett = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?FormSettings";
            this.UA_Back += new System.EventHandler(this.FormSettings_UA_Back);
            this._pnMaster.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        ViewSettings _view;
    }
}
