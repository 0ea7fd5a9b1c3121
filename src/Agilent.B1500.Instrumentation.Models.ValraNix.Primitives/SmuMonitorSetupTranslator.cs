/*
 * Turns monitor range text into descriptors: TranslateVmRange looks the string up in
 * SmuRanging.VBoundary and TranslateImRange in SmuRanging.IBoundary, each through FindInSet.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuMonitorSetupTranslator : ISmuMonitorSetupTranslator
	{
		public IDescriptor TranslateVmRange(string value)
		{
			return SmuRanging.VBoundary.FindInSet(value);
		}

		public IDescriptor TranslateImRange(string value)
		{
			return SmuRanging.IBoundary.FindInSet(value);
		}
	}
}
