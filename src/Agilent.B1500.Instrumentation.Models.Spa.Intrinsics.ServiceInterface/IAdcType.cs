using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	public interface IAdcType : IDescriptor
	{
	}

	public interface IAdcTypeSet : IDescriptorSet
	{
	}
}
