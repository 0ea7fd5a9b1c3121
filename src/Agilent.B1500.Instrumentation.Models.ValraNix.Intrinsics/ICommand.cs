using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public interface ICommand : IAsciiCommand
	{
		// The full program message, without terminator.
		string ToCommandString();
	}
}
