using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface ISmuBiasSetup
	{
	}

	public interface ISmuIBiasSetup
	{
	}

	public interface ISmuVBiasSetup
	{
	}

	public interface ISmuIvBiasSetup
	{
		ISmuDescriptor SmuDscr { get; }

		ISmuBiasSetup Bias { get; }

		ISmuIBiasSetup IBias { get; }

		ISmuVBiasSetup VBias { get; }
	}

	public interface ISmuMonitorSetup
	{
		IAdcType AdcType { get; set; }

		IAdcTypeSet AdcTypes { get; }
	}

	public interface ISmuIMonitorSetup
	{
		ISmuImRanging Ranging { get; set; }

		ISmuImRangingSet Rangings { get; }
	}

	public interface ISmuVMonitorSetup
	{
		ISmuVmRanging Ranging { get; set; }

		ISmuVmRangingSet Rangings { get; }
	}

	public interface ISmuIvMonitorSetup
	{
		ISmuDescriptor SmuDscr { get; }

		ISmuMonitorSetup Monitor { get; }

		bool Mutable { get; }

		ISmuIMonitorSetup IMonitor { get; }

		ISmuVMonitorSetup VMonitor { get; }
	}

	public interface ISmuPulseSetup
	{
		ISmuDescriptor SmuDscr { get; }
	}

	public interface ISmuIPulseSetup
	{
	}

	public interface ISmuVPulseSetup
	{
	}

	public interface ISmuIvPulseSetup
	{
		ISmuPulseSetup Pulse { get; }

		ISmuIPulseSetup IPulse { get; }

		ISmuVPulseSetup VPulse { get; }
	}

	public interface ISmuPortSetup
	{
		ISmuDescriptor SmuDscr { get; }
	}
}
