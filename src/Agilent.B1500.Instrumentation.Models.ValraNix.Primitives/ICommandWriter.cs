/*
 * Contract for sending commands, either written at once, optionally with an int timeout, or held
 * in a queue that can be reset, opened, closed and flushed.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	public interface ICommandWriter {
		void Write(ICommand command);
		void Write(ICommand command, int timeout);
		void ResetQueue();
		void OpenQueue();
		void CloseQueue();
		void FlushQueue();
		bool Enqueue(ICommand command);
	}
}
