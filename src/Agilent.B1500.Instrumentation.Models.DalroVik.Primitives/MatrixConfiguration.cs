namespace Agilent.B1500.Instrumentation.Models.DalroVik.Primitives
{
	public class MatrixConfiguration
	{
	}
}
