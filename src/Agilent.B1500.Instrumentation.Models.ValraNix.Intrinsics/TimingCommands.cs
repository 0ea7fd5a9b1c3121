using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Sweep timing: "WT hold,delay" (seconds).
	public class Wt : Command
	{
		private IQualifiedDouble holdTime = new QualifiedDouble(0.0);
		private IQualifiedDouble delayTime = new QualifiedDouble(0.0);

		// The getters hand out copies; null sets 0.
		public IQualifiedDouble HoldTime
		{
			get { return (IQualifiedDouble)this.holdTime.Clone(); }
			set { this.holdTime = Copy(value); }
		}

		public IQualifiedDouble DelayTime
		{
			get { return (IQualifiedDouble)this.delayTime.Clone(); }
			set { this.delayTime = Copy(value); }
		}

		public override string ToCommandString()
		{
			return Compose("WT", this.holdTime.Value, this.delayTime.Value);
		}

		internal static IQualifiedDouble Copy(IQualifiedDouble value)
		{
			return value == null ? new QualifiedDouble(0.0) : (IQualifiedDouble)value.Clone();
		}
	}

	// Pulse timing: "PT hold,width,period" (seconds).
	public class Pt : Command
	{
		private IQualifiedDouble holdTime = new QualifiedDouble(0.0);
		private IQualifiedDouble duration = new QualifiedDouble(0.0);
		private IQualifiedDouble period = new QualifiedDouble(0.0);

		// The getters hand out copies: a caller edits one and assigns it back.
		public IQualifiedDouble HoldTime
		{
			get { return (IQualifiedDouble)this.holdTime.Clone(); }
			set { this.holdTime = Wt.Copy(value); }
		}

		public IQualifiedDouble Duration
		{
			get { return (IQualifiedDouble)this.duration.Clone(); }
			set { this.duration = Wt.Copy(value); }
		}

		public IQualifiedDouble Period
		{
			get { return (IQualifiedDouble)this.period.Clone(); }
			set { this.period = Wt.Copy(value); }
		}

		public double DurationValue
		{
			set { this.duration = new QualifiedDouble(value); }
		}

		public double PeriodValue
		{
			set { this.period = new QualifiedDouble(value); }
		}

		public override string ToCommandString()
		{
			return Compose("PT", this.holdTime.Value, this.duration.Value, this.period.Value);
		}
	}
}
