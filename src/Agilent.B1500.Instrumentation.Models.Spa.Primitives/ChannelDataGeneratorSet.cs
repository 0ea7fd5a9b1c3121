using System.Collections.Generic;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Reads its generators as data columns, in the order added. Generators never end: the measured data decide the end.
	public class ChannelDataGeneratorSet : IChannelDataReader
	{
		private readonly List<ChannelDataGenerator> generators = new List<ChannelDataGenerator>();
		private readonly DatumDescriptorSet datumDscrs = new DatumDescriptorSet();

		// Throws ArgumentException when a generator of the same datum name is already in the set.
		public void Add(ChannelDataGenerator generator)
		{
			this.datumDscrs.Add(generator.DatumDscr);
			this.generators.Add(generator);
		}

		public IDatumDescriptorSet DatumDscrs
		{
			get { return this.datumDscrs; }
		}

		public bool DataEnded
		{
			get { return false; }
		}

		public void ClearDataEnded()
		{
		}

		public int Read(int timeout, IQualifiedDouble[] buffer, int offset)
		{
			for (int i = 0; i < this.generators.Count; i++)
			{
				buffer[offset + i] = this.generators[i].Generate();
			}
			return this.generators.Count;
		}
	}
}
