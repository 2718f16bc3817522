/*
 * Draws an overview strip of a sound. The thumbnail bitmap is stretched over the whole client
 * area. On top of it, scaled by Width over the sample count, come a translucent selection band, a
 * white frame around the samples in view and, when PBMarker is set, a magenta playback line. The
 * owner pushes state in through UpdateThumb, UpdateRange and UpdateTrack. UpdateThumb and
 * UpdateTrack ask for a repaint, and UpdateTrack also raises TrackChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Strip over a waveform view: the whole sound as a thumbnail, the part in view, the selection
    /// and, while playing, the playback position (Track, in seconds at 16 kHz).
    /// </summary>
    public class AudioOverviewControl : Control
    {
        [Flags]
        public enum RenderOption
        {
            None = 0x00,
            PBMarker = 0x01,
        }

        /// <summary>
        /// Samples per second, used to turn Track seconds into a sample index: 2.5 s becomes sample
        /// 40000.
        /// </summary>
        private const float SampleRate = 16000f;

        private Bitmap _thumb;
        /// <summary>
        /// All in samples: _pos and _range give the start and length of the view, _selBeg and
        /// _selEnd the selection bounds, and _len the total count that sets the scale.
        /// </summary>
        private long _pos, _range, _selBeg, _selEnd;
        private int _len;
        private float _track;

        public event EventHandler TrackChanged;

        public AudioOverviewControl()
        {
            // The strip is double buffered with all painting in WM_PAINT, and it redraws whole on
            // resize because every x depends on Width.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
        }

        public RenderOption RenderConfig { get; set; }

        /// <summary>
        /// playback position in seconds
        /// </summary>
        public float Track
        {
            get { return _track; }
            set { _track = value; }
        }

        #region updates

        public void UpdateTrack(double seconds)
        {
            _track = (float)seconds;
            Invalidate();
            if (TrackChanged != null) TrackChanged(this, EventArgs.Empty);
        }

        public void UpdateThumb(Bitmap thumb)
        {
            // The control owns the thumbnail: the previous one is disposed when replaced and the
            // current one in Dispose, so callers must not dispose a bitmap they have handed over.
            if (_thumb != null) _thumb.Dispose();
            _thumb = thumb;
            Invalidate();
        }

        /// <summary>
        /// the view shows range samples from pos of len; the selection is selBeg..selEnd
        /// </summary>
        public void UpdateRange(long pos, long range, int len, long selBeg, long selEnd)
        {
            _pos = pos;
            _range = range;
            _len = len;
            _selBeg = selBeg;
            _selEnd = selEnd;
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (_thumb != null) g.DrawImage(_thumb, ClientRectangle);
            // Without a length no position can be scaled, since k would divide by zero, so only
            // the thumbnail is drawn.
            if (_len <= 0) return;

            // Pixels per sample: Width 800 and _len 160000 give 0.005, so sample 40000 lands at x
            // 200.
            float k = (float)Width / _len;
            using (var fill = new SolidBrush(Color.FromArgb(90, Colors.Current[Colors.SelectionFill])))
            {
                g.FillRectangle(fill, _selBeg * k, 0, (_selEnd - _selBeg) * k, Height);
            }
            // The frame is cut to the samples left after _pos: pos 150000, range 20000 and len
            // 160000 give 10000 samples, ending at the right edge. Height - 1 keeps the bottom
            // edge inside the control.
            g.DrawRectangle(Pens.White, _pos * k, 0, Math.Min(_range, _len - _pos) * k, Height - 1);
            if ((RenderConfig & RenderOption.PBMarker) == RenderOption.PBMarker)
            {
                // Seconds to samples to pixels: 2.5 s × 16000 × 0.005 gives x 200.
                float x = _track * SampleRate * k;
                g.DrawLine(Pens.Magenta, x, 0, x, Height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _thumb != null) _thumb.Dispose();
            base.Dispose(disposing);
        }
    }
}
