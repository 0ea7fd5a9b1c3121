using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public abstract class Slot
	{
	}

	public class ModuleSlot : Slot, ISlot
	{
		// In the order of the UNT? reply: GNDU, SMU1-6, VSU/VMU module, PGU module.
		private static readonly ModuleSlot[] slots =
		{
			new ModuleSlot(26),
			new ModuleSlot(1), new ModuleSlot(2), new ModuleSlot(3), new ModuleSlot(4), new ModuleSlot(5), new ModuleSlot(6),
			new ModuleSlot(21, 22, 23, 24),
			new ModuleSlot(27, 28)
		};

		private readonly int[] numbers;

		private ModuleSlot(params int[] numbers)
		{
			this.numbers = numbers;
		}

		internal int[] Numbers
		{
			get { return this.numbers; }
		}

		public static ModuleSlot[] Enumerate()
		{
			return (ModuleSlot[])slots.Clone();
		}
	}
}
