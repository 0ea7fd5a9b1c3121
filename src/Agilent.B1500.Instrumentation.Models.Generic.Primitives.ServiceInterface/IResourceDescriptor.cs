namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	// The identity of a hardware resource (SMU1, PGU2, ...); compared by value.
	public interface IResourceDescriptor
	{
	}
}
