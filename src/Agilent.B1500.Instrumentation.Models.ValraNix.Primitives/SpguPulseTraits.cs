using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	// The PGU's pulse parameters, quantised to its resolution (which grows with the magnitude).
	public static class SpguPulseTraits
	{
		// Base and peak voltage, -40 V to 40 V.
		public static readonly ValueTraits PulseTraits = new ValueTraits(new[] { 20, 4e-3 }, new[] { 40, 1e-2 });

		// Delay 0 to 10 s.
		public static readonly ValueTraits DelayTraits = CreateTimingTraits();

		// Width 1 us to 9.99 s.
		public static readonly ValueTraits WidthTraits = CreateTimingTraits();

		// Leading and trailing time, 100 ns to 10 ms.
		public static readonly ValueTraits TransitionTraits = new ValueTraits(new[] { 1e-6, 1e-9 }, new[] { 1e-5, 1e-8 }, new[] { 1e-4, 1e-7 }, new[] { 1e-3, 1e-6 }, new[] { 1e-2, 1e-5 });

		// Period 2 us to 10 s.
		public static readonly ValueTraits PeriodTraits = CreateTimingTraits();

		private static ValueTraits CreateTimingTraits()
		{
			return new ValueTraits(new[] { 1e-4, 1e-7 }, new[] { 1e-3, 1e-6 }, new[] { 1e-2, 1e-5 }, new[] { 1e-1, 1e-4 }, new[] { 1, 1e-3 }, new[] { 10, 1e-2 });
		}

		public class ValueTraits : ResolutionTable
		{
			internal ValueTraits(params double[][] rows)
				: base(rows)
			{
			}

			public IQualifiedDouble CreateValue(double value)
			{
				double resolution = this.ResolutionOf(value);
				return new QualifiedDouble(DoubleConverter.Round(value, resolution), int.MaxValue, resolution, new ValidValidityQualifier());
			}
		}
	}
}
