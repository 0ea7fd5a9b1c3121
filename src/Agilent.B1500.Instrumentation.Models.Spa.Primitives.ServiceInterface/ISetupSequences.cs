namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface IBiasSetupSequence
	{
		IChannelUnitBiasSetup this[int index] { get; }
	}

	public interface IMonitorSetupSequence
	{
		IChannelUnitMonitorSetup this[int index] { get; }
	}

	public interface IPortSetupSequence
	{
		IChannelUnitPortSetup this[int index] { get; }
	}

	public interface ISpguOutputImpedanceSetupSequence
	{
		ISpguOutputImpedanceSetup this[int index] { get; }
	}

	public interface ISpguPulseSetupSequence
	{
		ISpguPulseSetup this[int index] { get; }
	}
}
