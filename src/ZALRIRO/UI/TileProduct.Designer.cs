namespace ZALRIRO.UI {
    partial class TileProduct {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._lbProduct = new System.Windows.Forms.Label();
            this._pbProduct = new Melvinor.UI.AnimatedPictureBox();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._pbProduct)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbProduct
            // 
            this._lbProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._lbProduct.AutoSize = true;
            this._lbProduct.BackColor = System.Drawing.Color.White;
            this._lbProduct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._lbProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._lbProduct.Location = new System.Drawing.Point(67, 148);
            this._lbProduct.Margin = new System.Windows.Forms.Padding(0);
            this._lbProduct.Name = "_lbProduct";
            this._lbProduct.Padding = new System.Windows.Forms.Padding(3);
            this._lbProduct.Size = new System.Drawing.Size(117, 33);
            this._lbProduct.TabIndex = 5;
            this._lbProduct.Text = "{Caption}";
            this._lbProduct.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _pbProduct
            // 
            this._pbProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pbProduct.Location = new System.Drawing.Point(13, 12);
            this._pbProduct.Name = "_pbProduct";
            this._pbProduct.Size = new System.Drawing.Size(171, 169);
            this._pbProduct.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pbProduct.TabIndex = 4;
            this._pbProduct.TabStop = false;
            // 
            // _tooltip
            // 
            this._tooltip.AutoPopDelay = 5000;
            this._tooltip.InitialDelay = 100;
            this._tooltip.ReshowDelay = 100;
            // 
            // TileProduct
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._lbProduct);
            this.Controls.Add(this._pbProduct);
            this.Name = "TileProduct";
            this.Size = new System.Drawing.Size(200, 200);
            ((System.ComponentModel.ISupportInitialize)(this._pbProduct)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _lbProduct;
        private Melvinor.UI.AnimatedPictureBox _pbProduct;
        private System.Windows.Forms.ToolTip _tooltip;



    }
}
