using System;
using System.Collections.Generic;

namespace Agilent.B1500.DataModels
{
	// Ordered set of data columns, unique by name.
	public class DatumDescriptorSet : IDatumDescriptorSet
	{
		private readonly List<DatumDescriptor> items;

		public DatumDescriptorSet()
		{
			this.items = new List<DatumDescriptor>();
		}

		private DatumDescriptorSet(List<DatumDescriptor> items)
		{
			this.items = new List<DatumDescriptor>(items);
		}

		public void Add(DatumDescriptor item)
		{
			if (this.items.Contains(item))
				throw new ArgumentException("Duplicate data name: " + item.Name);
			this.items.Add(item);
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public DatumDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		public int IndexOf(DatumDescriptor item)
		{
			return this.items.IndexOf(item);
		}

		public DatumDescriptorSet Clone()
		{
			return new DatumDescriptorSet(this.items);
		}
	}
}
