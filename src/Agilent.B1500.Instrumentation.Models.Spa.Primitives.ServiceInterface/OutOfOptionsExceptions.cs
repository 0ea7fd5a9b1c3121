using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public class BiasRetentionOutOfOptionsException : SetupException
	{
		public BiasRetentionOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("Bias retention " + NotAmong(value, options))
		{
		}
	}

	public class PostOutputOutOfOptionsException : SetupException
	{
		public PostOutputOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("Post output " + NotAmong(value, options))
		{
		}
	}

	public class SmuSweepStopConditionOutOfOptionsException : SetupException
	{
		public SmuSweepStopConditionOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("Sweep stop condition " + NotAmong(value, options))
		{
		}
	}

	public class SmuSamplingModeOutOfOptionsException : SetupException
	{
		public SmuSamplingModeOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("Sampling mode " + NotAmong(value, options))
		{
		}
	}

	public class SmuSamplingStepModeOutOfOptionsException : SetupException
	{
		public SmuSamplingStepModeOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("Sampling step mode " + NotAmong(value, options))
		{
		}
	}

	public class SelectorSemiconductorRelayOutOfOptionsException : SetupException
	{
		public SelectorSemiconductorRelayOutOfOptionsException(string channel, IDescriptor value, IDescriptorSet options)
			: base("Selector " + channel + " semiconductor relay state " + NotAmong(value, options))
		{
		}
	}

	public class SmuImRangeOutOfOptionsException : SetupException
	{
		public SmuImRangeOutOfOptionsException(string smuName, IDescriptor value, IDescriptorSet options)
			: base(smuName + ": I measurement range " + NotAmong(value, options))
		{
		}
	}

	public class SmuImRangeRatingOutOfOptionsException : SetupException
	{
		public SmuImRangeRatingOutOfOptionsException(string smuName, IDescriptor value, IDescriptorSet options)
			: base(smuName + ": I measurement range rating " + NotAmong(value, options))
		{
		}
	}

	public class SmuImRangingModeOutOfOptionsException : SetupException
	{
		public SmuImRangingModeOutOfOptionsException(string smuName, IDescriptor value, IDescriptorSet options)
			: base(smuName + ": I measurement ranging mode " + NotAmong(value, options))
		{
		}
	}

	public class SmuVmRangeOutOfOptionsException : SetupException
	{
		public SmuVmRangeOutOfOptionsException(string smuName, IDescriptor value, IDescriptorSet options)
			: base(smuName + ": V measurement range " + NotAmong(value, options))
		{
		}
	}

	public class SmuVmRangingModeOutOfOptionsException : SetupException
	{
		public SmuVmRangingModeOutOfOptionsException(string smuName, IDescriptor value, IDescriptorSet options)
			: base(smuName + ": V measurement ranging mode " + NotAmong(value, options))
		{
		}
	}

	public class SpguPulseTypeOutOfOptionsException : SetupException
	{
		public SpguPulseTypeOutOfOptionsException(IDescriptor value, IDescriptorSet options, string spguVName)
			: base(spguVName + ": pulse type " + NotAmong(value, options))
		{
		}
	}
}
