// Stand-in for the instrument bus: the service request the instrument raises.
using System;

namespace Agilent.B1500.Instrumentation.Bus
{
	public delegate void SrqEventHandler(object sender, SrqEventArgs args);

	public class SrqEventArgs : EventArgs
	{
		private readonly byte statusByte;

		public SrqEventArgs(byte statusByte)
		{
			this.statusByte = statusByte;
		}

		public byte StatusByte
		{
			get { return this.statusByte; }
		}
	}
}
