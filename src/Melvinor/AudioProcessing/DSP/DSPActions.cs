using System;
using Melvinor.AudioProcessing.Core;

namespace Melvinor.AudioProcessing.DSP
{
    /// <summary>
    /// Base for DSP Actions
    /// </summary>
    public abstract class DSPActions : Actions
    {
        protected DSPActions() : base()
        {
        }

        /// <summary>
        /// extracts subarray from audio data
        /// </summary>
        public class Cut : ArrayDataAction<Int16>
        {
            /// <summary>
            /// Keeps the samples from _cutBegin up to _cutEnd, or up to the end of the input when
            /// that comes first.
            /// </summary>
            private int _cutEnd;
            private int _cutBegin;

            /// <summary>
            /// Constructs cutter
            /// </summary>
            /// <param name="cb">Cut size</param>
            /// <param name="ce">Sat data's end</param>
            public Cut(int cb, int ce)
            {
                _cutBegin = cb;
                _cutEnd = ce;
            }

            /// <summary>
            /// Perform cut
            /// </summary>
            public override object Data
            {
                get
                { return base.Data; }
                set
                {
                    // The cut happens when Data is assigned; the getter only returns the stored
                    // result.
                    Int16[] inData = (Int16[]) value;

                    // The length is the smaller of the requested span and what remains after the
                    // begin offset. Example: begin 100, end 500 and a 300-sample input give 200
                    // samples, input[100..299].
                    data = new Int16[Math.Min(_cutEnd - _cutBegin, inData.Length - _cutBegin)];
                    // try to copy sound (MIDI is little bit longer then sound)
                    Array.Copy(inData, _cutBegin, data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// Shifts bits in samples 
        /// </summary>
        public class BitsShifter : Filter<short>
        {
            private const int MIN_SHIFT = -16;
            private const int MAX_SHIFT = 16;
            private int _shift;

            /// <summary>
            /// Constructs shifter with specified shifting (from -16 to 16)
            /// </summary>
            /// <param name="shift"></param>
            public BitsShifter(int shift)
            {
                // Out-of-range shifts are clamped to -16..16, so 20 becomes 16.
                _shift = Math.Min(Math.Max(shift, MIN_SHIFT), MAX_SHIFT);
            }

            /// <summary>
            /// Performs change of sound data before calling <see cref="DataAction{T}.Data"/> 
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            public override short[] Perform(Int16[] data)
            {
                // Works on a clone, so the caller's array is left unchanged.
                Int16[] res = (Int16[]) data.Clone();
                // A positive shift moves bits right and lowers the level, a negative one moves
                // them left, and zero returns an unchanged copy.
                if (_shift > 0)
                {
                    ShiftRight(res, _shift);
                }
                else if (_shift < 0)
                {
                    ShiftLeft(res, -_shift);
                }
                return res;
            }

            /// <summary>
            /// Shifts Int16 samples left
            /// </summary>
            /// <param name="dta">data to shift</param>
            /// <param name="sh">shift amount in bits</param>
            public static void ShiftLeft(Int16[] dta, int sh)
            {
                for (int i = 0; i < dta.Length; i++)
                {
                    // The result is cut back to 16 bits, so bits moved past bit 15 are lost and
                    // the sign can change; a shift of 16 leaves 0.
                    dta[i] <<= sh;
                }
            }

            /// <summary>
            /// Shifts int16 samples right
            /// </summary>
            /// <param name="dta">data to shift</param>
            /// <param name="sh">shift amount in bits</param>
            public static void ShiftRight(Int16[] dta, int sh)
            {
                for (int i = 0; i < dta.Length; i++)
                {
                    // An arithmetic shift keeps the sign: -1000 >> 2 gives -250, and a shift of 16
                    // leaves 0 or -1.
                    dta[i] >>= sh;
                }
            }
        }

        /// <summary>
        /// Fades audio (if needed) through specified fading function
        /// </summary>
        public class Fade : Filter<Int16>
        {
            /// <summary>
            /// Fade function. 
            /// </summary>
            /// <param name="that"></param>
            /// <param name="sample"></param>
            /// <param name="ti"></param>
            /// <returns></returns>
            public delegate Int16 FadeFunction(Fade that, Int16 sample, int ti);

            /// <summary>
            /// GetFadeCoef only acts on fade lengths above zero, so zero or NO_FADE turns that side
            /// off.
            /// </summary>
            public const int NO_FADE = -1;
            protected FadeFunction Process;
            private int _finEnd;
            private int _foutBegin;
            /// <summary>
            /// These copies are limited to the array length and are set in Perform before any
            /// sample is processed.
            /// </summary>
            private double _finEnd_d;
            private double _foutBegin_d;

            public Fade(FadeFunction fade, int fin, int fout)
            {
                _finEnd = fin;
                _foutBegin = fout;
                Process = fade;
            }

            /// <summary>
            /// calculates fade coefficient
            /// </summary>
            /// <param name="ti"></param>
            /// <returns></returns>
            public double GetFadeCoef(int ti)
            {
                // Fade-in is tested first, so where the two fade regions overlap the fade-in ramp
                // wins. Example: fade-in 100 and ti 25 give 0.25.
                if ((_finEnd > 0) && (ti < _finEnd))
                    return AudioMath.Clamp(ti/_finEnd_d, 0d, 1d);
                // Reads the data field, so this is only valid while Perform is running. Example:
                // length 1000, fade-out 100 and ti 950 give 50/100 = 0.5.
                if ((_foutBegin > 0) && (ti > data.Length - _foutBegin))
                    return AudioMath.Clamp((data.Length - ti)/_foutBegin_d, 0d, 1d);
                return 1d;
            }

            /// <summary>
            /// Performs linear fade
            /// </summary>
            /// <param name="that"></param>
            /// <param name="sample"></param>
            /// <param name="ti"></param>
            /// <returns></returns>
            public static Int16 FadeLinear(Fade that, Int16 sample, int ti)
            {
                double k = that.GetFadeCoef(ti);
                // k lies in 0..1, so the clamp only guards the Int16 limits.
                return AudioMath.Clamp(sample*k, Int16.MinValue, Int16.MaxValue);
            }

            /// <summary>
            /// Performs spline-based fade
            /// </summary>
            /// <param name="that"></param>
            /// <param name="sample"></param>
            /// <param name="ti"></param>
            /// <returns></returns>
            public static Int16 FadeSpline(Fade that, Int16 sample, int ti)
            {
                double k = that.GetFadeCoef(ti);
                k = AudioMath.Spline(k);
                return AudioMath.Clamp(sample*k, Int16.MinValue, Int16.MaxValue);
            }

            /// <summary>
            /// Performs fading of array
            /// </summary>
            /// <param name="org"></param>
            /// <returns></returns>
            public override Int16[] Perform(Int16[] org)
            {
                Int16[] res = (Int16[]) org.Clone();
                // With no fade function, the result is a plain copy.
                if (Process != null)
                {
                    // This must be set before the loop, because GetFadeCoef measures the fade-out
                    // region from data.Length.
                    data = res;
                    Double l = res.Length;
                    _finEnd_d = Math.Min(l, _finEnd);
                    _foutBegin_d = Math.Min(l, _foutBegin);
                    for (int i = 0; i < res.Length; i++)
                    {
                        res[i] = Process(this, res[i], i);
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Performs gain operation (lower of higher signal)
        /// </summary>
        public class Gain : Filter<Int16>
        {
            public Gain(float gain)
            {
                _gain = gain;
            }

            // gain
            private float _gain = 0.7f;

            /// <summary>
            /// Performs signal amplification
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            public override short[] Perform(short[] data)
            {
                Int16[] r = (Int16[]) data.Clone();
                for (int i = 0; i < data.Length; i++)
                {
                    // Saturates instead of wrapping: 20000 with gain 2 gives 32767.
                    r[i] = (Int16) Math.Max(Math.Min((float) data[i]*_gain, 32767f), -32768f);
                }
                return r;
            }
        }

        /// <summary>
        /// Performs clipping over a signal
        /// </summary>
        public class Clamp : Filter<Int16>
        {
            // floor 
            private Int16 _min;
            // cell
            private Int16 _max;

            public Clamp(Int16 min, Int16 max)
            {
                _min = min;
                _max = max;
            }

            /// <summary>
            /// Performs clipping
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            public override Int16[] Perform(Int16[] data)
            {
                Int16[] r = (Int16[]) data.Clone();
                for (int i = 0; i < data.Length; i++)
                {
                    // Max is applied last, so if min exceeds max, every sample becomes min.
                    r[i] = Math.Max(Math.Min(data[i], _max), _min);
                }
                return r;
            }
        }

        /// <summary>
        /// Performs gaining on signal and normalizes it. Adjust average value to zero line
        /// </summary>
        public class NormalizedGain : Filter<Int16>
        {
            public NormalizedGain(float gain)
            {
                _gain = gain;
            }

            // gain
            private float _gain = 0.7f;

            /// <summary>
            /// Performs processing
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            public override short[] Perform(short[] data)
            {
                int minV = Int32.MinValue, maxV = Int32.MaxValue;
                Int16[] r = (Int16[]) data.Clone();
                int i;
                // search for envelope
                for (i = 0; i < data.Length; i++)
                {
                    // After this loop, minV holds the largest sample and maxV the smallest.
                    if (r[i] > minV) minV = r[i];
                    if (r[i] < maxV) maxV = r[i];
                }
                // straighten signal
                Int16 mid = (Int16) ((minV + maxV)/2);
                // sp is the peak-to-peak span. A constant signal gives 0, which makes g 0 and the
                // output all zeros.
                float sp = (minV - maxV);
                // 65535 - amplitude from -32767 to 32767

                float g = sp > 0 ? (_gain*65535)/sp : 0;

                for (i = 0; i < data.Length; i++)
                {
                    // Example: samples from -1000 to 3000 with gain 0.7 give mid 1000, span 4000
                    // and g about 11.47, so 3000 maps to about 22937 and -1000 to about -22937.
                    Int32 v = (Int32) (g*(data[i] - mid));
                    r[i] = (Int16) Math.Max(Math.Min(v, 32767), -32768);
                }
                return r;
            }
        }

        /// <summary>
        /// Performs selfloop making at the end of the audio
        /// </summary>
        public class SelfLoop : Filter<Int16>
        {
            private int _fs;

            /// <summary>
            /// Constructs object with specified fade size
            /// </summary>
            /// <param name="fadesize"></param>
            public SelfLoop(int fadesize)
            {
                _fs = fadesize;
            }

            /// <summary>
            /// Performs processing
            /// </summary>
            /// <param name="org"></param>
            /// <returns></returns>
            public override Int16[] Perform(Int16[] org)
            {
                int len = org.Length;
                // The crossfade never takes more than half the input. Example: length 1000 and
                // fade size 200 give an 800-sample output with c = 100.
                int fadesize = Math.Min(_fs, len/2);

                //now we can combine
                int nl = len - fadesize;
                // Only half the fade size is blended at each end; an odd size rounds down, and 0
                // leaves the copy unblended.
                int c = fadesize/2;
                Int16[] r = new Int16[nl];
                for (int i = 0; i < nl; i++)
                {
                    r[i] = org[i];
                }
                // The first c and last c samples of the shortened output are blended with each
                // other in opposite directions. Values are read from org, so writes to r never
                // feed later blends.
                for (int i = 0; i < c; i++)
                {
                    // k rises from 0 to (c-1)/c and never reaches 1.
                    Double k = ((Double) i)/((Double) c);
                    k = AudioMath.Spline(k);
                    Double r1 = AudioMath.Convert(org[i]);
                    Double r2 = AudioMath.Convert(org[nl - c + i]);
                    Double rr1 = AudioMath.Blend(r1, r2, k);
                    Double rr2 = AudioMath.Blend(r2, r1, k);
                    r[i] = AudioMath.Convert(rr1);
                    r[nl - c + i] = AudioMath.Convert(rr2);
                }
                return r;
            }
        }

        /// <summary>
        /// Resamples data up and done up to predefined rate
        /// </summary>
        public class Resample : ArrayDataAction<double>
        {
            private WaveFormDesc format;

            public Resample(WaveFormDesc f)
            {
                format = f;
            }
        }

        /// <summary>
        /// Test action
        /// </summary>
        public class Test : ArrayDataAction<Double>
        {
            public override object Data
            {
                get { return data; }
                set
                {
                    Double[] inData = (Double[]) value;
                    data = new Double[inData.Length];
                    for (int i = 0; i < inData.Length; i++)
                    {
                        double v = Math.Abs(inData[i]);
                        var f = inData[i];


                        // Keeps the sign and raises the magnitude to the power 0.1: 0.5 becomes
                        // about 0.933 and 0.01 about 0.631.
                        data[i] = (Math.Pow(v, 0.1))*AudioMath.Sgn(f);
                    }
                }
            }

            public Test() : base()
            {
            }
        }
    }
}
