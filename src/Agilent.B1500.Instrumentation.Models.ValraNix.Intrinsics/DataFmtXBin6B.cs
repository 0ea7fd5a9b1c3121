using System;
using System.Diagnostics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// One 6-byte data record (FMT 3), most significant byte first:
	//   bits 47-46 A  data origin (DataOrigin)
	//   bits 45-44 B  data type: 0 voltage, 1 current, 2 sampling number, 3 time stamp
	//   bits 43-39 C  range code (IRangeCodes / VRangeCodes)
	//   bits 38-13 D  count, 26-bit two's complement; value = full scale x D / 1 000 000 (sampling number: 1-based index)
	//   bits 12-0  E  status (Status); bits 4-0 carry the channel number
	//   bits 43-6  G  time-stamp count when B = 3, 100 us per count (E is then not a status)
	public struct DataFmtXBin6B
	{
		[Flags]
		public enum Status : uint
		{
			AdcOverflowed = 0x20,
			Oscillated = 0x40,
			ThisComplied = 0x80,
			DataEnded = 0x100,
			OtherComplied = 0x200,
			DataInvalidated = 0x400
		}

		public enum DataOrigin
		{
			// source data: the status does not apply
			Body = 1,
			Measured = 2
		}

		public enum IRangeCodes
		{
			I10pA = 9,
			I100pA = 10,
			I1nA = 11,
			I10nA = 12,
			I100nA = 13,
			I1uA = 14,
			I10uA = 15,
			I100uA = 16,
			I1mA = 17,
			I10mA = 18,
			I100mA = 19,
			I1A = 20
		}

		public enum VRangeCodes
		{
			V2V = 11,
			V20V = 12,
			V40V = 13,
			V100V = 14,
			V200V = 15
		}

		// All zero: no more data.
		public static readonly DataFmtXBin6B Empty = new DataFmtXBin6B(0UL);

		private readonly ulong data;

		public DataFmtXBin6B(byte[] six)
		{
			ulong raw = 0;
			for (int i = 0; i < 6; i++)
			{
				raw = (raw << 8) | six[i];
			}
			this.data = raw;
		}

		public DataFmtXBin6B(ulong raw)
		{
			this.data = raw & 0xFFFFFFFFFFFFUL;
		}

		public ulong Data
		{
			get { return this.data; }
		}

		public uint A
		{
			get { return (uint)(this.data >> 46) & 0x3; }
		}

		public int B
		{
			get { return (int)(this.data >> 44) & 0x3; }
		}

		public int C
		{
			get { return (int)(this.data >> 39) & 0x1F; }
		}

		public ulong D
		{
			get { return (this.data >> 13) & 0x3FFFFFFUL; }
		}

		public uint E
		{
			get { return (uint)this.data & 0x1FFF; }
		}

		public ulong G
		{
			get { return (this.data >> 6) & 0x3FFFFFFFFFUL; }
		}

		public void Dump()
		{
			Debug.WriteLine(string.Format("DataFmtXBin6B {0:X12}: A={1} B={2} C={3} D={4} E={5:X4}", this.data, A, B, C, D, E));
		}
	}
}
