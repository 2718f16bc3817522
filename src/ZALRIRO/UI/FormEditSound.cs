/*
 * Wraps a RingtoneEditorPanel in a dialog that opens a ringtone file. On send, it encodes the edit
 * as G722 or G733 bytes using the Gain and HPCF of the given SoundFormat, and the caller reads
 * them with GetEncodedResult. OK means sent and Cancel means aborted. Ignore means encoding or
 * loading failed, with RingtoneFilenameException set, or a Ping handler cancelled. OnLoad hands
 * the stored filename to the panel, restores the static window placement and starts a 25-second
 * Ping timer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.Runtime;
using Oblenia.MediaEditor;
using Oblenia.MediaEditor.UI;
using ZALRIRO.UI;
using Oblenia.Middleware;
using System.IO;

namespace ZALRIRO.UI
{
  public partial class FormEditSound : ObleniaForm
  {
    /// <summary>
    /// It is shared by all instances, so a new editor reopens where the last sent or aborted one
    /// was.
    /// </summary>
    private static string WindowPlacement;

    public event System.ComponentModel.CancelEventHandler Ping;

    public enum SoundEncoding
    {
      None,
      G722,
      G733
    }
    /// <summary>
    /// Both are assigned only by the three-argument constructor. The parameterless one leaves
    /// OutputSoundEncoding at None, which makes sending produce a null result.
    /// </summary>
    public readonly SoundEncoding OutputSoundEncoding;
    public readonly Oblenia.Middleware.FileConvert.SoundFormat OutputSoundFormat;

    private string _ringtone;
    /// <summary>
    /// The setter is write-only and holds the path until OnLoad passes it to the panel. The caption
    /// falls back to the plain title if FileInfo rejects the path, such as a null one.
    /// </summary>
    public string RingtoneFilename
    {
      set {
        _ringtone = value;
        try
        {
          Text = Oblenia.Wording.CommonWording.UI_HRE_CAPTION + " - " + new FileInfo(_ringtone).Name;
        }
        catch
        {
          Text = Oblenia.Wording.CommonWording.UI_HRE_CAPTION;
        }
      }
    }
    public Exception RingtoneFilenameException; // Für Rückgabe von Exceptions, die schon im GUI-Thread abgefangen werden

    /// <summary>
    /// It stays null until a send with G722 or G733 encoding succeeds, and it is reset to null on
    /// abort or failure.
    /// </summary>
    byte[] _result;
    public byte[] GetEncodedResult()
    {
      return _result;
    }
    Timer ti = new System.Windows.Forms.Timer();

    public FormEditSound()
    {
      InitializeComponent();

      AllowDrop = false;

      updateWording();

      DialogResult = DialogResult.Cancel;

      this._view.AbortEvent += new EventHandler(_view_AbortEvent);
      this._view.SendEvent += new EventHandler(_view_SendEvent);
      this._view.FailEvent += new EventHandler(_view_FailEvent);
    }
    public FormEditSound(string fn, SoundEncoding se, Oblenia.Middleware.FileConvert.SoundFormat sf) : this()
    {
      RingtoneFilename = fn;
      OutputSoundEncoding = se;
      OutputSoundFormat = sf;
    }
    void RingtoneEditorForm_Ping(object sender, CancelEventArgs e) {
    }

    /// <summary>
    /// Each tick raises Ping. A handler that sets Cancel or throws stops the timer and closes the
    /// dialog with Ignore.
    /// </summary>
    void ti_Tick(object sender, EventArgs e) {
      if (Ping != null) {
        try {
          Cursor = Cursors.AppStarting;

          CancelEventArgs x = new CancelEventArgs(false);
          Ping(this, x);
          if (x.Cancel) {
            throw new Exception("Ping error!");
          }
        }
        catch (Exception) {
          ti.Stop();
          DialogResult = DialogResult.Ignore;
          Close();
        }
        finally {
          Cursor = Cursors.Arrow;
        }
      }
    }
    
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      
      _view.RingtoneFileName = _ringtone;
      // Placement is restored after the panel receives its file, and stored pairs that fail to
      // parse are skipped one by one.
      RestoreWindowPlacement();

      Ping += new CancelEventHandler(RingtoneEditorForm_Ping);
      ti.Tick += new EventHandler(ti_Tick);
      ti.Interval = 25000;
      ti.Start();
    }
    protected override void RestoreWindowPlacement()
    {
      if (string.IsNullOrEmpty(WindowPlacement)) return;

      string[] lines = WindowPlacement.Split('&');

      foreach (string s in lines)
      {
        try
        {
          string[] x = s.Split(':');
          switch (x[0])
          {
            case "State":
              WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), x[1]);
              if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
              break;
            case "Location":
              Location = PointFromString(x[1]);
              break;
            case "Size":
              Size = SizeFromString(x[1]);
              break;
          }
        }
        catch (Exception) { }
      }
    }
    protected override void StoreWindowPlacement()
    {
      // The splitter slot is always written as "0", and RestoreWindowPlacement has no Splitter
      // case, so only state, location and size round-trip.
      string x = string.Format("State:{1}&Location:{2}&Size:{3}&Splitter:{0}",
                                "0",
                                WindowState,
                                Location,
                                Size);
      WindowPlacement = x;
    }
    protected override void OnClosing(CancelEventArgs e)
    {
      // ForceStop runs before the base closing logic on every close, including the window frame's
      // close button.
      _view.ForceStop();
      base.OnClosing(e);
    }
    protected override void OnClosed(EventArgs e)
    {
      ti.Stop();
      base.OnClosed(e);
    }

    void _view_SendEvent(object sender, EventArgs e)
    {
      try
      {
        _view.ForceStop();

        // Save settings
        StoreWindowPlacement();

        // Gain and HPCF come from OutputSoundFormat. Any other encoding, including None, yields a
        // null result but still closes with OK.
        switch (OutputSoundEncoding)
        {
          case SoundEncoding.G722:
            _result = _view.GetResultAs722(OutputSoundFormat.Gain, OutputSoundFormat.HPCF);
            break;
          case SoundEncoding.G733:
            _result = _view.GetResultAs733(OutputSoundFormat.Gain, OutputSoundFormat.HPCF);
            break;
          default:
            _result = null;
            break;
        }
        DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception ex)
      {
        // An exception from stopping, storing placement or encoding clears the result, closes the
        // dialog with Ignore and hands the exception to the caller through
        // RingtoneFilenameException.
        _result = null;

        DialogResult = DialogResult.Ignore;
        RingtoneFilenameException = ex;
        Close();
      }
    }

    void _view_AbortEvent(object sender, EventArgs e)
    {
      try
      {
        _view.ForceStop();

        // Save settings
        StoreWindowPlacement();

        _result = null;

        DialogResult = DialogResult.Cancel;
        Close();
      }
      catch (Exception)
      {

      }
    }
    void _view_FailEvent(object sender, EventArgs e)
    {
      _result = null;

      DialogResult = DialogResult.Ignore;
      // The panel's own loading error is copied so the caller finds it in the same field as
      // encoding errors.
      RingtoneFilenameException = _view.FileNameException;
      Close();
    }

    private void updateWording()
    {
      Text = Oblenia.Wording.CommonWording.UI_HRE_CAPTION;
    }

    private void ultraSimpleToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void simpleToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void audacityToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void modernToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void blueToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void greenToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void whiteToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void melvinorToolStripMenuItem_Click(object sender, EventArgs e)
    {

    }

    private void MainForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
      string[] fn_s = e.Data.GetData("FileNameW") as string[];

      string fn = fn_s != null && fn_s.Length > 0 ? fn_s[0] : null;

      // The drop is accepted only when the first "FileNameW" entry names an existing file.
      e.Effect = fn != null && File.Exists(fn) ? DragDropEffects.All : DragDropEffects.None;
    }

    private void MainForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      string[] fn_s = e.Data.GetData("FileNameW") as string[];

      string fn = fn_s.Length > 0 ? fn_s[0] : null;

      if (fn != null)
      {
       _view.RingtoneFileName = fn;
        Text = "Prototype: Handset Ringtone Editor: " + new FileInfo(fn).Name;
      }
    }
  }


}
