// Stand-in for the instrument bus: raised when a bus operation runs out of time.
using System;

namespace Agilent.B1500.Instrumentation.Bus.ServiceInterface
{
	public class TimeoutException : Exception
	{
		public TimeoutException(string message)
			: base(message)
		{
		}
	}
}
