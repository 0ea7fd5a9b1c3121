using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Numbers the data rows 1, 2, 3, ...
	[Serializable]
	public class IndexDataGenerator : ChannelDataGenerator
	{
		private int index;

		public IndexDataGenerator(DatumDescriptor datumDscr)
			: base(datumDscr)
		{
		}

		public static DatumDescriptor CreateDatum(string name, int minimum, int maximum)
		{
			QualifiedDoubleRange range = new QualifiedDoubleRange(new IntegralQualifiedDouble(minimum), new IntegralQualifiedDouble(maximum));
			return new DatumDescriptor(name, null, PhysicalUnit.None, range);
		}

		public override IQualifiedDouble Generate()
		{
			return new IntegralQualifiedDouble(++this.index);
		}
	}
}
