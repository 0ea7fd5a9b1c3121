using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.DalroVik.Primitives
{
	// This library drives no switching matrix, so nothing reads its configuration.
	public class MatrixSetupContext : IMatrixSetupContext
	{
		public MatrixSetupContext(MatrixConfiguration configuration)
		{
		}
	}
}
