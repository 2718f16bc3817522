using System.Windows.Forms;
using System.Drawing;

namespace ZALRIRO.UI {
	partial class FormProgress {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this._view = new ZALRIRO.UI.ViewProgress();
			this._pnContent = new Melvinor.UI.MelvinorControl();
            ((System.Windows.Forms.Control)this._pnMaster).SuspendLayout();
            ((System.Windows.Forms.Control)this._pnContent).SuspendLayout();
            base.SuspendLayout();
			// 
			// _pnTopGlow
			// 
			((System.Windows.Forms.Control)this._pnTopGlow).Size = new System.Drawing.Size(496, 10);
            // 
            // _pnMaster
            // 
            ((System.Windows.Forms.Control)this._pnMaster).Controls.Add((System.Windows.Forms.Control)this._pnContent);
            ((System.Windows.Forms.Control)this._pnMaster).Size = new System.Drawing.Size(496, 189);
			// 
			// _view
			// 
			this._view.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this._view.BackColor = System.Drawing.Color.White;
			this._view.CanCancel = true;
			this._view.IgnoreMarqueeInProgress = false;
			this._view.Location = new System.Drawing.Point(0, 3);
			this._view.Margin = new System.Windows.Forms.Padding(0);
			this._view.Name = "_view";
			this._view.Size = new System.Drawing.Size(469, 177);
			this._view.TabIndex = 1;
			// 
			// _pnContent
			// 
			((System.Windows.Forms.Control)this._pnContent).Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            ((System.Windows.Forms.Control)this._pnContent).BackColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)this._pnContent).Controls.Add(this._view);
			this._pnContent.EraseBackground = true;
            ((System.Windows.Forms.Control)this._pnContent).Location = new System.Drawing.Point(12, 0);
            ((System.Windows.Forms.Control)this._pnContent).Margin = new System.Windows.Forms.Padding(12, 12, 6, 6);
            ((System.Windows.Forms.Control)this._pnContent).Name = "_pnContent";
            ((System.Windows.Forms.Control)this._pnContent).Size = new System.Drawing.Size(469, 180);
            ((System.Windows.Forms.Control)this._pnContent).TabIndex = 1;
			// 
			// FormProgress
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(496, 264);
			this.MinimumSize = new System.Drawing.Size(496, 234);
			this.Name = "FormProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "?FormProgress";
            ((System.Windows.Forms.Control)this._pnMaster).ResumeLayout(false);
            ((System.Windows.Forms.Control)this._pnContent).ResumeLayout(false);
            base.ResumeLayout(false);

		}

		#endregion

		private ViewProgress _view;
		private Melvinor.UI.MelvinorControl _pnContent;


	}
}
