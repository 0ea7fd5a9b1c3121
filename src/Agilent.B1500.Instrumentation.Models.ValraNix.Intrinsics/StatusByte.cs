namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// IEEE 488.2 status byte.
	public class StatusByte
	{
		private const byte MavBit = 16;
		private const byte EsbBit = 32;

		private readonly byte value;

		public StatusByte(byte value)
		{
			this.value = value;
		}

		public bool Mav
		{
			get { return (this.value & MavBit) != 0; }
		}

		public bool Esb
		{
			get { return (this.value & EsbBit) != 0; }
		}
	}
}
