namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public enum IntegrationType
	{
		Short = 1,
		Medium = 2,
		Long = 3
	}

	// Auto zero: "AZ 0|1".
	public class Az : Command
	{
		public Az()
		{
			this.OffsetCancel = Switch.On;
		}

		public Switch OffsetCancel { get; set; }

		public override string ToCommandString()
		{
			return Compose("AZ", this.OffsetCancel.Code);
		}
	}

	// Integration time mode: "SLI 1|2|3".
	public class Sli : Command
	{
		public Sli()
		{
			this.IntegrationType = IntegrationType.Medium;
		}

		public IntegrationType IntegrationType { get; set; }

		public override string ToCommandString()
		{
			return Compose("SLI", (int)this.IntegrationType);
		}
	}

	// Integration time: "SIT mode,seconds".
	public abstract class Sit : Command
	{
		public static double NPlcToSeconds(int nplc, SystLfr.Frequencies frequency)
		{
			return nplc / (frequency == SystLfr.Frequencies.F60Hz ? 60.0 : 50.0);
		}
	}

	// Short integration: "SIT 1,<Factor x 80 us>".
	public class SitShort : Sit
	{
		public SitShort()
		{
			this.Factor = 1;
		}

		public int Factor { get; set; }

		public override string ToCommandString()
		{
			return Compose("SIT", 1, this.Factor * 80e-6);
		}
	}

	// Long integration: "SIT 2,<seconds>".
	public class SitLong : Sit
	{
		public double IntegrationTime { get; set; }

		public override string ToCommandString()
		{
			return Compose("SIT", 2, this.IntegrationTime);
		}
	}
}
