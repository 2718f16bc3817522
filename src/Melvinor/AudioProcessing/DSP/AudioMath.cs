/*
 * Sample arithmetic and mono resampling for 16-bit audio. AudioMath holds the scalar helpers.
 * SmartResampler uses its private Wave class to read an 8- or 16-bit interleaved buffer into
 * summed mono samples and resample them to the target format; PerformResampling also cuts,
 * filters, fades and normalises the signal. FadeFilter supplies the gain for each sample of the
 * fades.
 */
using System;
using Melvinor.AudioProcessing.Core;

namespace Melvinor.AudioProcessing.DSP
{
    public class AudioMath
    {
        public static double Sgn(double a)
        {
            if (a > 0) return +1;
            if (a < 0) return -1;
            return 0;
        }
        public static double Clamp(double v, double min, double max)
        {
            return Math.Min(Math.Max(v, min), max);
        }
        public static int Clamp(int v, int min, int max)
        {
            return Math.Min(Math.Max(v, min), max);
        }
        /// <summary>
        /// Clamps in double, then the cast to short truncates toward zero.
        /// </summary>
        public static short Clamp(double v, short min, short max)
        {
            return (short)Math.Min(Math.Max(v, min), max);
        }
        /// <summary>
        /// Smooth step 3v² - 2v³: 0 maps to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both ends.
        /// </summary>
        public static double Spline(double v)
        {
            return (3 - (2 * v)) * v * v;
        }
        /// <summary>
        /// Divides by 32767, so 32767 gives 1.0 and -32768 gives slightly less than -1.
        /// </summary>
        public static double Convert(short i)
        {
            return ((double)i) / 32767.0;
        }
        public static short Convert(double d)
        {
            return (short)(d * 32767.0);
        }
        /// <summary>
        /// d of 1 gives 0, 0.5 gives -5000, and 0 or less gives -10000; values above 1 are clamped
        /// to 0.
        /// </summary>
        public static int ToDecibel(double d)
        {
            var ret = (int)((1.0 - d) * -10000);
            return Math.Max(Math.Min(ret, 0), -10000);
        }
        public static int MillisecondsToSamples(int ms, WaveFormDesc wfd)
        {
            // Multiplies in long so a high rate times a long duration cannot overflow before the
            // division; 44100 Hz and 250 ms give 11025.
            return (int)(((long)wfd.frq * (long)ms) / 1000);
        }
        public static int MillisecondsToSamples(int ms, Interop.WinAPI.WAVEFORMAT wf)
        {
            return (int)(((long)wf.nSamplesPerSec * (long)ms) / 1000);
        }
        public static double Blend(double d1, double d2, double a)
        {
            // Linear mix: an a of 1 returns d1, 0 returns d2, and 0.5 returns the midpoint.
            return (d1 - d2) * a + d2;
        }

        /// <summary>
        /// Default format: 44.1 kHz, 16-bit, mono.
        /// </summary>
        public static WaveFormDesc Format = new WaveFormDesc(44100, 16, 1);
    }

    public abstract class SmartResampler
    {
        /// <summary>
        /// Resamples by taking the source sample at the truncated position. With 16000 source
        /// samples and half the rate, wr is 2 and output i takes source sample 2i. Channels are
        /// summed into one value, and samples are written only when the target is 16-bit.
        /// </summary>
        public static byte[] PerformResamplingForVisualisation(Interop.WinAPI.WAVEFORMAT src, Interop.WinAPI.WAVEFORMAT dst, byte[] data)
        {
            // change sample rate and bits per sample value
            var sw = new Wave(src, data);
            int[] sp = new int[sw.cnt];
            for (int i = 0; i < sp.Length; i++)
            {
                int part = sw.GetSampleMono(i);
                sp[i] = part;
            }
            var dw = Wave.FromWave(dst, sp.Length, sw.frq);
            {
                double wr = ((double)sw.cnt / (double)dw.cnt);
                for (int i = 0; i < dw.cnt; i++)
                {
                    double di = i * wr;
                    int s = sp[(int)Math.Min(di, sp.Length - 1)];
                    dw.SetSampleMono(i, s);
                }
            }
            return dw.data;
        }
        public static byte[] PerformResampling(Interop.WinAPI.WAVEFORMAT src, Interop.WinAPI.WAVEFORMAT dst, byte[] data, 
            double gain, double hpfc, int msCutBegin, int msCutEnd, int msFadeIn, int msFadeOut)
        {
            // change sample rate and bits per sample value
            var sw = new Wave(src, data);
            int numSrcSamples = sw.cnt;
            int numCutSkip = 0;
            // Cutting applies only when both bounds are non-negative; at 8000 Hz, 500 to 1500 ms
            // skips 4000 samples and keeps 8000.
            if (msCutBegin >= 0 && msCutEnd >= 0)
            {
                numCutSkip = AudioMath.MillisecondsToSamples(msCutBegin, src);
                int numCutEnd = AudioMath.MillisecondsToSamples(msCutEnd, src);

                if (numCutSkip < 0)
                    numCutSkip = 0;
                if (numCutSkip > sw.cnt)
                    numCutSkip = sw.cnt - 1;

                if (numCutEnd < numCutSkip)
                    numCutEnd = numCutSkip;

                numSrcSamples = numCutEnd - numCutSkip;
            }
            // The length is also bounded by what remains after the skip, so reading i + numCutSkip
            // stays inside the source.
            int[] sp = new int[Math.Min(Math.Min(sw.cnt, numSrcSamples), sw.cnt - numCutSkip)];
            for (int i = 0; i < sp.Length; i++)
            {
                int part = sw.GetSampleMono(i + numCutSkip);
                sp[i] = part;
            }
            var dw = Wave.FromWave(dst, sp.Length, sw.frq);

            // Fading is off only when the requested cut span is longer than the whole source.
            bool enableFading = numSrcSamples <= sw.cnt;

            int mint = int.MaxValue;
            int maxt = int.MinValue;

            // The filter is given the cut samples at the source rate and is indexed at the output
            // rate below.
            FiniteImpulseResponseFilter fir = new FiniteImpulseResponseFilter(sp, sw.frq, dw.frq);

            // down sampled and normalized buffer
            int[] ss = new int[dw.cnt];
            /* first, run filters with fading */
            double ssum = 0;
            int fadeIn = AudioMath.MillisecondsToSamples(msFadeIn, dst);
            int fadeOut = AudioMath.MillisecondsToSamples(msFadeOut, dst);
            // Each fade is clamped to half the output at most, so fade-in and fade-out can meet in
            // the middle but never overlap.
            fadeIn = AudioMath.Clamp(fadeIn, 0, dw.cnt / 2);
            fadeOut = AudioMath.Clamp(fadeOut, 0, dw.cnt / 2);

            FadeFilter ff = new FadeFilter(FadeFilter.FadeSpline, fadeIn, fadeOut, dw.cnt);

            HighPassFilter hpf = new HighPassFilter();

            // First pass: apply the filter, the high-pass step (only when hpfc is positive) and
            // the fade, while recording minimum, maximum and sum for the normalising pass.
            for (int i = 0; i < dw.cnt; i++)
            {
                double part = fir[i];
                if (hpfc > 0)
                {
                    part = hpf.Perform(part, hpfc);
                }
                if (enableFading)
                {
                    part = ff.GetValue(part, i);
                }

                int t = (int)(part);
                if (mint > t) mint = t;
                if (maxt < t) maxt = t;
                ss[i] = t;
                ssum += t;
            }
            int smean = (int)(ssum / dw.cnt);
            // normalize signal
            double dlen = maxt - mint;
            // Scales the peak-to-peak range to gain times the full 16-bit span. With min -1000,
            // max 1000 and gain 0.5, k is about 16.38; a flat signal gives k of 0 and silent
            // output.
            double k = dlen > 0 ? ((gain * 0xFFFF) / dlen) : 0;
            // normalize silence level to mean
            var mint2 = int.MaxValue;
            var maxt2 = int.MinValue;
            for (int i = 0; i < dw.cnt; i++)
            {
                // Subtracting the mean centres the signal before scaling, and the result is
                // clamped to the 16-bit range.
                int t2 = (int)((ss[i] - smean) * k);
                t2 = Math.Max(Math.Min(t2, 0x7fff), -0x8000);
                if (maxt2 < t2) maxt2 = t2;
                if (mint2 > t2) mint2 = t2;
                dw.SetSampleMono(i, t2);
            }
            return dw.data;
        }

        /// <summary>
        /// Minimal view of an interleaved PCM buffer, where cnt counts frames: 4000 bytes of 16-bit
        /// stereo give 1000.
        /// </summary>
        private class Wave
        {
            public int cnt;
            public int frq;
            public int bps;
            public int nch;
            public byte[] data;
            private Wave() { }
            public Wave(Interop.WinAPI.WAVEFORMAT wf, byte[] data)
            {
                this.cnt = data.Length / wf.nChannels / (wf.wBitsPerSample >> 3);
                this.frq = wf.nSamplesPerSec;
                this.bps = wf.wBitsPerSample;
                this.nch = wf.nChannels;
                this.data = data;
            }
            public static Wave FromWave(Interop.WinAPI.WAVEFORMAT wf, int numSrcSamples, int srcFrq)
            {
                var ret = new Wave();
                ret.frq = wf.nSamplesPerSec;
                // Scales the frame count by the rate ratio: 44100 frames converted from 44100 Hz
                // to 8000 Hz give 8000 frames. The buffer is allocated zeroed in the target
                // layout.
                ret.cnt = (int)(((long)numSrcSamples * (long)ret.frq) / srcFrq);
                ret.nch = wf.nChannels;
                ret.bps = wf.wBitsPerSample;
                ret.data = new byte[ret.cnt * ret.nch * (ret.bps >> 3)];
                return ret;
            }
            public int GetSampleMono(int idx)
            {
                // Turns the frame index into a byte offset, then adds the values of all channels
                // together.
                idx *= (nch * (bps >> 3));
                int s = 0;
                switch (bps)
                {
                    case 8:
                        for (int i = 0; i < nch; i++)
                        {
                            // 8-bit data are unsigned and offset by 127, so byte 127 reads as 0
                            // and 255 as 128.
                            s += ((data[idx]) - 127);
                            idx++;
                        }
                        return s;
                    case 16:
                        for (int i = 0; i < nch; i++)
                        {
                            s += ((short)(data[idx] | (data[idx + 1] << 8)));
                            idx += 2;
                        }
                        return s;
                }
                // Any other bit depth reads as silence.
                return 0;
            }
            public void SetSampleMono(int idx, int v)
            {
                idx *= nch * (bps >> 3);
                // Only 16-bit targets are written. The value goes to the first channel, low byte
                // then high byte; other channels keep their zero bytes, and bits above 16 are
                // lost.
                if (bps != 16)
                {
                    return;
                }
                data[idx] = (byte)(v & 0xFF);
                v >>= 8;
                idx++;
                data[idx] = (byte)(v & 0xFF);
            }
        }
    }

    /// <summary>
    /// Computes a gain ramp for the start and end of a buffer of known length, and the FadeFunction
    /// chosen at construction shapes that gain.
    /// </summary>
    public class FadeFilter
    {
        /// <summary>
        /// Any non-positive length, this value included, fails the &gt; 0 tests in GetFadeCoef and
        /// disables that fade.
        /// </summary>
        public const int NO_FADE = -1;
        public delegate double FadeFunction(FadeFilter that, double sample, int ti);
        protected FadeFunction Process;

        public FadeFilter(FadeFunction fade, int fin, int fout, int length)
        {
            this._finEnd = fin;
            this._foutBegin = fout;
            this.length = length;
            var t = length;
            _finEnd_d = Math.Min(t, this._finEnd);
            _foutBegin_d = Math.Min(t, this._foutBegin);
            Process = fade;
        }

        int _finEnd, _foutBegin, length;
        double _finEnd_d, _foutBegin_d;
        private double GetFadeCoef(int ti)
        {
            // Example with length 100 and both fades set to 10: ti 5 gives 0.5, ti 95 gives (100 -
            // 95) / 10 = 0.5, and ti 50 gives 1.
            if (_finEnd > 0 && ti < _finEnd)
            {
                double t = (double)ti;
                double val = t / _finEnd_d;
                return AudioMath.Clamp(val, 0d, 1d);
            }
            else if (_foutBegin > 0 && ti > length - _foutBegin)
            {
                double t = (double)(length - ti);
                double val = t / _foutBegin_d;
                return AudioMath.Clamp(val, 0d, 1d);
            }
            return 1;
        }
        public static double FadeLinear(FadeFilter that, double sample, int ti)
        {
            double t = that.GetFadeCoef(ti);
            return sample * t;
        }
        /// <summary>
        /// Passes the same coefficient through Spline, so the ramp starts and ends smoothly instead
        /// of linearly.
        /// </summary>
        public static double FadeSpline(FadeFilter that, double sample, int ti)
        {
            double t = that.GetFadeCoef(ti);
            t = AudioMath.Spline(t);
            return sample * t;
        }
        public double GetValue(double d, int i)
        {
            return Process(this, d, i);
        }
    }
}
