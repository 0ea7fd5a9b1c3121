namespace Agilent.B1500.DataModels
{
	// A number shown to the user as its alias, e.g. "OFF" or "----".
	public class QualifiedDoubleWithAlias : QualifiedDouble
	{
		private readonly string alias;

		public QualifiedDoubleWithAlias(string alias)
			: this(double.NaN, int.MaxValue, 0, new ValidValidityQualifier(), alias)
		{
		}

		public QualifiedDoubleWithAlias(double value, int significantDigits, double resolution, ValidityQualifier validity, string alias)
			: base(value, significantDigits, resolution, validity)
		{
			this.alias = alias;
		}

		public string Alias
		{
			get { return this.alias; }
		}
	}
}
