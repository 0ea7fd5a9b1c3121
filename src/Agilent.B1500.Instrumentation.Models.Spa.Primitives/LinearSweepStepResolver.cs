using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Converts between the point count of a linear sweep and its step width, on the grid of the source resolution.
	public static class LinearSweepStepResolver
	{
		private const int MaxStep = 1001;

		// The signed width between points; step drops to the count the resolution allows when the width would be finer.
		public static IQualifiedDouble CalcStepWidth(IQualifiedDouble start, IQualifiedDouble stop, ref int step)
		{
			double resolution = Math.Max(start.Resolution, stop.Resolution);
			double span = stop.Value - start.Value;
			if (span == 0 || step < 2)
			{
				return new QualifiedDouble(0, int.MaxValue, resolution, new ValidValidityQualifier());
			}
			if (Math.Abs(span) / (step - 1) < resolution)
			{
				step = Math.Max(2, (int)Math.Round(Math.Abs(span) / resolution) + 1);
			}
			return new QualifiedDouble(span / (step - 1), int.MaxValue, resolution, new ValidValidityQualifier());
		}

		// Sets step to the number of points of the given width that fit from start to stop.
		public static void SetStepWidth(IQualifiedDouble width, IQualifiedDouble start, IQualifiedDouble stop, ref int step)
		{
			if (width == null || !(Math.Abs(width.Value) > 0))
			{
				return;
			}
			double count = Math.Floor(Math.Abs(stop.Value - start.Value) / Math.Abs(width.Value) + 1e-9) + 1;
			step = (int)Math.Min(count, MaxStep);
		}

		// Keeps the width when start or stop moves.
		public static void FixStepWidth(IQualifiedDouble width, IQualifiedDouble start, IQualifiedDouble stop, ref int step)
		{
			SetStepWidth(width, start, stop, ref step);
		}
	}
}
