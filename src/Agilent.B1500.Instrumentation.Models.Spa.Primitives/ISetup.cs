namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	public interface ISetup
	{
	}

	public interface ISetupContext
	{
		IControlUnitIO Cuio { get; }
	}

	public interface IControlUnitIO
	{
	}
}
