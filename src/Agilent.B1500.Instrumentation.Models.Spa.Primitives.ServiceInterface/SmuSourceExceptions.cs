namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	// Source and compliance values beyond what the SMU (named by its model) can give.
	public class SmuVSrcOutOfRangeException : SetupException
	{
		public SmuVSrcOutOfRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the source voltage must be within +/-{1} V.", qualifierName, limit))
		{
		}
	}

	public class SmuISrcOutOfRangeException : SetupException
	{
		public SmuISrcOutOfRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the source current must be within +/-{1} A.", qualifierName, limit))
		{
		}
	}

	public class SmuVCmpOutOfRangeException : SetupException
	{
		public SmuVCmpOutOfRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the voltage compliance must be within +/-{1} V.", qualifierName, limit))
		{
		}
	}

	public class SmuICmpOutOfRangeException : SetupException
	{
		public SmuICmpOutOfRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the current compliance must be within +/-{1} A.", qualifierName, limit))
		{
		}
	}

	public class SmuPwrCmpOutOfRangeException : SetupException
	{
		public SmuPwrCmpOutOfRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the power compliance must not exceed {1} W.", qualifierName, limit))
		{
		}
	}

	public class SmuVCmpOutOfPowerRangeException : SetupException
	{
		public SmuVCmpOutOfPowerRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the voltage compliance {1} V is beyond the power range of the source.", qualifierName, limit))
		{
		}
	}

	public class SmuICmpOutOfPowerRangeException : SetupException
	{
		public SmuICmpOutOfPowerRangeException(string qualifierName, double limit)
			: base(string.Format("{0}: the current compliance {1} A is beyond the power range of the source.", qualifierName, limit))
		{
		}
	}

	public class SmuLogSweepPolarityException : SetupException
	{
		public SmuLogSweepPolarityException()
			: base("A log sweep needs a start and a stop of the same sign, neither of them zero.")
		{
		}
	}

	public class SmuPulsedISrcPolarityException : SetupException
	{
		public SmuPulsedISrcPolarityException()
			: base("A current pulse needs a base and a peak of the same polarity.")
		{
		}
	}

	public class SmuSamplingISrcPolarityException : SetupException
	{
		public SmuSamplingISrcPolarityException()
			: base("A current step bias for sampling needs a base and a peak of the same polarity.")
		{
		}
	}
}
