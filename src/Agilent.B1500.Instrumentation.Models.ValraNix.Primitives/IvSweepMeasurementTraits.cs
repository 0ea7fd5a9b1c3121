using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	// Limits of a staircase sweep measurement as a whole.
	public static class IvSweepMeasurementTraits
	{
		// Primary points times secondary steps: 1001 points of VAR1 by 128 steps of VAR2.
		private const int MaxMonitoringTotal = 128128;

		public static void AssertInRange(int primarySampleCount, int secondaryCount)
		{
			if ((long)primarySampleCount * secondaryCount > MaxMonitoringTotal)
			{
				throw new IvtSamplingMonitoringTotalOutOfRangeException(1.0, MaxMonitoringTotal);
			}
		}
	}
}
