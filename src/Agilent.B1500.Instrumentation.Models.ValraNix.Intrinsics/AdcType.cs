using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// The 4155C/4156C measures with its high resolution ADC only.
	public class AdcType : MbrDescriptor, IAdcType
	{
		public static readonly AdcType HrAdc = new AdcType("HR ADC");
		public static readonly IAdcTypeSet Set = new AdcTypeSet(HrAdc);

		private AdcType(string name)
			: base(name)
		{
		}

		private class AdcTypeSet : MbrDescriptorSet, IAdcTypeSet
		{
			public AdcTypeSet(params AdcType[] items)
				: base(items)
			{
			}
		}
	}
}
