using System;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// A FLEX channel: SMU1-6 = 1-6, VSU1/2 = 21/22, VMU1/2 = 23/24, GNDU = 26, PGU1/2 = 27/28; Null = 0.
	public class Channel : IChannel, IComparable
	{
		public static readonly Channel Null = new Channel(0, null);

		private readonly int number;
		private readonly ModuleSlot slot;

		internal Channel(int number, ModuleSlot slot)
		{
			this.number = number;
			this.slot = slot;
		}

		public int Number
		{
			get { return this.number; }
		}

		public ModuleSlot Slot
		{
			get { return this.slot; }
		}

		// The channels of a slot, each of the class of its unit (the GNDU is a plain Channel).
		public static Channel[] FromSlot(ModuleSlot slot)
		{
			int[] numbers = slot.Numbers;
			Channel[] channels = new Channel[numbers.Length];
			for (int i = 0; i < numbers.Length; i++)
			{
				int n = numbers[i];
				channels[i] = n <= 6 ? new SmuChannel(n, slot)
					: n <= 22 ? new VsuChannel(n, slot)
					: n <= 24 ? new VmuChannel(n, slot)
					: n >= 27 ? new SpguChannel(n, slot)
					: new Channel(n, slot);
			}
			return channels;
		}

		public int CompareTo(object obj)
		{
			return this.number.CompareTo(((Channel)obj).number);
		}

		public override bool Equals(object obj)
		{
			Channel other = obj as Channel;
			return other != null && other.number == this.number;
		}

		public override int GetHashCode()
		{
			return this.number;
		}
	}

	public class SmuChannel : Channel
	{
		internal SmuChannel(int number, ModuleSlot slot)
			: base(number, slot)
		{
		}
	}

	public class VsuChannel : Channel
	{
		internal VsuChannel(int number, ModuleSlot slot)
			: base(number, slot)
		{
		}
	}

	public class VmuChannel : Channel
	{
		internal VmuChannel(int number, ModuleSlot slot)
			: base(number, slot)
		{
		}
	}

	public class SpguChannel : Channel
	{
		internal SpguChannel(int number, ModuleSlot slot)
			: base(number, slot)
		{
		}
	}
}
