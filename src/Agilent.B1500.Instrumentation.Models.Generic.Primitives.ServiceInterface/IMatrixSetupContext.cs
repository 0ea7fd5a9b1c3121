namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	public interface IMatrixSetupContext
	{
	}
}
