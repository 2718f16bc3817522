/*
 * Decodes a sound file once and keeps two forms of it: the whole decoded WAV, which the handset
 * renders start from, and a 16-bit sample array resampled for display. FetchDataFromFile must
 * succeed before any rendering or drawing has data to work on. Render722 and Render733 differ only
 * in the target format they pass to Encode, which runs an action chain over the stored WAV.
 * Render(Bitmap, ...) reduces the sample array to one column per pixel and writes palette indices
 * straight into an 8-bit indexed bitmap. Dispose drops both buffers but keeps the file name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Melvinor.AudioProcessing;
using Melvinor.AudioProcessing.Core;
using Melvinor.AudioProcessing.DSP;
using Melvinor.AudioProcessing.FileFormats;
using Melvinor.Diagnostics;
using static Melvinor.AudioProcessing.Codecs.CodecActions;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions;
using static Melvinor.AudioProcessing.IO.IOActions;

namespace Melvinor.Middleware.RingtoneEditor
{
    /// <summary>
    /// Model behind RingtoneEditorControl: a sound file decoded once, shown as 16 kHz mono samples,
    /// and a stretch of it rendered for the handset through the audio pipeline.
    /// </summary>
    public class RingtoneEditor : IDisposable
    {
        /// <summary>
        /// Peaks draws only the min..max span of each column; Audacity also overlays the RMS band.
        /// </summary>
        public enum WaveFormRenderStyle
        {
            Peaks,
            Audacity,
        }

        private static Logger log = new Logger("RingtoneEditor");

        private string _filename;
        private byte[] _wave;
        private short[] _samples = new short[0];

        /// <summary>
        /// Defaults to Peaks, the enum's first value.
        /// </summary>
        public WaveFormRenderStyle RenderStyle { get; set; }

        /// <summary>
        /// the file the player plays
        /// </summary>
        public string PlayableFilename
        {
            // The path last given to FetchDataFromFile, not the decoded WAV.
            get { return _filename; }
        }

        /// <summary>
        /// length in samples at 16 kHz
        /// </summary>
        public int DataLength
        {
            get { return _samples.Length; }
        }

        #region loading

        /// <exception cref="CoreException">the file cannot be read or decoded</exception>
        public void FetchDataFromFile(string fn)
        {
            // All decoding and resampling happens before any field is set, so a file that throws
            // leaves the previously loaded sound intact.
            byte[] wave = ConvertionTemplates.GetWavFromAudioFile(fn);
            byte[] pcm;
            using (var w = new WaveFile(new MemoryStream(wave)))
            {
                pcm = SmartResampler.PerformResamplingForVisualisation(w.Format, G722.Format16.ToWAVEFORMAT(), w.PCM);
            }
            // Two bytes per sample; an odd trailing byte is dropped.
            var samples = new short[pcm.Length / 2];
            Buffer.BlockCopy(pcm, 0, samples, 0, samples.Length * 2);

            _wave = wave;
            _samples = samples;
            _filename = fn;
            log.WriteInfo("{0}: {1} samples", fn, samples.Length);
        }

        #endregion

        #region rendering for the handset

        /// <summary>
        /// Needs a loaded file; seconds are turned into whole milliseconds by Ms before they reach
        /// the chain.
        /// </summary>
        public byte[] Render722(double begSec, double endSec, double fadeIn, double fadeOut, double gain, double hpcf)
        {
            return Encode(G722.Format16, begSec, endSec, fadeIn, fadeOut, gain, hpcf);
        }

        /// <summary>
        /// Same as Render722 but targets G722.Format32.
        /// </summary>
        public byte[] Render733(double begSec, double endSec, double fadeIn, double fadeOut, double gain, double hpcf)
        {
            return Encode(G722.Format32, begSec, endSec, fadeIn, fadeOut, gain, hpcf);
        }

        private byte[] Encode(WaveFormDesc format, double begSec, double endSec, double fadeIn, double fadeOut, double gain, double hpcf)
        {
            var dest = new MemoryDest();
            // The chain starts from the stored WAV, unwraps it with format, gain, hpcf, cut and
            // fades, encodes, wraps, and ends in dest, whose Data is returned.
            ActionProcessor.Run(new ActionChain
            {
                new MemorySource(_wave),
                new WAV.UnwrapSmart(format, gain, hpcf, Ms(begSec), Ms(endSec), Ms(fadeIn), Ms(fadeOut)),
                new G722.ExternalEncoder(),
                new HS_722.Wrap(),
                dest
            });
            return dest.Data;
        }

        private static int Ms(double sec)
        {
            // Example: 1.2346 s gives 1234.6, rounded to 1235 ms.
            return (int)Math.Round(sec * 1000);
        }

        #endregion

        #region drawing

        /// <summary>
        /// draws samples beg..end across an 8 bit indexed bitmap: palette 0 transparent,
        /// 1 the peaks, 2 the RMS band (Audacity style)
        /// </summary>
        public void Render(Bitmap bmp, int beg, int end)
        {
            // The bitmap must be 8bpp indexed; entries 0..2 are overwritten on every call.
            ColorPalette pal = bmp.Palette;
            pal.Entries[0] = Color.Transparent;
            pal.Entries[1] = Color.FromArgb(64, 160, 255);
            pal.Entries[2] = Color.FromArgb(160, 210, 255);
            bmp.Palette = pal;

            short[] samples = _samples;
            int cx = bmp.Width, cy = bmp.Height;
            var rows = new byte[cy, cx];
            // Samples per pixel column; beg 0, end 16000, width 400 gives 40, so column 3 covers
            // samples 120..159.
            double step = (double)(end - beg) / cx;
            for (int x = 0; x < cx; x++)
            {
                int a = beg + (int)(x * step);
                // Keeps at least one sample per column when zoomed in: range 100 over 400 columns
                // gives step 0.25, and column 1 still reads sample 0.
                int b = Math.Max(a + 1, beg + (int)((x + 1) * step));
                // Columns before the first or past the last sample are skipped and stay index 0,
                // transparent.
                if (a < 0 || a >= samples.Length) continue;
                b = Math.Min(b, samples.Length);

                int min = int.MaxValue, max = int.MinValue;
                double sum = 0;
                for (int i = a; i < b; i++)
                {
                    min = Math.Min(min, samples[i]);
                    max = Math.Max(max, samples[i]);
                    // Squares are summed in double; short squared summed over many samples would
                    // overflow an int.
                    sum += (double)samples[i] * samples[i];
                }
                Column(rows, x, cy, max, min, 1);
                if (RenderStyle == WaveFormRenderStyle.Audacity)
                {
                    int rms = (int)Math.Sqrt(sum / (b - a));
                    // The RMS band is clipped to the peak span and drawn after it, so it
                    // overwrites the middle of the peak column.
                    Column(rows, x, cy, Math.Min(rms, max), Math.Max(-rms, min), 2);
                }
            }

            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, cx, cy), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            try
            {
                var line = new byte[cx];
                for (int y = 0; y < cy; y++)
                {
                    // rows is row-major, so row y starts at y*cx; it is copied per row because the
                    // bitmap's stride can exceed its width.
                    Buffer.BlockCopy(rows, y * cx, line, 0, cx);
                    System.Runtime.InteropServices.Marshal.Copy(line, 0, bd.Scan0 + y * bd.Stride, cx);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
        }

        private static void Column(byte[,] rows, int x, int cy, int top, int bottom, byte color)
        {
            // Maps a sample to a row, top value upward: with cy 100, 32767 gives row 0, 0 gives
            // row 49, -32768 gives row 99; long keeps 65536*(cy-1) from overflowing.
            int y0 = (int)((32768L - top) * (cy - 1) / 65535);
            int y1 = (int)((32768L - bottom) * (cy - 1) / 65535);
            for (int y = y0; y <= y1; y++)
                rows[y, x] = color;
        }

        #endregion

        public void Dispose()
        {
            _wave = null;
            // DataLength becomes 0, but PlayableFilename still returns the old path.
            _samples = new short[0];
        }
    }
}
