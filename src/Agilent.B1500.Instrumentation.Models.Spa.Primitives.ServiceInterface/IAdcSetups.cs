using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface IAdcSetup
	{
		IHrAdcSetup HrAdc { get; }

		IHsAdcSetup HsAdc { get; }
	}

	public interface IHrAdcSetup
	{
		IDescriptor AutoZeroSwitch { get; set; }

		IDescriptorSet AutoZeroSwitches { get; }

		IHrAdcAutoIntegTimeSetup Auto { get; }

		IHrAdcManualIntegTimeSetup Manual { get; }

		IHrAdcPlcIntegTimeSetup Plc { get; }
	}

	public interface IHrAdcIntegTimeSetup
	{
	}

	public interface IHrAdcAutoIntegTimeSetup
	{
	}

	public interface IHrAdcManualIntegTimeSetup
	{
	}

	public interface IHrAdcPlcIntegTimeSetup
	{
	}

	public interface IHsAdcSetup
	{
		IHsAdcAutoAveragingSetup Auto { get; }

		IHsAdcManualAveragingSetup Manual { get; }

		IHsAdcPlcAveragingSetup Plc { get; }

		IHsAdcTimeAveragingSetup Time { get; }
	}

	public interface IHsAdcAveragingSetup
	{
	}

	public interface IHsAdcAutoAveragingSetup
	{
	}

	public interface IHsAdcManualAveragingSetup
	{
	}

	public interface IHsAdcPlcAveragingSetup
	{
	}

	public interface IHsAdcTimeAveragingSetup
	{
	}
}
