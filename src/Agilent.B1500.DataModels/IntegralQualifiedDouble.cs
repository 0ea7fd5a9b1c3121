namespace Agilent.B1500.DataModels
{
	// A count; NaN is accepted for "not applicable".
	public class IntegralQualifiedDouble : QualifiedDouble
	{
		public IntegralQualifiedDouble(double value)
			: this(value, new ValidValidityQualifier())
		{
		}

		public IntegralQualifiedDouble(double value, ValidityQualifier validity)
			: base(value, int.MaxValue, 1, validity)
		{
		}
	}
}
