using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
	// An ordered set of the static members of an intrinsic descriptor class.
	public class MbrDescriptorSet : DescriptorSet
	{
		public MbrDescriptorSet(params IDescriptor[] items)
			: base(items)
		{
		}
	}
}
