using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface ISpguVBiasSetup
	{
		IResourceDescriptor SpguDscr { get; }

		ISpguBiasSetup Bias { get; }

		ISpguVPulseBiasSetup PulseBias { get; }

		ISpguVAlwgBiasSetup AlwgBias { get; }
	}

	public interface ISpguBiasSetup
	{
	}

	public interface ISpguVPulseBiasSetup
	{
	}

	public interface ISpguVAlwgBiasSetup
	{
	}

	public interface ISpguPulseSetup
	{
		IResourceDescriptor SpguDscr { get; }

		ISpguPulseSourceSetup Primary { get; }

		ISpguPulseSourceSetup Secondary { get; }

		ISpguPulseSwitchSetup PulseSwitch { get; }
	}

	public interface ISpguPulseSwitchSetup
	{
	}

	public interface ISpguPulseSourceSetup
	{
		bool Enabled { get; }
	}

	public interface ISpguPortSetup
	{
		IResourceDescriptor SpguDscr { get; }
	}

	public interface ISpguOutputImpedanceSetup
	{
		IResourceDescriptor SpguDscr { get; }
	}

	public interface ISpguRunControlSetup
	{
		ISpguRunModeSetup Effective { get; set; }

		ISpguContinuousRunModeSetup Continuous { get; }

		ISpguBurstRunModeSetup Burst { get; }

		ISpguDurationRunModeSetup Duration { get; }
	}

	public interface ISpguRunModeSetup
	{
	}

	public interface ISpguContinuousRunModeSetup
	{
	}

	public interface ISpguBurstRunModeSetup
	{
	}

	public interface ISpguDurationRunModeSetup
	{
	}
}
