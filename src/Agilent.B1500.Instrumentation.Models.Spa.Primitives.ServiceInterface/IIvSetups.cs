namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface IIvSweepSourceSetup
	{
		IPrimaryIvSweepSetup Primary { get; }

		ISecondaryIvSweepSetup Secondary { get; }
	}

	public interface IPrimaryIvSweepSetup
	{
		ISmuPrimarySweepSetup Sweep { get; }

		ISmuPrimaryISweepSetup ISweep { get; }

		ISmuPrimaryVSweepSetup VSweep { get; }
	}

	public interface ISecondaryIvSweepSetup
	{
		ISmuSecondarySweepSetup Sweep { get; }

		ISmuSecondaryISweepSetup ISweep { get; }

		ISmuSecondaryVSweepSetup VSweep { get; }
	}

	public interface IPostOutputSetup
	{
	}

	public interface IIvSweepMonitorSetup : IMultiChannelSmuMonitorSetup
	{
	}

	public interface IIvtSamplingMonitorSetup : IMultiChannelSmuMonitorSetup
	{
	}

	public interface IIvSweepTimingSetup
	{
	}

	public interface ISmuSamplingSetup
	{
	}

	public interface IWaitTimeSetup
	{
	}
}
