namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Current measurement ranging: "RI c,r" (r: 0 auto, +code limited auto, -code fixed).
	public class Ri : Command
	{
		public Ri()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuImRanging.ImAuto;
		}

		public Channel Channel { get; set; }

		public SmuImRanging Ranging { get; set; }

		public override string ToCommandString()
		{
			return Compose("RI", this.Channel.Number, this.Ranging.Code);
		}
	}

	// Voltage measurement ranging: "RV c,r" (r: 0 auto, +code limited auto, -code fixed).
	public class Rv : Command
	{
		public Rv()
		{
			this.Channel = Channel.Null;
			this.Ranging = SmuVmRanging.VmAuto;
		}

		public Channel Channel { get; set; }

		public SmuVmRanging Ranging { get; set; }

		public override string ToCommandString()
		{
			return Compose("RV", this.Channel.Number, this.Ranging.Code);
		}
	}

	// Current ranging mode: "RM c,1" (auto) or "RM c,2|3,rate" (ceiling / clipping, rate in %).
	public class Rm : Command
	{
		public enum Modes
		{
			Auto = 1,
			Ceiling = 2,
			Clipping = 3
		}

		public Rm()
		{
			this.Channel = Channel.Null;
			this.Mode = Modes.Auto;
			this.Rate = 50;
		}

		public Channel Channel { get; set; }

		public Modes Mode { get; set; }

		public int Rate { get; set; }

		public override string ToCommandString()
		{
			return Compose("RM", this.Channel.Number, (int)this.Mode, this.Mode == Modes.Auto ? double.NaN : this.Rate);
		}
	}
}
