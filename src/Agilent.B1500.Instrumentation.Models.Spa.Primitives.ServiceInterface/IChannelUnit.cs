using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	public interface IChannelUnit
	{
		IChannel Channel { get; }

		ISlot Slot { get; }
	}

	public interface IChannelUnitCollection
	{
		IChannelUnit this[int index] { get; }
	}

	public interface IChannelUnitSequence
	{
	}
}
