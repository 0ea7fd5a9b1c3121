namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// An instrument error number (as :SYST:ERR? reports it).
	public class ErrorCode
	{
		private readonly int number;

		public ErrorCode(int number)
		{
			this.number = number;
		}

		public int Number
		{
			get { return this.number; }
		}
	}
}
