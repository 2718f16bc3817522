using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZALRIRO.UI
{
    public partial class TileProduct : TileItem
    {


        /// <summary>
        /// Member names must match the strings passed in ct exactly, because Enum.Parse here is
        /// case-sensitive and throws ArgumentException on any unknown name.
        /// </summary>
        public enum ConnectionTypeIcon
        {
            BTH = 0,
            USB = 1,
            TCP = 2,
            COM = 3,
        }

        public static Hashtable ConnectionTypeTip;

        static TileProduct()
        {
            ConnectionTypeTip = new Hashtable();
            ConnectionTypeTip[ConnectionTypeIcon.USB] = Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_USB;
            ConnectionTypeTip[ConnectionTypeIcon.COM] = Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_COM;
            ConnectionTypeTip[ConnectionTypeIcon.BTH] = Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_BTH;
            ConnectionTypeTip[ConnectionTypeIcon.TCP] = Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_TCP;
        }

        public TileProduct()
        {
            InitializeComponent();
            _lbProduct.UseCompatibleTextRendering = true; // Mono's GDI text leaves the bordered AutoSize label too short to draw its line
        }

        public TileProduct(String pn, string[] ct)
            : this()
        {
            Hashtable ht = new Hashtable();
            ht[ConnectionTypeIcon.BTH] = "Media/Icons/icon_bth.png";
            ht[ConnectionTypeIcon.USB] = "Media/Icons/icon_usb.png";
            ht[ConnectionTypeIcon.TCP] = "Media/Icons/icon_tcp.png";
            ht[ConnectionTypeIcon.COM] = "Media/Icons/icon_com.png";

            // " IP PRO" is replaced before "PRO", so "X IP PRO" becomes "XA" rather than "X IPP";
            // "X ISDN" also becomes "XA".
            _lbProduct.Text = pn.Replace(" ISDN", "A").Replace(" IP PRO", "A").Replace("PRO", "P");
            // Right-aligns the label to the picture's right edge; this must follow the text
            // assignment so Width reflects the shortened text.
            _lbProduct.Location = new Point(_pbProduct.Right - _lbProduct.Width, _lbProduct.Location.Y);

            // Only the image lookup uses "unknown"; the label already holds the original name.
            if (pn == "MELVINOR")
            {
                pn = "unknown";
            }

            Image img = Program.ProductImageCache[pn + ".jpg"];

            _pbProduct.Image = img;


            int x = 5;
            int y = 5;
            // Icons run left to right from (5,5), each 24 px wide with a 2 px gap, so they sit at
            // x = 5, 31, 57, 83.
            foreach (string xx in ct)
            {
                ConnectionTypeIcon cti = (ConnectionTypeIcon)Enum.Parse(typeof(ConnectionTypeIcon), xx);
                string file = ht[cti] as string;
                var pb = new PictureBox();
                pb.Image = Program.ImageCache[file];
                pb.SizeMode = PictureBoxSizeMode.Zoom;
                pb.Size = new Size(24, 24);
                pb.Location = new Point(x, y);
                pb.BackColor = Color.Transparent;
                this._tooltip.SetToolTip(pb, ConnectionTypeTip[cti] as string);
                using (GraphicsPath gp = new GraphicsPath())
                {
                    // Clips each icon box to a circle.
                    gp.AddEllipse(pb.ClientRectangle);
                    pb.Region = new Region(gp);
                }
                x += pb.Size.Width + 2;
                Controls.Add(pb);
                pb.BringToFront();
            }



            this.Cursor = System.Windows.Forms.Cursors.Hand;
            // Colours are recomputed on every invalidation, so the hover look changes only when
            // something invalidates the tile.
            Invalidated += delegate (object a, InvalidateEventArgs b)
                                            {
                                                _lbProduct.BackColor = (IsMouseOver) ? Branding.c_melvinor : Color.White;
                                                _lbProduct.ForeColor = (IsMouseOver) ? Color.White : Color.Black;
                                            };



            Click += delegate (object a, EventArgs b)
            {
                RiseItemSelected();
            };
        }
    }
}
