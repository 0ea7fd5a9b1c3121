namespace Agilent.B1500.DataModels
{
	// Describes one output-data column; two descriptors with the same name are equal, so a bare name finds the full descriptor.
	public class DatumDescriptor
	{
		private readonly string name;
		private readonly string label;
		private readonly PhysicalUnit unit;
		private readonly QualifiedDoubleRange range;

		public DatumDescriptor()
			: this(string.Empty)
		{
		}

		public DatumDescriptor(string name)
			: this(name, null, PhysicalUnit.Voltage, null)
		{
		}

		public DatumDescriptor(string name, string label, PhysicalUnit unit, QualifiedDoubleRange range)
		{
			this.name = name;
			this.label = label;
			this.unit = unit;
			this.range = range;
		}

		public string Name
		{
			get { return this.name; }
		}

		public string Label
		{
			get { return this.label; }
		}

		public PhysicalUnit Unit
		{
			get { return this.unit; }
		}

		public QualifiedDoubleRange Range
		{
			get { return this.range; }
		}

		public override bool Equals(object obj)
		{
			DatumDescriptor other = obj as DatumDescriptor;
			return other != null && other.name == this.name;
		}

		public override int GetHashCode()
		{
			return this.name.GetHashCode();
		}
	}
}
