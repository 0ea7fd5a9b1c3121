using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public enum SpguSource
	{
		Pulse,
		Clear
	}

	public enum SpguSimultaneousSource
	{
		Pulse
	}

	public enum SpguOutputImpedance
	{
		Low,
		R50ohm
	}

	// PGU pulse: "SPG c,1,base,peak,delay,width,leading,trailing,period,count" (V, s);
	// Mode Clear: "SPG c,0" (the PGU idles).
	public class Spg : Command
	{
		private int pulseCount = 1;

		public Spg()
		{
			this.Channel = Channel.Null;
			this.PulseBase = new QualifiedDouble(0.0);
			this.PulsePeak = new QualifiedDouble(0.0);
			this.Delay = new QualifiedDouble(0.0);
			this.Width = new QualifiedDouble(1e-6);
			this.Leading = new QualifiedDouble(1e-7);
			this.Trailing = new QualifiedDouble(1e-7);
			this.Period = new QualifiedDouble(1e-5);
		}

		public Channel Channel { get; set; }

		public SpguSource Mode { get; set; }

		public IQualifiedDouble PulseBase { get; set; }

		public IQualifiedDouble PulsePeak { get; set; }

		public IQualifiedDouble Width { get; set; }

		public IQualifiedDouble Period { get; set; }

		public IQualifiedDouble Leading { get; set; }

		public IQualifiedDouble Trailing { get; set; }

		public IQualifiedDouble Delay { get; set; }

		// Burst count, 1..65535.
		public int PulseCount
		{
			get { return this.pulseCount; }
			set
			{
				if (value < 1 || 65535 < value)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.pulseCount = value;
			}
		}

		// The count as the run control computes it, unchecked.
		public int RelaxedPulseCount
		{
			set { this.pulseCount = value; }
		}

		public override string ToCommandString()
		{
			if (this.Mode == SpguSource.Clear)
			{
				return Compose("SPG", this.Channel.Number, 0);
			}
			return Compose("SPG", this.Channel.Number, 1, this.PulseBase.Value, this.PulsePeak.Value, this.Delay.Value,
				this.Width.Value, this.Leading.Value, this.Trailing.Value, this.Period.Value, this.pulseCount);
		}
	}

	// PGU pulse during a sampling measurement (simultaneous source):
	// "MP c,1,base,peak,delay,width,leading,trailing,period,count", fields as SPG.
	public class Mp : Command
	{
		public Mp()
		{
			this.Channel = Channel.Null;
		}

		public Channel Channel { get; set; }

		public SpguSimultaneousSource Mode { get; set; }

		public IQualifiedDouble PulseBase { get; set; }

		public IQualifiedDouble PulsePeak { get; set; }

		public IQualifiedDouble Delay { get; set; }

		public IQualifiedDouble Width { get; set; }

		public IQualifiedDouble Leading { get; set; }

		public IQualifiedDouble Trailing { get; set; }

		public IQualifiedDouble Period { get; set; }

		public int RelaxedPulseCount { get; set; }

		public override string ToCommandString()
		{
			return Compose("MP", this.Channel.Number, 1, this.PulseBase.Value, this.PulsePeak.Value, this.Delay.Value,
				this.Width.Value, this.Leading.Value, this.Trailing.Value, this.Period.Value, this.RelaxedPulseCount);
		}
	}

	// PGU output impedance: "POR c,m" (m: 0 low, 1 50 ohm).
	public class Por : Command
	{
		public Por()
			: this(SpguOutputImpedance.R50ohm)
		{
		}

		public Por(SpguOutputImpedance impedance)
		{
			this.Impedance = impedance;
			this.Channel = Channel.Null;
		}

		public Channel Channel { get; set; }

		public SpguOutputImpedance Impedance { get; set; }

		public override string ToCommandString()
		{
			return Compose("POR", this.Channel.Number, this.Impedance == SpguOutputImpedance.R50ohm ? 1 : 0);
		}
	}
}
