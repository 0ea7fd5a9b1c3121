using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
	// The selector's semiconductor relay: PGOpen opens the PGU path (relay off).
	public static class SemiconductorRelayState
	{
		public static readonly IDescriptor Default = new Descriptor("DEFAULT");
		public static readonly IDescriptor PGOpen = new Descriptor("PG OPEN");
		public static readonly IDescriptorSet Set = new DescriptorSet(Default, PGOpen);

		// The member of Set of the same name, or null.
		public static IDescriptor FindInSet(IDescriptor value)
		{
			return value == null ? null : DescriptorFinder.Find(value.Name, Set);
		}
	}
}
