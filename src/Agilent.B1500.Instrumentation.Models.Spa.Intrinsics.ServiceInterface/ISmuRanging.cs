using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	public interface ISmuImRanging : IDescriptor
	{
	}

	public interface ISmuImRangingSet : IDescriptorSet
	{
	}

	public interface ISmuVmRanging : IDescriptor
	{
	}

	public interface ISmuVmRangingSet : IDescriptorSet
	{
	}
}
