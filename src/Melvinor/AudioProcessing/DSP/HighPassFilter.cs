using System;

namespace Melvinor.AudioProcessing.DSP
{
    /// <summary>
    /// High-pass filter class
    /// 
    /// why:
    /// state = (1 - coef) * state + coef * sample; 
    /// The above formula is a 1st-order low-pass filter.
    /// 
    /// So for high-pass filter output is input minus 1st-order low-pass filter. 
    /// </summary>
    public class HighPassFilter
    {
		private double state = Double.NaN;
        public const double DefaultCoef = 0.002;
		private bool init = false;

        public int Perform(int sample, double coef)
		{
			if (!init) 
			{
				init = true;
				// Seeding with the first sample makes the first output zero, so the output does
				// not start with a jump.
				state = sample;
			}
            // Subtracts the low-pass value from before this sample is mixed in.
            int outSample = sample - (int)Math.Round(state);
            state = (1 - coef) * state + coef * sample;
            return outSample;
        }

        public double Perform(double sample, double coef)
        {
            if (!init)
            {
                init = true;
                state = sample;
            }
            double outSample = sample - state;
            state = (1 - coef) * state + coef * sample;
            return outSample;
        }
    }
}
