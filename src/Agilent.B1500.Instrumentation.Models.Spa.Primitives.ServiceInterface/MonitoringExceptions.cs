using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public class IMonitorNotSupportedException : SetupException
	{
		public IMonitorNotSupportedException(string smuName)
			: base(smuName + " cannot measure current.")
		{
		}
	}

	public class HrAdcIntegTimeCoeffOutOfRangeException : SetupException
	{
		public HrAdcIntegTimeCoeffOutOfRangeException(IDescriptor mode, int minCoeff, int maxCoeff)
			: base(string.Format("The {0} integration time coefficient must be {1} to {2}.", mode, minCoeff, maxCoeff))
		{
		}
	}

	public class IvStaircaseSweepMonitoringException : SetupException
	{
		public IvStaircaseSweepMonitoringException()
			: base("A staircase sweep needs at least one monitored channel.")
		{
		}
	}

	public class IvPulseSweepMonitoringException : SetupException
	{
		public IvPulseSweepMonitoringException()
			: base("A pulsed sweep monitors exactly one channel.")
		{
		}
	}

	public class IvPulseBiasedSweepMonitoringException : SetupException
	{
		public IvPulseBiasedSweepMonitoringException()
			: base("A staircase sweep with a pulsed bias monitors exactly one channel.")
		{
		}
	}

	public class IvtSamplingMonitoringException : SetupException
	{
		public IvtSamplingMonitoringException()
			: base("Sampling needs at least one monitored channel.")
		{
		}
	}

	public class SmuHighSpeedLinearSamplingMonitoringException : SetupException
	{
		public SmuHighSpeedLinearSamplingMonitoringException()
			: base("High-speed sampling monitors only one channel.")
		{
		}
	}

	public class IvtSamplingMonitoringTotalOutOfRangeException : SetupException
	{
		public IvtSamplingMonitoringTotalOutOfRangeException(double min, int max)
			: base(string.Format("The total number of monitored data must be {0} to {1}.", min, max))
		{
		}
	}
}
