namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface ISelectorController
	{
	}

	public interface ISelectorSemiconductorRelaySetup
	{
	}
}
