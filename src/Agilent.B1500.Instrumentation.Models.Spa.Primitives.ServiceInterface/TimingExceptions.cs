namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	// Sweep, pulse and sampling timing out of the instrument's ranges (seconds).
	public class SmuSweepDelayTimeOutOfRangeException : SetupException
	{
		public SmuSweepDelayTimeOutOfRangeException(double min, double max)
			: base(string.Format("The sweep delay time must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SmuSweepHoldTimeOutOfRangeException : SetupException
	{
		public SmuSweepHoldTimeOutOfRangeException(double min, double max)
			: base(string.Format("The sweep hold time must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SmuPulsePeriodOutOfRangeException : SetupException
	{
		public SmuPulsePeriodOutOfRangeException(double min, double max)
			: base(string.Format("The SMU pulse period must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SmuPulseWidthOutOfRangeException : SetupException
	{
		public SmuPulseWidthOutOfRangeException(double min, double max)
			: base(string.Format("The SMU pulse width must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SmuPulseDutyCycleOutOfRangeException : SetupException
	{
		public SmuPulseDutyCycleOutOfRangeException(double minDuty)
			: base(string.Format("The SMU pulse period must exceed the pulse width by at least {0} s.", minDuty))
		{
		}
	}

	public class SmuSamplingIntervalOutOfRangeException : SetupException
	{
		public SmuSamplingIntervalOutOfRangeException(double min, double max)
			: base(string.Format("The sampling interval must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SmuSamplingIntervalOutOfRangeForModeException : SetupException
	{
		public SmuSamplingIntervalOutOfRangeForModeException(double min, double max, string mode)
			: base(string.Format("The sampling interval must be {0} to {1} s in {2} sampling.", min, max, mode))
		{
		}
	}

	public class SmuSamplingHoldTimeOutOfRangeException : SetupException
	{
		public SmuSamplingHoldTimeOutOfRangeException(double min, double max)
			: base(string.Format("The sampling hold time must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SmuHighSpeedLinearSamplingHoldTimeOutOfRangeException : SetupException
	{
		public SmuHighSpeedLinearSamplingHoldTimeOutOfRangeException(double min, double max, double intervalThreshold)
			: base(string.Format("With an interval below {2} s the sampling hold time must be {0} to {1} s.", min, max, intervalThreshold))
		{
		}
	}

	public class SmuNormalLinearSamplingHoldTimeOutOfRangeException : SetupException
	{
		public SmuNormalLinearSamplingHoldTimeOutOfRangeException(double min, double max, double intervalThreshold)
			: base(string.Format("With an interval of {2} s or more the sampling hold time must be {0} to {1} s.", min, max, intervalThreshold))
		{
		}
	}

	public class SmuSamplingCountOutOfRangeException : SetupException
	{
		public SmuSamplingCountOutOfRangeException(int min, int max, string mode)
			: base(string.Format("The number of samples must be {0} to {1} in {2} sampling.", min, max, mode))
		{
		}
	}

	public class SmuSamplingBaseHoldTimeNotAvailableException : SetupException
	{
		public SmuSamplingBaseHoldTimeNotAvailableException()
			: base("A base hold time other than 0 is not available for sampling.")
		{
		}
	}
}
