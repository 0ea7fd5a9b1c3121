using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class PostSamplingOutput : MbrDescriptor
	{
		public static readonly PostSamplingOutput SourceValue = new PostSamplingOutput("SOURCE");
		public static readonly IDescriptorSet Set = new MbrDescriptorSet(SourceValue);

		private PostSamplingOutput(string name)
			: base(name)
		{
		}
	}

	public class SamplingStepMode : MbrDescriptor
	{
		public static readonly SamplingStepMode Sequential = new SamplingStepMode("SEQUENTIAL");
		public static readonly SamplingStepMode Simultaneous = new SamplingStepMode("SIMULTANEOUS");
		public static readonly MbrDescriptorSet<SamplingStepMode> Set = new MbrDescriptorSet<SamplingStepMode>(Sequential, Simultaneous);

		private SamplingStepMode(string name)
			: base(name)
		{
		}
	}

	// Only linear sampling is offered.
	public class SmuSamplingMode : MbrDescriptor
	{
		public static readonly SmuSamplingMode Linear = new SmuSamplingMode("LINEAR");
		public static readonly IDescriptorSet Set = new MbrDescriptorSet(Linear);

		private SmuSamplingMode(string name)
			: base(name)
		{
		}
	}
}
