namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	public interface ISpguPortProvider
	{
	}
}
