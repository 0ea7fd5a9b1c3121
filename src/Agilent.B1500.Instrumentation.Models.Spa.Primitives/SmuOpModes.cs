using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// What an SMU forces: voltage or current.
	public static class SmuOpModes
	{
		public static readonly IDescriptor VSourceMode = new Descriptor("V");

		public static readonly IDescriptor ISourceMode = new Descriptor("I");

		public static readonly IDescriptorSet SourceModes = new DescriptorSet(VSourceMode, ISourceMode);
	}
}
