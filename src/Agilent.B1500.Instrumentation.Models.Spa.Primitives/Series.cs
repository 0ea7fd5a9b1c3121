using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// The scale a sweep places its points on.
	public abstract class Series : Descriptor
	{
		protected Series(string name)
			: base(name)
		{
		}
	}

	public class LinearSeries : Series
	{
		internal LinearSeries()
			: base("LINEAR")
		{
		}

		// The index-th of count (>= 2) points evenly spaced from start to stop.
		public static double Sample(double start, double stop, int count, int index)
		{
			return start + (stop - start) * index / (count - 1);
		}
	}

	// A log scale with a fixed number of points per decade.
	public class ExponentialSeries : Series
	{
		private const int MaxSampleCount = 1001;

		private readonly int pointsPerDecade;

		internal ExponentialSeries(int pointsPerDecade)
			: base("LOG" + pointsPerDecade)
		{
			this.pointsPerDecade = pointsPerDecade;
		}

		// The index-th of count (>= 2) points spaced by equal ratios from start to stop (same sign, not zero).
		public static double Sample(double start, double stop, int count, int index)
		{
			return start * Math.Pow(stop / start, (double)index / (count - 1));
		}

		// The number of points from start to stop; 1 while start and stop do not span a log sweep.
		public int CalcSampleCount(double start, double stop)
		{
			if (start * stop <= 0)
			{
				return 1;
			}
			double count = Math.Round(this.pointsPerDecade * Math.Abs(Math.Log10(stop / start))) + 1;
			return (int)Math.Min(count, MaxSampleCount);
		}
	}

	public class SeriesSet : DescriptorSet
	{
		internal SeriesSet(params Series[] items)
			: base(items)
		{
		}
	}
}
