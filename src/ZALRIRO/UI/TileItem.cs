/*
 * A WinForms tile control base that polls the cursor every 100 ms to track hover, repaints when
 * the hover state flips, and draws a rounded fill, a thicker hover border and a thin outline as
 * its background. Mouse-down on the tile or on any child control is turned into a Click carrying
 * the child under the cursor. Select and remove-request events are raised on demand, with select
 * gated by the same hover test that drives painting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Melvinor;
using Melvinor.Runtime;
using Melvinor.UI;
using Melvinor.IO;
using Melvinor.Devices;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using ZALRIRO.Structs;
using Oblenia.Wording;
using Newtonsoft.Json;

namespace ZALRIRO.UI
{
  /// <summary>
  /// Base class for any Profiles control that represents one item of a kind.
  /// </summary>
  public class TileItem: MelvinorControl
  {
    /// <summary>
    /// Sender holds the child control found under the cursor at the press, or null when the press
    /// hit no child.
    /// </summary>
    public class ClickEventArgs: EventArgs
    {
      public readonly object Sender;
      public ClickEventArgs(object sender)
      {
        Sender = sender;
      }
    }

    /// <summary>
    /// Size of the corner arc's bounding square for the fill and hover border; radThn is the same
    /// for the outer outline.
    /// </summary>
    const int radFat = 2;
    const int radThn = 5;
    const int WM_PARENTNOTIFY = 0x0210;
    bool mouseOver = false;
    public bool SupressPainting;

    // ------ public events ------
    EventHandler lp = (a, b) => {};
    /// <summary>
    /// Add and remove lock on the instance; lp starts as an empty lambda, so invoking it never
    /// meets a null delegate.
    /// </summary>
    public event EventHandler NtItemSelected
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { lp += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { lp -= value; }
    }
    /// <summary>
    /// Fires only while GotMouse holds at the moment of the call, so a call with the cursor
    /// elsewhere or the form in the background does nothing.
    /// </summary>
    public void RiseItemSelected()
    {
      if (GotMouse)
        lp(this, EventArgs.Empty);
    }

    EventHandler lq = (a, b) => {};
    public event EventHandler NtItemRemoveRequest
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { lq += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { lq -= value; }
    }
    public void RiseItemRemoveRequest()
    {
      lq(this, EventArgs.Empty);
    }


    // ------ public props ------
    bool _changeViewOnHover = true;
    [System.ComponentModel.Category("Appearance")]
    public bool ChangeViewOnHover
    {
      get { return _changeViewOnHover; }
      set { _changeViewOnHover = value; }
    }

    Color _fillColor = SystemColors.Control;
    [System.ComponentModel.Category("Appearance")]
    public Color FillColor
    {
      get { return _fillColor; }
      set { _fillColor = value; }
    }

    // ------ public consts and statics ------
    Pen fat = new Pen(Branding.c_melvinor, 2.8f);

    // ------ private components ------
    System.Windows.Forms.Timer mouseTrack;
    private System.ComponentModel.IContainer components;


    public TileItem()
    {
      InitializeComponent();
      SetStyle(ControlStyles.StandardClick, false); // Click is raised at the press (WndProc), not again at the release
    }

    /// <summary>
    /// The hover timer starts only here, so IsMouseOver stays false until load; adding it to
    /// components lets Dispose stop and release it.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      mouseTrack = new System.Windows.Forms.Timer();
      components.Add(mouseTrack);
      mouseTrack.Interval = 100; // ms
      mouseTrack.Tick += new EventHandler(mouseTrack_Tick);
      mouseTrack.Start();
    }

    /// <summary>
    /// "Cursor is over the Control"
    /// </summary>
    public bool IsMouseOver
    {
      get { return mouseOver; }
    }
    /// <summary>
    /// Unlike GotMouse, this checks only the cursor against c's client area, ignoring foreground
    /// form and visibility.
    /// </summary>
    public bool IsMouseOverThat(Control c)
    {
      return c.ClientRectangle.Contains(c.PointToClient(Cursor.Position));
    }

    /// <summary>
    /// "Mouse is pointing at the Control"
    /// </summary>
    private bool GotMouse
    {
      get 
      {
        // Three tests in turn: cursor inside the client area, owning form is the foreground
        // window, and some part of the client area lies in the visible clip region.
        bool b = ClientRectangle.Contains(PointToClient(Cursor.Position));

        if (b)
        {
          var form = FindForm();
          IntPtr activeForm = Microsoft.WinApi.GetForegroundWindow();
          b &= form != null && form.Handle == activeForm;
        }

        if (b)
          using(Graphics g = CreateGraphics())
          {
            b &= g.IsVisible(this.ClientRectangle);
          }
        return b;
      }
    }
    /// <summary>
    /// Invalidating only on a change means a repaint happens once when the cursor enters or leaves,
    /// not every 100 ms tick.
    /// </summary>
    void mouseTrack_Tick(object sender, EventArgs e)
    {
      bool oMnewer = GotMouse;
      bool wasOM = mouseOver;
      mouseOver = oMnewer;
      if (wasOM != oMnewer)
        Invalidate();
    }


    /// <summary>
    /// Returns the first child in Controls order whose client area holds the cursor, or null.
    /// </summary>
    private Control GetHitControl()
    {
      var mouse = Cursor.Position;
      foreach (Control c in this.Controls)
      {
        if (c.ClientRectangle.Contains(c.PointToClient(mouse)))
          return c;
      }
      return null;
    }

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      // A click on a child control reaches us as WM_PARENTNOTIFY
      // carrying the original message in WParam
      int pure = m.Msg == WM_PARENTNOTIFY ? m.WParam.ToInt32() : m.Msg;

      // The press raises Click before the base handler sees the message; the message is always
      // passed on afterwards.
      switch (pure)
      {
        case Microsoft.WinApi.WM_LBUTTONDOWN:
          OnClick(new ClickEventArgs(GetHitControl()));
          break;
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// Left empty without calling the base, so all drawing happens in OnPaintBackground.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
    }

    /// <summary>
    /// r is the side of each corner arc's square, so corners have radius r/2; r of 0 skips arcs and
    /// yields a plain rectangle. For r=5 on (0,0,99,29) the top edge runs from (5,0) to (94,0),
    /// then arcs inside the square at (94,0) of size 5.
    /// </summary>
    public static System.Drawing.Drawing2D.GraphicsPath CreateRoundRectPath(int r, int x, int y, int w, int h)
    {
      GraphicsPath p = new GraphicsPath();
      p.StartFigure();
      if (r > 0)
        p.AddArc(x,     y, r, r, 180.0F - 5.0F, 90.0F + 8.0F);
      else
        p.AddLine(x, y, x + w, y);
      if (r > 0)
        p.AddArc(x + w - r, y,     r, r, 270.0F - 5.0F, 90.0F + 8.0F);
      else
        p.AddLine(x + w, y, x + w, y + h);
      if (r > 0)
        p.AddArc(x + w - r, y + h - r, r, r,  0.0F - 5.0F, 90.0F + 8.0F);
      else
        p.AddLine(x + w, y + h, x, y + h);
      if (r > 0)
        p.AddArc(x,     y + h - r, r, r, 90.0F - 5.0F, 90.0F + 8.0F);
      else
        p.AddLine(x, y + h, x, y);
      p.CloseFigure();

      p = new GraphicsPath();
      p.AddLine(x + r, y, x + w - r, y);
      if (r > 0)
        p.AddArc(x + w - r, y,     r, r, 270.0F, 90.0F);
      p.AddLine(x + w, y + r, x + w, y + h - r);
      if (r > 0)
        p.AddArc(x + w - r, y + h - r, r, r,  0.0F, 90.0F);
      p.AddLine(x + w - r, y + h, x + r, y + h);
      if (r > 0)
        p.AddArc(x,     y + h - r, r, r, 90.0F, 90.0F);
      p.AddLine(x, y + h - r, x, y + r);
      if (r > 0)
        p.AddArc(x,     y,     r, r, 180.0F, 90.0F);
      p.CloseFigure();
      return p;
    }

    /// <summary>
    /// Drawing order matters: clear, fill, hover border, then the outline on top; SupressPainting
    /// skips all of it, including the clear.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      if (SupressPainting)
        return;

      // Clear off everything that's behind our Control
      e.Graphics.Clear(this.BackColor);

      // Fill the Control's area with the given color.
      if (FillColor != SystemColors.Control)
      {
        // Width-1 and Height-1 keep the right and bottom edges inside the client area; the hover
        // path at 244 is inset one more pixel on each side.
        var g = CreateRoundRectPath(radFat, 0, 0, Width-1, Height-1);
        using(Brush b = new SolidBrush(FillColor))
          e.Graphics.FillPath(b, g);
      }

      // Mouse over will render a fatter (thicker) border.
      if (mouseOver && _changeViewOnHover)
      {
        var gfat = CreateRoundRectPath(radFat, 1, 1, Width-3, Height-3);
        e.Graphics.DrawPath(fat, gfat);
      }

      // Trim the edges.
      {
        var g = CreateRoundRectPath(radThn, 0, 0, Width-1, Height-1);
        e.Graphics.DrawPath(Pens.Black, g);

        e.Graphics.PixelOffsetMode = PixelOffsetMode.Default;
        e.Graphics.SmoothingMode   = SmoothingMode  .Default;
      }
    }

    /// <summary>
    /// Disposing components also disposes the hover timer, which ends the polling.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// The container must exist before OnLoad adds the timer to it.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();

      this.AutoScaleMode = AutoScaleMode.None;
    }
  }
}
