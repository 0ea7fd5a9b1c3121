using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.DalroVik.Primitives
{
	public class MatrixSetupContext : IMatrixSetupContext
	{
		private readonly MatrixConfiguration configuration;

		public MatrixSetupContext(MatrixConfiguration configuration)
		{
			this.configuration = configuration;
		}
	}
}
