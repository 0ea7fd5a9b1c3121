namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface ISmuPrimarySweepSetup
	{
		ISmuDescriptor SmuDscr { get; }

		ISmuSynchronousSweepSetup Synchronous { get; }
	}

	public interface ISmuPrimaryISweepSetup
	{
		ISmuSynchronousISweepSetup Synchronous { get; }
	}

	public interface ISmuPrimaryVSweepSetup
	{
		ISmuSynchronousVSweepSetup Synchronous { get; }
	}

	public interface ISmuSynchronousSweepSetup
	{
		ISmuDescriptor SmuDscr { get; }
	}

	public interface ISmuSynchronousISweepSetup
	{
	}

	public interface ISmuSynchronousVSweepSetup
	{
	}

	public interface ISmuSecondarySweepSetup
	{
		ISmuDescriptor SmuDscr { get; }
	}

	public interface ISmuSecondaryISweepSetup
	{
	}

	public interface ISmuSecondaryVSweepSetup
	{
	}
}
