using System.Collections.Generic;

namespace Agilent.B1500.DataModels
{
	public class DescriptorSet : IDescriptorSet
	{
		private readonly List<IDescriptor> items;

		public DescriptorSet(params IDescriptor[] items)
		{
			this.items = new List<IDescriptor>(items);
		}

		public void Add(IDescriptor item)
		{
			this.items.Add(item);
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public IDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		public int IndexOf(IDescriptor item)
		{
			return this.items.IndexOf(item);
		}
	}
}
