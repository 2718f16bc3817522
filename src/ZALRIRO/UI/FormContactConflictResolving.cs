/*
 * Dialog that hosts a contact conflict view. The result starts as Cancel and becomes OK only when
 * the view raises its synchronize event. Callers pass in the contacts and the two source labels
 * through Initialize before showing the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using InternalDB;


namespace ZALRIRO.UI
{
  using Oblenia.Wording;

  public class FormContactConflictResolving : ObleniaForm
  {
    private IContainer components = null;
    private ViewContactConflictResolving _view;

    public FormContactConflictResolving()
    {
      InitializeComponent();
      // Makes closing through the view's cancel event or the window frame report Cancel.
      base.DialogResult = DialogResult.Cancel;

      _view.NtCancel += (sender, e) => {
        Close();        
      };

      _view.NtSynchronize += (sender, e) =>
      {
        DialogResult = DialogResult.OK;
        Close();        
      };
    }

    public void Initialize(ContactWithMetaDataCollection cs, string textPcSource, string textHsSource, ViewContact.VisibleFieldsSet visibleFieldsSet)
    {
      // The source labels are set before the view receives the contacts.
      _view.InfoPC = textPcSource;
      _view.InfoHS = textHsSource;
      _view.Initialize(cs, visibleFieldsSet);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The caption is set at load time and replaces the designer placeholder.
      Text = CommonWording.UI_F_CONFRESOLV_CAPTION;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this._view = new ViewContactConflictResolving();
      this.SuspendLayout();
      this._pnTopGlow.Size = new System.Drawing.Size(743, 10);
      this._pnMaster.Size = new System.Drawing.Size(743, 487);
      this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._view.BackColor = System.Drawing.Color.White;
      this._view.Conflicts = null;
      this._view.Location = new System.Drawing.Point(12, 55);
      this._view.MinimumSize = new System.Drawing.Size(641, 470);
      this._view.Name = "_view";
      this._view.Size = new System.Drawing.Size(719, 476);
      this._view.TabIndex = 1;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(743, 562);
      this.Controls.Add(this._view);
      this.MinimumSize = new System.Drawing.Size(743, 562);
      this.Name = "FormContactConflictResolving";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "?FormContactConflictResolving";
      this.Controls.SetChildIndex(this._pnTopGlow, 0);
      this.Controls.SetChildIndex(this._pnMaster, 0);
      this.Controls.SetChildIndex(this._view, 0);
      this.ResumeLayout(false);
    }
  }
}
