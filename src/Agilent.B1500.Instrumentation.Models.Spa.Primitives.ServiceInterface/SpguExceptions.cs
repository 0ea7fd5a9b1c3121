namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	// PGU pulse parameters out of range; spguVName names the PGU output.
	public class SpguPulseCountOutOfRangeException : SetupException
	{
		public SpguPulseCountOutOfRangeException(int min, int max)
			: base(string.Format("The PGU pulse count must be {0} to {1}.", min, max))
		{
		}
	}

	public class SpguPulsePeriodOutOfRangeException : SetupException
	{
		public SpguPulsePeriodOutOfRangeException(double min, double max)
			: base(string.Format("The PGU pulse period must be {0} to {1} s.", min, max))
		{
		}
	}

	public class SpguPulseSourcePulseBaseOutOfRangeException : SetupException
	{
		public SpguPulseSourcePulseBaseOutOfRangeException(double min, double max, string spguVName)
			: base(string.Format("{2}: the pulse base must be {0} to {1} V.", min, max, spguVName))
		{
		}
	}

	public class SpguPulseSourcePulsePeakOutOfRangeException : SetupException
	{
		public SpguPulseSourcePulsePeakOutOfRangeException(double min, double max, string spguVName)
			: base(string.Format("{2}: the pulse peak must be {0} to {1} V.", min, max, spguVName))
		{
		}
	}

	public class SpguPulseSourceDelayOutOfRangeException : SetupException
	{
		public SpguPulseSourceDelayOutOfRangeException(double min, double max, string spguVName)
			: base(string.Format("{2}: the pulse delay must be {0} to {1} s.", min, max, spguVName))
		{
		}
	}

	public class SpguPulseSourceWidthOutOfRangeException : SetupException
	{
		public SpguPulseSourceWidthOutOfRangeException(double min, double max, string spguVName)
			: base(string.Format("{2}: the pulse width must be {0} to {1} s.", min, max, spguVName))
		{
		}
	}

	public class SpguPulseSourceLeadingOutOfRangeException : SetupException
	{
		public SpguPulseSourceLeadingOutOfRangeException(double min, double max, string spguVName)
			: base(string.Format("{2}: the leading time must be {0} to {1} s.", min, max, spguVName))
		{
		}
	}

	public class SpguPulseSourceTrailingOutOfRangeException : SetupException
	{
		public SpguPulseSourceTrailingOutOfRangeException(double min, double max, string spguVName)
			: base(string.Format("{2}: the trailing time must be {0} to {1} s.", min, max, spguVName))
		{
		}
	}

	public class SpguPulseSourceLeadingLongerThanWidthException : SetupException
	{
		public SpguPulseSourceLeadingLongerThanWidthException(string spguVName)
			: base(spguVName + ": the leading time is longer than the pulse width.")
		{
		}
	}

	public class SpguPulseSourceProtrudingPulseException : SetupException
	{
		public SpguPulseSourceProtrudingPulseException(string spguVName)
			: base(spguVName + ": the pulse (delay, width and transitions) does not fit in the period.")
		{
		}
	}
}
