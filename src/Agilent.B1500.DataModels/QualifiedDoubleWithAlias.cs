namespace Agilent.B1500.DataModels
{
	// A number shown to the user as its alias, e.g. "OFF" or "----"; nothing in this library reads the alias, so it is not kept.
	public class QualifiedDoubleWithAlias : QualifiedDouble
	{
		public QualifiedDoubleWithAlias(string alias)
			: this(double.NaN, int.MaxValue, 0, new ValidValidityQualifier(), alias)
		{
		}

		public QualifiedDoubleWithAlias(double value, int significantDigits, double resolution, ValidityQualifier validity, string alias)
			: base(value, significantDigits, resolution, validity)
		{
		}
	}
}
