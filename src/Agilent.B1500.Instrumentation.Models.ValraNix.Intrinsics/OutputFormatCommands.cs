namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Data output format: "FMT f,m".
	public class Fmt : Command
	{
		public enum Formats
		{
			// 6-byte binary records (DataFmtXBin6B)
			Asc6B = 3
		}

		public enum Modes
		{
			Local = 0,
			// the same records, sampling measurement (a sampling-number record leads each point)
			XBin6BSt = 1
		}

		public Fmt()
		{
			this.Format = Formats.Asc6B;
		}

		public Formats Format { get; set; }

		public Modes Mode { get; set; }

		public override string ToCommandString()
		{
			return Compose("FMT", (int)this.Format, (int)this.Mode);
		}
	}

	// Time stamp: "TSC 0|1".
	public class Tsc : Command
	{
		public Tsc()
		{
			this.TimeStamp = Switch.Off;
		}

		public Switch TimeStamp { get; set; }

		public override string ToCommandString()
		{
			return Compose("TSC", this.TimeStamp.Code);
		}
	}
}
