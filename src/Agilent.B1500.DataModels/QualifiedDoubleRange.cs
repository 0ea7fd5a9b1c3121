namespace Agilent.B1500.DataModels
{
	// The expected span of a data column; callers overwrite MinValue.Value and MaxValue.Value in place.
	public class QualifiedDoubleRange
	{
		private readonly IQualifiedDouble minValue;
		private readonly IQualifiedDouble maxValue;

		public QualifiedDoubleRange()
			: this(new QualifiedDouble(double.NaN), new QualifiedDouble(double.NaN))
		{
		}

		public QualifiedDoubleRange(IQualifiedDouble minValue, IQualifiedDouble maxValue)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
		}

		public IQualifiedDouble MinValue
		{
			get { return this.minValue; }
		}

		public IQualifiedDouble MaxValue
		{
			get { return this.maxValue; }
		}
	}
}
