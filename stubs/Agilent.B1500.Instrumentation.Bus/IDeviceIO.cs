// Stand-in for the instrument bus: the GPIB/VISA session to a 4155/4156, as ControlUnitIO uses it.
using System;

namespace Agilent.B1500.Instrumentation.Bus
{
	public interface IDeviceIO
	{
		event SrqEventHandler SrqAsserted;

		// Milliseconds; 0 means no time limit.
		int Timeout { get; set; }

		string ListSeparator { get; set; }

		void Write(string message);

		int ReadAsInt();

		string ReadAsString();

		string[] ReadListAsStringArray();

		// Returns fewer than count bytes when the reply ends first.
		byte[] ReadAsByteArray(int count);

		byte ReadStatusByte();

		void Clear();

		void ClearReadBuffer();

		void Close();

		// Always throws Bus.ServiceInterface.TimeoutException.
		void ThrowTimeoutException();
	}
}
