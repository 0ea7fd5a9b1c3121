using System.Collections.Generic;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
	// An ordered set of the static members of an intrinsic descriptor class.
	public class MbrDescriptorSet : IDescriptorSet
	{
		private readonly List<IDescriptor> items;

		public MbrDescriptorSet(params IDescriptor[] items)
		{
			this.items = new List<IDescriptor>(items);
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
