/*
 * Hosts a ViewContactSynchPro panel as a dialog. Initalize passes the caller's contacts and source
 * labels to the panel, and the panel's events close the form with OK on synchronize.
 */
using System;
using System.Windows.Forms;
using Melvinor.Runtime;
using InternalDB;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI {
  public partial class FormContactSynchPro : ObleniaForm {
    public FormContactSynchPro() {
      InitializeComponent();
      // Cancel is preset so every close that skips the synchronize handler, including the panel's
      // cancel event, reports Cancel.
      DialogResult = DialogResult.Cancel;
      _view.NtCancel += (sender, e) => Close();
      _view.NtSynchronize += (sender, e) => { DialogResult = DialogResult.OK; Close(); };
    }
    
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      
      Text = Oblenia.Wording.CommonWording.UI_ADVANCED_SYNCHRONIZATION;// "Advanced Synchronization";
    }

    public void Initalize(ContactWithMetaDataCollection cs, string textPcSource, string textHsSource, ViewContact.VisibleFieldsSet visibleFieldsSet) {
      _view.Initalize(cs, textPcSource, textHsSource, visibleFieldsSet);
    }

    public override string HelpTopic { get { return "Main_Application-Synchronization-Filtering.htm"; } }
  }
}
