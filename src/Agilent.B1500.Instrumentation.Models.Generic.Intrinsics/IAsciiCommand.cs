namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
	public interface IAsciiCommand
	{
		// The command header without parameters, e.g. "WV" or ":SYST:ERR?".
		string PeekMnemonic();
	}
}
