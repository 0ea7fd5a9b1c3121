using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Whether a sweep goes on, or stops at the first abnormal reading (compliance, overflow, oscillation).
	public static class SweepStopCriterion
	{
		public static readonly IDescriptor None = new Descriptor("NONE");

		public static readonly IDescriptor StopAnyAbnormal = new Descriptor("AT ANY ABNORM");
	}
}
