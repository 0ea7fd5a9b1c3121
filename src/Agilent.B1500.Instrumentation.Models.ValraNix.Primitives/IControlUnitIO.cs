/*
 * Joins the Spa control-unit IO contract with the command writer and response reader, adding a
 * line frequency and Close, Clear, Reset, ClearBuffer, ClearError, WriteAb and wait members.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

	public interface IControlUnitIO: Spa.Primitives.IControlUnitIO, ICommandWriter, IResponseReader {
		SystLfr.Frequencies LineFrequency { get; }
		void Close();
		void Clear();
		void Reset();
		void ClearBuffer();
		void ClearError();
		/// <summary>
		/// Takes a TimeSpan, unlike the int timeouts of the inherited read and write members.
		/// </summary>
		bool WaitForIssue(TimeSpan timeout);
		void WriteAb();
		void ThrowPseudoTimeoutException();
	}
}
