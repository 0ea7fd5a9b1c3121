namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Automatic calibration: "CM 0|1".
	public class Cm : Command
	{
		public Cm()
		{
			this.Automatic = true;
		}

		public bool Automatic { get; set; }

		public override string ToCommandString()
		{
			return Compose("CM", this.Automatic ? 1 : 0);
		}
	}

	// Service request enable register: "*SRE n".
	public class Sre : Command
	{
		public class Bits
		{
			public bool Esb { get; set; }
		}

		private readonly Bits enabling = new Bits();

		public Bits Enabling
		{
			get { return this.enabling; }
		}

		public override string ToCommandString()
		{
			return Compose("*SRE", this.enabling.Esb ? 32 : 0);
		}
	}

	// Standard event status enable register: "*ESE n" (command error 32, execution error 16, device-dependent error 8).
	public class Ese : Command
	{
		public class Bits
		{
			public bool Error { get; set; }

			public bool ParameterError { get; set; }

			public bool SyntaxError { get; set; }
		}

		private readonly Bits enabling = new Bits();

		public Bits Enabling
		{
			get { return this.enabling; }
		}

		public override string ToCommandString()
		{
			return Compose("*ESE", (this.enabling.SyntaxError ? 32 : 0) + (this.enabling.ParameterError ? 16 : 0) + (this.enabling.Error ? 8 : 0));
		}
	}
}
