/*
 * Resamples integer samples between two rates: the indexer maps a destination position to source
 * positions by the rate ratio, then returns a linearly interpolated sample or, when the rates
 * differ, the signal's average over the source span that one destination sample covers.
 */
using System;

namespace Melvinor.AudioProcessing.DSP
{
	public class FiniteImpulseResponseFilter
	{
		public FiniteImpulseResponseFilter(int[] data, int srcFrq, int dstFrq)
		{
			sf = srcFrq;
			df = dstFrq;

			// Both fields are double, so this divides without truncation; 44100 to 22050 gives 2.
			ratio = sf/df;

			this.data = data;
		}

		private int[] data;

		private double sf;
		private double df;
		private double ratio;

		private double Sample(double pos)
		{
			// The index is clamped to zero, and from the last index onward the last sample is
			// returned without interpolation.
			int i = (int)pos;
			if (i < 0)
			{
				i = 0;
			}
			int j = i + 1;
			if (i >= data.Length || j >= data.Length)
			{
				i = data.Length - 1;
				j = data.Length - 1;
				return data[(int)i];
			}

			double diff = pos - i;

			double d1 = data[(int)i];
			double d2 = data[(int)j];

			double weighted = d1*(1 - diff) + d2*diff;
	
			return weighted;
		}

		public double this[double targetPos]
		{
			get
			{
				if (ratio != 1d)
				{
					double halfAvg = 0.5;
					// Ratio 2, target 3 gives the window 5 to 7; the area is summed as trapezoids
					// per source step and divided by the width 2.
					double left = (targetPos - halfAvg)*ratio; 
					double right = (targetPos + halfAvg)*ratio;

					
					int srcLeft;
					int srcRight;

					double leftCoef = Math.Ceiling(left) - left; 

					double rightCoef = right - Math.Floor(right);
					
					srcLeft = (int) Math.Ceiling(left);
					srcRight = (int) Math.Floor(right);

					if (srcLeft > srcRight)
					{
						return (Sample(left) + Sample(right)) / 2.0;
					}

					var fLeft = Sample(srcLeft);

					var sum =  ( Sample(left) + fLeft ) / 2.0 * leftCoef;

					for (; srcLeft < srcRight; srcLeft++)
					{
						double fRight = Sample(srcLeft + 1);
						sum += (fLeft + fRight)/2.0;
						fLeft = fRight;
					}

					sum += (fLeft + Sample(right))/2.0 * rightCoef;

					sum /= right - left;

					return sum;
				}
				else
				{
					return Sample(targetPos);
				}
			}
		}

	}
}
