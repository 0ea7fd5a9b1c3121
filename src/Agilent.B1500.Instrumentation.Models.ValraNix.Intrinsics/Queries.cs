namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class IdnQ : Command
	{
		public override string ToCommandString()
		{
			return "*IDN?";
		}
	}

	public class OpcQ : Command
	{
		public override string ToCommandString()
		{
			return "*OPC?";
		}
	}

	public class SystErrQ : Command
	{
		public override string ToCommandString()
		{
			return ":SYST:ERR?";
		}
	}

	// SCPI: sent before the instrument is put into FLEX.
	public class SystLfrQ : Command
	{
		public override string ToCommandString()
		{
			return ":SYST:LFR?";
		}
	}

	public class CmdQ : Command
	{
		public override string ToCommandString()
		{
			return "CMD?";
		}
	}

	public class UntQ : Command
	{
		public override string ToCommandString()
		{
			return "UNT?";
		}
	}

	public class RmdQ : Command
	{
		private readonly int count;

		public RmdQ(int count)
		{
			this.count = count;
		}

		public override string ToCommandString()
		{
			return Compose("RMD?", this.count);
		}
	}
}
