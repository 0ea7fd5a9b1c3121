using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	// The PGU's pulse parameters, quantised to its resolution (which grows with the magnitude).
	public static class SpguPulseTraits
	{
		// Base and peak voltage, -40 V to 40 V.
		public static readonly ValueTraits PulseTraits = new ValueTraits(20, 4e-3, 40, 1e-2);

		// Delay 0 to 10 s.
		public static readonly ValueTraits DelayTraits = CreateTimingTraits();

		// Width 1 us to 9.99 s.
		public static readonly ValueTraits WidthTraits = CreateTimingTraits();

		// Leading and trailing time, 100 ns to 10 ms.
		public static readonly ValueTraits TransitionTraits = new ValueTraits(1e-6, 1e-9, 1e-5, 1e-8, 1e-4, 1e-7, 1e-3, 1e-6, 1e-2, 1e-5);

		// Period 2 us to 10 s.
		public static readonly ValueTraits PeriodTraits = CreateTimingTraits();

		private static ValueTraits CreateTimingTraits()
		{
			return new ValueTraits(1e-4, 1e-7, 1e-3, 1e-6, 1e-2, 1e-5, 1e-1, 1e-4, 1, 1e-3, 10, 1e-2);
		}

		public class ValueTraits
		{
			// Pairs of (largest magnitude, resolution), in ascending order.
			private readonly double[] rows;

			internal ValueTraits(params double[] rows)
			{
				this.rows = rows;
			}

			public IQualifiedDouble CreateValue(double value)
			{
				int i = 0;
				while (i + 2 < this.rows.Length && Math.Abs(value) > this.rows[i])
				{
					i += 2;
				}
				double resolution = this.rows[i + 1];
				double quantised = Math.Round(value / resolution, MidpointRounding.AwayFromZero) * resolution;
				return new QualifiedDouble(quantised, int.MaxValue, resolution, new ValidValidityQualifier());
			}
		}
	}
}
