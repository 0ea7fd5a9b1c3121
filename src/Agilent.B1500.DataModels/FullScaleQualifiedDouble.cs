namespace Agilent.B1500.DataModels
{
	// An exact value without instrument quantisation (typical values, computed limits).
	public class FullScaleQualifiedDouble : QualifiedDouble
	{
		public FullScaleQualifiedDouble(double value)
			: this(value, new ValidValidityQualifier())
		{
		}

		public FullScaleQualifiedDouble(double value, ValidityQualifier validity)
			: base(value, int.MaxValue, 0, validity)
		{
		}
	}
}
