namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Abort
	public class Ab : Command
	{
		public override string ToCommandString()
		{
			return "AB";
		}
	}

	// Clear the output data buffer
	public class Bc : Command
	{
		public override string ToCommandString()
		{
			return "BC";
		}
	}

	// Execute the measurement
	public class Xe : Command
	{
		public override string ToCommandString()
		{
			return "XE";
		}
	}

	public class Cls : Command
	{
		public override string ToCommandString()
		{
			return "*CLS";
		}
	}

	public class Rst : Command
	{
		public override string ToCommandString()
		{
			return "*RST";
		}
	}

	// Enter FLEX
	public class Us : Command
	{
		public override string ToCommandString()
		{
			return "US";
		}
	}

	// Leave FLEX for page (SCPI) control
	public class Page : Command
	{
		public override string ToCommandString()
		{
			return ":PAGE";
		}
	}

	// Reset the time stamp
	public class Tsr : Command
	{
		public override string ToCommandString()
		{
			return "TSR";
		}
	}

	// Clear the sampling sources
	public class Mcc : Command
	{
		public override string ToCommandString()
		{
			return "MCC";
		}
	}

	// Sampling without automatic abort
	public class Msc : Command
	{
		public override string ToCommandString()
		{
			return "MSC 1";
		}
	}

	// Start the PGU outputs
	public class Srp : Command
	{
		public override string ToCommandString()
		{
			return "SRP";
		}
	}

	// Stop the PGU outputs
	public class Spp : Command
	{
		public override string ToCommandString()
		{
			return "SPP";
		}
	}
}
