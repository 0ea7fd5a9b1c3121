using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Sampling timing: "MT hold,interval,count" (seconds, seconds, samples).
	public class Mt : Command
	{
		// Quantises to the instrument's resolution: fine below the boundary, coarse from it on.
		public class ValueTraits
		{
			private readonly double boundary;
			private readonly double fine;
			private readonly double coarse;

			internal ValueTraits(double boundary, double fine, double coarse)
			{
				this.boundary = boundary;
				this.fine = fine;
				this.coarse = coarse;
			}

			public IQualifiedDouble CreateValue(double value)
			{
				double resolution = value < this.boundary ? this.fine : this.coarse;
				double quantised = DoubleConverter.Round(value, resolution);
				return new QualifiedDouble(quantised, int.MaxValue, resolution, new ValidValidityQualifier());
			}
		}

		// Hold: -30 ms..0 in 100 us (high-speed sampling), 0..655.35 s in 10 ms.
		public static readonly ValueTraits BiasHoldTimeTraits = new ValueTraits(0.0, 1e-4, 1e-2);

		// Interval: 60 us..2 ms in 10 us (high-speed sampling), 2 ms..65.534 s in 1 ms.
		public static readonly ValueTraits IntervalTraits = new ValueTraits(HighSpeedLimit, 1e-5, 1e-3);

		private const double HighSpeedLimit = 2e-3;

		public Mt()
		{
			this.Count = 1;
		}

		public double BiasHoldTimeValue { get; set; }

		public double IntervalValue { get; set; }

		public int Count { get; set; }

		public IQualifiedDouble BiasHoldTime
		{
			get { return BiasHoldTimeTraits.CreateValue(this.BiasHoldTimeValue); }
			set { this.BiasHoldTimeValue = value.Value; }
		}

		public IQualifiedDouble Interval
		{
			get { return IntervalTraits.CreateValue(this.IntervalValue); }
			set { this.IntervalValue = value.Value; }
		}

		public bool IsHighSpeedSampling
		{
			get { return this.IntervalValue < HighSpeedLimit; }
		}

		public override string ToCommandString()
		{
			return Compose("MT", this.BiasHoldTime.Value, this.Interval.Value, this.Count);
		}
	}
}
