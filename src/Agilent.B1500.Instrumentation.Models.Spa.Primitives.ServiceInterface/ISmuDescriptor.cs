using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface ISmuDescriptor : IResourceDescriptor
	{
		ISmuQualifier Qualifier { get; }
	}

	public interface ISmuDescriptorSet
	{
	}

	public interface ISmuQualifier
	{
	}
}
