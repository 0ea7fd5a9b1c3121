namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface IMultiChannelBiasSetup
	{
		IBiasSetupSequence Sequence { get; }
	}

	public interface IMultiChannelMonitorSetup
	{
		IMonitorSetupSequence Sequence { get; }
	}

	public interface IMultiChannelSmuMonitorSetup
	{
		IMonitorSetupSequence Sequence { get; }
	}

	public interface IMultiChannelPortSetup
	{
		IPortSetupSequence Sequence { get; }
	}

	public interface IMultiChannelSpguSetup
	{
		ISpguRunControlSetup RunControl { get; }

		IMultiChannelSpguLoadSetup Load { get; }

		IMultiChannelSpguPulseSetup Pulse { get; }

		IMultiChannelSpguAlwgSetup Alwg { get; }

		IMultiChannelSpguOutputImpedanceSetup OutputImpedance { get; }
	}

	public interface IMultiChannelSpguPulseSetup
	{
		ISpguPulseSetupSequence Sequence { get; }

		bool PulseSwitchCapable { get; }
	}

	public interface IMultiChannelSpguOutputImpedanceSetup
	{
		ISpguOutputImpedanceSetupSequence Sequence { get; }
	}

	public interface IMultiChannelSpguLoadSetup
	{
	}

	public interface IMultiChannelSpguAlwgSetup
	{
	}
}
