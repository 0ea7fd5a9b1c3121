using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// State of the low terminal: the 4155C/4156C grounds it.
	public class LowStateSwitch : MbrDescriptor
	{
		public static readonly LowStateSwitch Grounded = new LowStateSwitch("GROUNDED");
		public static readonly IDescriptorSet GroundedSingleton = new MbrDescriptorSet(Grounded);

		private LowStateSwitch(string name)
			: base(name)
		{
		}
	}

	// Series resistor: the 4155C/4156C has none.
	public class Resistor : MbrDescriptor
	{
		public static readonly Resistor R0Ohm = new Resistor("0OHM");
		public static readonly IDescriptorSet SetR0Ohm = new MbrDescriptorSet(R0Ohm);

		private Resistor(string name)
			: base(name)
		{
		}
	}
}
