namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public static class SystLfr
	{
		public enum Frequencies
		{
			F50Hz,
			F60Hz
		}
	}
}
