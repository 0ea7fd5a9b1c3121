namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Kept with the I sweeps (Float for log sweeps); FLEX WI/WSI carry no field for it.
	public enum SweepRangingModes
	{
		Auto,
		Float
	}

	// Staircase voltage sweep: "WV c,mode,r,start,stop,step,icomp[,pcomp]" (mode 1 lin, 2 log, 3 lin double, 4 log double).
	public class Wv : Command
	{
		public Wv()
		{
			this.Channel = Channel.Null;
			this.Mode = SweepMode.LinearSingle;
			this.Ranging = SmuVsRanging.VsAuto;
			this.Step = 101;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SweepMode Mode { get; set; }

		public SmuVsRanging Ranging { get; set; }

		public double Start { get; set; }

		public double Stop { get; set; }

		public int Step { get; set; }

		public double Compliance { get; set; }

		// 0 or NaN: off, not sent.
		public double PowerCompliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("WV", this.Channel.Number, this.Mode.Code, this.Ranging.Code, this.Start, this.Stop, this.Step, this.Compliance, PowerOrNaN(this.PowerCompliance));
		}

		internal static double PowerOrNaN(double powerCompliance)
		{
			return powerCompliance == 0 ? double.NaN : powerCompliance;
		}
	}

	// Staircase current sweep: "WI c,mode,r,start,stop,step,vcomp[,pcomp]".
	public class Wi : Command
	{
		public Wi()
		{
			this.Channel = Channel.Null;
			this.Mode = SweepMode.LinearSingle;
			this.Ranging = SmuIsRanging.IsAuto;
			this.Step = 101;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SweepMode Mode { get; set; }

		public SmuIsRanging Ranging { get; set; }

		public SweepRangingModes RangingMode { get; set; }

		public double Start { get; set; }

		public double Stop { get; set; }

		public int Step { get; set; }

		public double Compliance { get; set; }

		public double PowerCompliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("WI", this.Channel.Number, this.Mode.Code, this.Ranging.Code, this.Start, this.Stop, this.Step, this.Compliance, Wv.PowerOrNaN(this.PowerCompliance));
		}
	}

	// Synchronous voltage sweep: "WSV c,r,start,stop[,icomp[,pcomp]]".
	public class Wsv : Command
	{
		public Wsv()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuVsRanging.VsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuVsRanging Ranging { get; set; }

		public double Start { get; set; }

		public double Stop { get; set; }

		public double Compliance { get; set; }

		public double PowerCompliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("WSV", this.Channel.Number, this.Ranging.Code, this.Start, this.Stop, this.Compliance, Wv.PowerOrNaN(this.PowerCompliance));
		}
	}

	// Synchronous current sweep: "WSI c,r,start,stop[,vcomp[,pcomp]]".
	public class Wsi : Command
	{
		public Wsi()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuIsRanging.IsAuto;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public SmuIsRanging Ranging { get; set; }

		public SweepRangingModes RangingMode { get; set; }

		public double Start { get; set; }

		public double Stop { get; set; }

		public double Compliance { get; set; }

		public double PowerCompliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("WSI", this.Channel.Number, this.Ranging.Code, this.Start, this.Stop, this.Compliance, Wv.PowerOrNaN(this.PowerCompliance));
		}
	}

	// Pulsed voltage sweep: "PWV c,mode,r,base,start,stop,step[,icomp]" (mode 1 single, 3 double).
	public class Pwv : Command
	{
		public Pwv()
		{
			this.Channel = Channel.Null;
			this.Mode = LinearSweepMode.Single;
			this.Ranging = SmuVsRanging.VsAuto;
			this.Step = 101;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public LinearSweepMode Mode { get; set; }

		public SmuVsRanging Ranging { get; set; }

		public double PulseBase { get; set; }

		public double PulsePeakStart { get; set; }

		public double PulsePeakStop { get; set; }

		public int Step { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("PWV", this.Channel.Number, this.Mode.Code, this.Ranging.Code, this.PulseBase, this.PulsePeakStart, this.PulsePeakStop, this.Step, this.Compliance);
		}
	}

	// Pulsed current sweep: "PWI c,mode,r,base,start,stop,step[,vcomp]".
	public class Pwi : Command
	{
		public Pwi()
		{
			this.Channel = Channel.Null;
			this.Mode = LinearSweepMode.Single;
			this.Ranging = SmuIsRanging.IsAuto;
			this.Step = 101;
			this.Compliance = double.NaN;
		}

		public Channel Channel { get; set; }

		public LinearSweepMode Mode { get; set; }

		public SmuIsRanging Ranging { get; set; }

		public double PulseBase { get; set; }

		public double PulsePeakStart { get; set; }

		public double PulsePeakStop { get; set; }

		public int Step { get; set; }

		public double Compliance { get; set; }

		public override string ToCommandString()
		{
			return Compose("PWI", this.Channel.Number, this.Mode.Code, this.Ranging.Code, this.PulseBase, this.PulsePeakStart, this.PulsePeakStop, this.Step, this.Compliance);
		}
	}

	// Sweep abort and post-sweep output: "WM abort,post" (abort Off 1 / On 2; post start 1 / stop 2).
	public class Wm : Command
	{
		public Wm()
		{
			this.AutoSweepAbort = AutoSweepAbortSwitch.Off;
			this.PostSweepOutput = PostSweepOutput.StartValue;
		}

		public AutoSweepAbortSwitch AutoSweepAbort { get; set; }

		public PostSweepOutput PostSweepOutput { get; set; }

		public override string ToCommandString()
		{
			return Compose("WM", this.AutoSweepAbort.Code, this.PostSweepOutput.Code);
		}
	}
}
