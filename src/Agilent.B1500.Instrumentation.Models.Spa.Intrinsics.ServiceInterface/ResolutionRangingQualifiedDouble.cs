using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	// A value whose resolution is that of the range auto ranging would pick for it.
	public class ResolutionRangingQualifiedDouble : QualifiedDouble
	{
		private readonly ResolutionTable table;

		public ResolutionRangingQualifiedDouble(ResolutionTable table, double value)
			: base(value, int.MaxValue, 0, new ValidValidityQualifier())
		{
			this.table = table;
		}

		public override double Resolution
		{
			get { return this.table.ResolutionOf(this.Value); }
		}
	}
}
