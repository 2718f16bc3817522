namespace ZALRIRO.UI
{
    partial class ViewSettings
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this._container = new System.Windows.Forms.SplitContainer();
            this._stack = new System.Windows.Forms.Panel();
            this._container.Panel1.SuspendLayout();
            this._container.SuspendLayout();
            this.SuspendLayout();
            // 
            // _container
            // 
            this._container.BackColor = System.Drawing.Color.White;
            this._container.Dock = System.Windows.Forms.DockStyle.Fill;
            this._container.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._container.Location = new System.Drawing.Point(0, 0);
            this._container.Name = "_container";
            // 
            // _container.Panel1
            // 
            this._container.Panel1.Controls.Add(this._stack);
            this._container.Panel2.BackColor = System.Drawing.Color.White;
            this._container.Size = new System.Drawing.Size(641, 419);
            this._container.SplitterDistance = 203;
            this._container.TabIndex = 0;
            // 
            // _stack
            // 
            this._stack.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(95)))), ((int)(((byte)(106)))));
            this._stack.Dock = System.Windows.Forms.DockStyle.Fill;
            this._stack.Location = new System.Drawing.Point(0, 0);
            this._stack.Name = "_stack";
            this._stack.Padding = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._stack.Size = new System.Drawing.Size(203, 419);
            this._stack.TabIndex = 0;
            // 
            // ViewSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._container);
            this.Name = "ViewSettings";
            this.Size = new System.Drawing.Size(641, 419);
            this._container.Panel1.ResumeLayout(false);
            this._container.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer _container;
        private System.Windows.Forms.Panel _stack;


    }
}
