namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// DC voltage: "DV c,r,v[,icomp]".
	public class Dv : Command
	{
		public Dv()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuVsRanging.VsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuVsRanging Ranging { get; set; }

		public double Source { get; set; }

		// NaN: not sent (a PGU as DC source has none).
		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("DV", this.Channel.Number, this.Ranging.Code, this.Source, this.Compliance);
		}
	}

	// DC current: "DI c,r,i[,vcomp]".
	public class Di : Command
	{
		public Di()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuIsRanging.IsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuIsRanging Ranging { get; set; }

		public double Source { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("DI", this.Channel.Number, this.Ranging.Code, this.Source, this.Compliance);
		}
	}

	// Pulsed voltage: "PV c,r,base,pulse[,icomp]".
	public class Pv : Command
	{
		public Pv()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuVsRanging.VsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuVsRanging Ranging { get; set; }

		public double PulseBase { get; set; }

		public double PulsePeak { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("PV", this.Channel.Number, this.Ranging.Code, this.PulseBase, this.PulsePeak, this.Compliance);
		}
	}

	// Pulsed current: "PI c,r,base,pulse[,vcomp]".
	public class Pi : Command
	{
		public Pi()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuIsRanging.IsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuIsRanging Ranging { get; set; }

		public double PulseBase { get; set; }

		public double PulsePeak { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("PI", this.Channel.Number, this.Ranging.Code, this.PulseBase, this.PulsePeak, this.Compliance);
		}
	}

	// Sampling voltage source: "MV c,r,base,bias[,icomp]".
	public class Mv : Command
	{
		public Mv()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuVsRanging.VsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuVsRanging Ranging { get; set; }

		public double StepBase { get; set; }

		public double StepPeak { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("MV", this.Channel.Number, this.Ranging.Code, this.StepBase, this.StepPeak, this.Compliance);
		}
	}

	// Sampling current source: "MI c,r,base,bias[,vcomp]".
	public class Mi : Command
	{
		public Mi()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuIsRanging.IsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuIsRanging Ranging { get; set; }

		public double StepBase { get; set; }

		public double StepPeak { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("MI", this.Channel.Number, this.Ranging.Code, this.StepBase, this.StepPeak, this.Compliance);
		}
	}
}
