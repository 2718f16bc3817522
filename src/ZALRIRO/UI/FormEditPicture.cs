/*
 * Wraps a PictureEditorPanel in a dialog that loads an image file, takes target resolutions and
 * returns the edit as an Image or JPEG bytes. The panel's send and abort events store the window
 * placement into a static string and close with OK or Cancel. After load, a 25-second timer raises
 * Ping, and a cancelling or throwing handler closes the dialog with Ignore.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.Runtime;
using ZALRIRO;
using System.IO;
using Melvinor.UI;
using ZALRIRO.UI;

namespace ZALRIRO.UI
{
  public partial class FormEditPicture : ObleniaForm
  {
    /// <summary>
    /// It is static, so all instances in the process share the placement stored by the last editor
    /// that was sent or aborted.
    /// </summary>
    private static string WindowPlacement;

    public event System.ComponentModel.CancelEventHandler Ping;
    Timer ti = new System.Windows.Forms.Timer();

    public FormEditPicture()
    {
      InitializeComponent();

      AllowDrop = false;

      updateWording();

      DialogResult = DialogResult.Cancel;
      

      this._view.AbortEvent += new EventHandler(_pictureEditorPanel_AbortEvent);
      this._view.SendEvent += new EventHandler(_pictureEditorPanel_SendEvent);
    }

    private void ChangePictureSize(object sender, EventArgs e)
    {
      ToolStripMenuItem smi = sender as ToolStripMenuItem;

      if (smi == null) return;

      // Tag must be a string shaped "AxB,CxD". For example, "176x220,128x160" yields Size(176,220)
      // and Size(128,160), with each first number going into Size's width argument.
      string[] truth_dispaly = (smi.Tag as string).Split(',');

      int truthHeight = int.Parse(truth_dispaly[0].Split('x')[0]);
      int truthWidth = int.Parse(truth_dispaly[0].Split('x')[1]);

      int displayHeight = int.Parse(truth_dispaly[1].Split('x')[0]);
      int displayWidth = int.Parse(truth_dispaly[1].Split('x')[1]);

      _view.SelectPictureResolution(new Size(truthHeight, truthWidth),
                                        new Size(displayHeight, displayWidth));

      Invalidate();
    }


    void _pictureEditorPanel_SendEvent(object sender, EventArgs e)
    {
      StoreWindowPlacement();
      DialogResult = DialogResult.OK;
      Close();
    }

    void _pictureEditorPanel_AbortEvent(object sender, EventArgs e)
    {
      StoreWindowPlacement();
      DialogResult = DialogResult.Cancel;
      Close();
    }

    protected override void StoreWindowPlacement()
    {
      // A stored value looks like "State:Normal&Location:{X=10,Y=20}&Size:{Width=739,
      // Height=479}&Splitter:200". None of these values contains ':', so each pair splits into
      // exactly two parts when restored.
      string x = string.Format("State:{1}&Location:{2}&Size:{3}&Splitter:{0}",
                                _view.ContainerPictures.SplitterDistance,
                                WindowState,
                                Location,
                                Size);
      WindowPlacement = x;
    }

    private void updateWording()
    {
      Text = Oblenia.Wording.CommonWording.UI_HPE_CAPTION; // "Handset Picture Editor";
    }

    public string PictureFilename
    {
      set
      {
        try
        {
          Image imageLoad = null;
          imageLoad = new Bitmap(value);
          // The canvas is at least 10x10, and the source image is centred on white. For example, a
          // 4x30 source gives a 10x30 canvas with x = (10-4)/2 = 3 and y = 0.
          var imageNew = new Bitmap(Math.Max(10, imageLoad.Width), Math.Max(10, imageLoad.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb); // libgdiplus cannot RotateFlip 24 bpp
          {
            using (Graphics g = Graphics.FromImage(imageNew))
            {
              g.Clear(Color.White);
              int x = (imageNew.Width - imageLoad.Width) / 2;
              int y = (imageNew.Height - imageLoad.Height) / 2;
              g.DrawImage(imageLoad, x, y, imageLoad.Width, imageLoad.Height);
            }
          }
          // The source bitmap is released once its pixels are drawn, and the view receives only
          // the copy.
          imageLoad.Dispose();
          _view.Picture = imageNew;
          Text = Oblenia.Wording.CommonWording.UI_HPE_CAPTION + " - " + new FileInfo(value).Name;
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
    }

    public void SetupUsage(Size clip, Size screen, PictureEditorPanel.Target t)
    {
      _view.SelectPictureResolution(clip, screen, t);
    }

    public Image GetResultAsImage()
    {
      return _view.GetResultAsImage();
    }

    public byte[] GetResultAsJpeg()
    {
      return _view.GetResultAsJpeg();
    }
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      // The form's own handler is empty and never sets Cancel, so only other subscribers can end
      // the dialog through Ping.
      Ping += new CancelEventHandler(PictureEditorForm_Ping);
      ti.Tick += new EventHandler(ti_Tick);
      ti.Interval = 25000;
      ti.Start();
    }

    protected override void OnClosed(EventArgs e) {
      ti.Stop();
      base.OnClosed(e);
    }

    void PictureEditorForm_Ping(object sender, CancelEventArgs e) {
    }

    void ti_Tick(object sender, EventArgs e) {
      if (Ping != null) {
        try {
          // The AppStarting cursor shows while handlers run, and finally restores Arrow even when
          // the dialog is closing.
          Cursor = Cursors.AppStarting;

          CancelEventArgs x = new CancelEventArgs(false);
          Ping(this, x);
          if (x.Cancel) {
            throw new Exception("Ping error!");
          }
        }
        catch (Exception) {
          ti.Stop();
          // Ignore tells the caller the dialog ended through a failed Ping, which keeps it
          // distinct from OK and Cancel.
          DialogResult = DialogResult.Ignore;
          Close();
        }
        finally {
          Cursor = Cursors.Arrow;
        }
      }
    }

    protected override void RestoreWindowPlacement()
    {
      // Each pair is parsed inside its own try, so a malformed pair is skipped without affecting
      // the rest, and unknown keys are ignored.
      if (string.IsNullOrEmpty(WindowPlacement)) return;

      string[] lines = WindowPlacement.Split('&');

      foreach (string s in lines)
      {
        try
        {
          string[] x = s.Split(':');
          switch (x[0])
          {
            case "Splitter":
              _view.ContainerPictures.SplitterDistance = int.Parse(x[1]);
              break;
            case "State":
              WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), x[1]);
              // A stored minimized state is restored as Normal so the dialog opens visible.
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

    private void MainForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {

      string[] fn_s = e.Data.GetData("FileNameW") as string[];

      string fn = fn_s != null && fn_s.Length > 0 ? fn_s[0] : null;

      // Only the first "FileNameW" entry is checked, and the drop is accepted only if that file
      // exists.
      e.Effect = fn != null && File.Exists(fn) ? DragDropEffects.All : DragDropEffects.None;
    }

    private void MainForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      string[] fn_s = e.Data.GetData("FileNameW") as string[];
      
      string fn = fn_s.Length > 0 ? fn_s[0] : null;

      if (fn != null)
      {
        // The dropped file goes to the view as a plain Bitmap, without the centred canvas copy
        // that PictureFilename makes.
        _view.Picture = new Bitmap(fn);
      }
    }
  }
}
