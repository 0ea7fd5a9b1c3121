namespace Agilent.B1500.DataModels
{
	// Description holds the status letters that qualify a reading, e.g. "CT".
	public class ValidityQualifier
	{
		private readonly bool valid;
		private readonly string description;

		public ValidityQualifier(bool valid)
			: this(valid, string.Empty)
		{
		}

		public ValidityQualifier(bool valid, string description)
		{
			this.valid = valid;
			this.description = description;
		}

		public bool Valid
		{
			get { return this.valid; }
		}

		public string Description
		{
			get { return this.description; }
		}
	}

	public class ValidValidityQualifier : ValidityQualifier
	{
		public ValidValidityQualifier()
			: base(true)
		{
		}
	}

	public class InvalidValidityQualifier : ValidityQualifier
	{
		public InvalidValidityQualifier()
			: base(false)
		{
		}
	}
}
