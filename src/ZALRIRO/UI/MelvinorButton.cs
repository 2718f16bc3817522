/*
 * Draws a button from three bitmaps, normal, hover and pressed, with either a centered
 * BackgroundImage or centered Text on top. Render picks the bitmap from the live cursor position
 * and from _gotMouse, which mouse down sets and mouse up clears. Those handlers, and mouse moves
 * while the button is held, ask the parent to repaint. With AllowHorizontalStretch the bitmap's
 * 5-pixel edges keep their size and only its middle is stretched to the control width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
	public class FancyButton : System.Windows.Forms.UserControl
	{
	    private Bitmap i0;
	    private Bitmap i1;
	    private Bitmap i2;
	    private System.ComponentModel.IContainer components;

		public FancyButton ()
		{
            /* Resources must have same size! */
            this.InitializeComponent();

			this.BackColor = Color.Transparent;
			this.DoubleBuffered = false;
			this.SetStyle ( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle ( ControlStyles.OptimizedDoubleBuffer, false );
			this.SetStyle ( ControlStyles.SupportsTransparentBackColor, true );
			this.SetStyle ( ControlStyles.UserPaint, true );

            i0 = Resources.button_default;
            i1 = Resources.button_hover;
            i2 = Resources.button_press;
            this.Size = i0.Size;
		}

		protected override void OnPaint ( PaintEventArgs e )
		{
		    Render ( e.Graphics );
		}

		#region Properties

		private bool _horizontalStretch;
		[System.ComponentModel.DefaultValue ( false )]
		public bool AllowHorizontalStretch
		{
			get { return _horizontalStretch; }
			set { _horizontalStretch = value; }
		}

		public string Caption
		{
		    get { return Text; }
		    set { Text = value; }
		}

        private bool _gotMouse = false;

        public void Render(Graphics g)
        {
            // Image
            Image i = i0;
            if (IsHovered)
            {
                i = i1;
            }
            // Checked after hover so the pressed image wins; IsPressed is only true while hovered.
            if (IsPressed)
            {
                i = i2;
            }
            if (!_horizontalStretch)
            {
                // Centers the bitmap; if the control is smaller than the image the offsets go
                // negative and the edges are clipped.
                int x = (this.Width - i.Width) / 2;
                int y = (this.Height - i.Height) / 2;
                g.DrawImage(i, x, y, i.Width, i.Height);
            }
            else
            {
                // For a 40-pixel-wide image and a 100-pixel control, source 0 to 5 goes to 0 to 5,
                // source 35 to 40 goes to 95 to 100, and the 30-pixel middle from 5 to 35 is
                // stretched over the 90 pixels from 5 to 95. Height is never stretched.
                int d = 5;
                Rectangle srcRect1 = new Rectangle(0, 0, d, i.Height);
                Rectangle dstRect1 = new Rectangle(0, 0, d, i.Height);
                g.DrawImage(i, dstRect1, srcRect1, GraphicsUnit.Pixel);

                Rectangle srcRect2 = new Rectangle(i.Width-d, 0, d, i.Height);
                Rectangle dstRect2 = new Rectangle(this.Width-d, 0, d, i.Height);
                g.DrawImage(i, dstRect2, srcRect2, GraphicsUnit.Pixel);

                /* Middle */
                Rectangle srcRect4 = new Rectangle(d, 0, i.Width-2*d, i.Height);
                Rectangle dstRect4 = new Rectangle(d, 0, this.Width - 2 * d, i.Height);

                g.DrawImage(i, dstRect4, srcRect4, GraphicsUnit.Pixel);
            }

            // Picture
            if (BackgroundImage != null)
            {
                Image timage = BackgroundImage;
                // Shifts the picture one pixel right and down while pressed, giving a pushed-in
                // look.
                int x = (this.Width - timage.Width) / 2 + (IsPressed ? 1 : 0);
                int y = (this.Height - timage.Height) / 2 + (IsPressed ? 1 : 0);
                g.DrawImage(timage, x, y, timage.Width, timage.Height);
            }
            else // Text
            {
                Rectangle rc = new Rectangle ( 0, 0, this.Width, this.Height );
                StringFormat sf = new StringFormat ();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                using ( SolidBrush brush = new SolidBrush ( this.ForeColor ) )
                {
                    g.DrawString ( Text, this.Font, brush, rc, sf );
                }
            }
        }

		bool IsPressed
		{
		    // Dragging the pointer off the button while it is held makes this false, so the
		    // default image is shown until the pointer returns.
		    get { return _gotMouse && IsHovered; }
		}

		bool IsHovered
		{
			get 
			{
				// Reads the cursor position at the moment of the call, not the position carried by
				// a mouse event.
				return this.ClientRectangle.Contains ( this.PointToClient ( System.Windows.Forms.Control.MousePosition ) );
			}
		}

		#endregion Properties

		#region Events

		protected override void OnMouseDown ( System.Windows.Forms.MouseEventArgs e )
		{
		    base.OnMouseDown(e);
		    _gotMouse = true;
            Parent.Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
		    base.OnMouseMove(e);
            // Repaints on move only while the button is held, so moving in and out of the bounds
            // switches between the pressed and default images; plain hovering is not repainted
            // here.
            if (_gotMouse)
            {
                Parent.Invalidate();
            }
        }

		protected override void OnMouseUp ( System.Windows.Forms.MouseEventArgs e )
		{
		    base.OnMouseUp(e);
		    _gotMouse = false;
            Parent.Invalidate();
		}

		#endregion Events
		#region Helper functions

		public static GraphicsPath CreateFancyFrame ( int r, int x,int  y, int w, int h )
		{
			GraphicsPath path = new GraphicsPath ();
			path.StartFigure ();
			// Builds a rounded rectangle from four r-by-r quarter arcs, clockwise from the
			// top-left corner; GraphicsPath joins consecutive arcs with straight lines, and for r
			// of zero or less the figure stays empty.
			if ( r > 0 ) path.AddArc ( x, y, r, r, 180, 90 );
            if ( r > 0 ) path.AddArc(x + w - r, y, r, r, 270, 90);
            if ( r > 0 ) path.AddArc(x + w - r, y + h - r, r, r, 0, 90);
            if ( r > 0 ) path.AddArc(x, y + h - r, r, r, 90, 90);
			path.CloseFigure ();
			return path;
		}
		#endregion Helper functions

		#region Component Designer generated code

		protected override void Dispose ( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose ();
			}
			base.Dispose ( disposing );
		}

		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container ();
		}

		#endregion Component Designer generated code
	}
}
