using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class SmuIsRangingSet : MbrDescriptorSet<SmuIsRanging>
	{
		public SmuIsRangingSet(params SmuIsRanging[] items)
			: base(items)
		{
		}
	}

	public class SmuVsRangingSet : MbrDescriptorSet<SmuVsRanging>
	{
		public SmuVsRangingSet(params SmuVsRanging[] items)
			: base(items)
		{
		}
	}

	public class SmuImRangingSet : MbrDescriptorSet<SmuImRanging>, ISmuImRangingSet
	{
		public SmuImRangingSet(params SmuImRanging[] items)
			: base(items)
		{
		}
	}

	public class SmuVmRangingSet : MbrDescriptorSet<SmuVmRanging>, ISmuVmRangingSet
	{
		public SmuVmRangingSet(params SmuVmRanging[] items)
			: base(items)
		{
		}
	}
}
