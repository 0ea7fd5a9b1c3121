namespace Agilent.B1500.DataModels
{
	// Describes one output-data column by its name, so a bare name finds the full descriptor.
	// Nothing in this library reads a column's label, unit or range, so they are not kept.
	public class DatumDescriptor : Descriptor
	{
		public DatumDescriptor()
		{
		}

		public DatumDescriptor(string name)
			: base(name)
		{
		}

		public DatumDescriptor(string name, string label, PhysicalUnit unit, QualifiedDoubleRange range)
			: base(name)
		{
		}
	}
}
