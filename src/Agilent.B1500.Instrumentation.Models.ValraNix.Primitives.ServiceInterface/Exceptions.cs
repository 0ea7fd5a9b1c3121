using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface
{
	// Instrument errors 524 and 597.
	public class InterlockOpenException : SetupException
	{
		public InterlockOpenException()
			: base("The interlock circuit is open.")
		{
		}
	}

	// Instrument error 568.
	public class SpguPulseParametersInconsistentRangeException : SetupException
	{
		public SpguPulseParametersInconsistentRangeException(GenericSetupException inner)
			: base("The PGU pulse parameters are set in inconsistent ranges.", inner)
		{
		}
	}

	public class VsuInvalidICompException : SetupException
	{
		public VsuInvalidICompException()
			: base("The VSU current compliance is fixed.")
		{
		}
	}

	public class VsuInvalidPowerCompException : SetupException
	{
		public VsuInvalidPowerCompException()
			: base("The VSU has no power compliance.")
		{
		}
	}

	public class SmuICmpOutOfRangeForVPulseException : SetupException
	{
		public SmuICmpOutOfRangeForVPulseException(double vpp, double limitedCompliance)
			: base("The current compliance must be at least " + limitedCompliance + " A for a " + vpp + " V pulse.")
		{
		}
	}

	public class SmuVCmpOutOfRangeForIPulseException : SetupException
	{
		public SmuVCmpOutOfRangeForIPulseException()
			: base("The voltage compliance is out of range for the current pulse.")
		{
		}
	}

	public class SpguOutputImpedanceModeOutOfOptionsException : SetupException
	{
		public SpguOutputImpedanceModeOutOfOptionsException(IDescriptor value, IDescriptorSet options, string spguName)
			: base(spguName + ": output impedance " + value + " is not one of the options.")
		{
		}
	}

	public class SpguPulseWindowOutOfRangeException : SetupException
	{
		public SpguPulseWindowOutOfRangeException(double min, double max, string spguName)
			: base(spguName + ": the pulse amplitude must be within " + min + " to " + max + " V.")
		{
		}
	}

	public class TooSmallStepWidthForPrimarySweepException : SetupException
	{
		public TooSmallStepWidthForPrimarySweepException()
			: base("The primary sweep step is smaller than the source resolution.")
		{
		}
	}

	public class TooSmallStepWidthForSyncSweepException : SetupException
	{
		public TooSmallStepWidthForSyncSweepException()
			: base("The synchronous sweep step is smaller than the source resolution.")
		{
		}
	}
}
