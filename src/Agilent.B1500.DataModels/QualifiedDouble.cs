namespace Agilent.B1500.DataModels
{
	// A mutable number with its quantisation: int.MaxValue digits means "not digit-limited", resolution is the step.
	public class QualifiedDouble : IQualifiedDouble
	{
		private double value;
		private readonly int significantDigits;
		private readonly double resolution;
		private readonly ValidityQualifier validity;

		public QualifiedDouble(double value)
			: this(value, int.MaxValue, 0, new ValidValidityQualifier())
		{
		}

		public QualifiedDouble(double value, int significantDigits, double resolution, ValidityQualifier validity)
		{
			this.value = value;
			this.significantDigits = significantDigits;
			this.resolution = resolution;
			this.validity = validity;
		}

		public virtual double Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public virtual int SignificantDigits
		{
			get { return this.significantDigits; }
		}

		public virtual double Resolution
		{
			get { return this.resolution; }
		}

		public ValidityQualifier Validity
		{
			get { return this.validity; }
		}

		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
