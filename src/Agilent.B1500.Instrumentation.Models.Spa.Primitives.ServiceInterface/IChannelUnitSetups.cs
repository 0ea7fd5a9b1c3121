using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface IChannelUnitBiasSetup
	{
		IChannelUnit ChannelUnit { get; }

		IResourceDescriptor ResDscr { get; }
	}

	public interface IChannelUnitMonitorSetup
	{
		IChannelUnit ChannelUnit { get; }

		IResourceDescriptor ResDscr { get; }
	}

	public interface IChannelUnitPortSetup
	{
		IResourceDescriptor ResDscr { get; }
	}
}
