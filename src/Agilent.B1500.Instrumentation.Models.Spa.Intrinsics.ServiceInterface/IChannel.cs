namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	public interface IChannel
	{
	}

	public interface ISlot
	{
	}
}
