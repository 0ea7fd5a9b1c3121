using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface
{
	public class SmuDescriptorSet : ISmuDescriptorSet
	{
		private readonly List<SmuDescriptor> items = new List<SmuDescriptor>();

		public int Count
		{
			get { return this.items.Count; }
		}

		public SmuDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		public void Add(SmuDescriptor item)
		{
			this.items.Add(item);
		}

		// By value: a parsed or cloned descriptor finds the mapped one.
		public int IndexOf(IResourceDescriptor item)
		{
			return this.items.IndexOf(item as SmuDescriptor);
		}

		public SmuDescriptor[] ToArray()
		{
			return this.items.ToArray();
		}

		public SmuDescriptorSet Clone()
		{
			SmuDescriptorSet copy = new SmuDescriptorSet();
			copy.items.AddRange(this.items);
			return copy;
		}
	}

	public class SpguDescriptorSet : ISpguDescriptorSet
	{
		private readonly List<SpguDescriptor> items = new List<SpguDescriptor>();

		public int Count
		{
			get { return this.items.Count; }
		}

		public SpguDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		public void Add(SpguDescriptor item)
		{
			this.items.Add(item);
		}

		public SpguDescriptor[] ToArray()
		{
			return this.items.ToArray();
		}

		public SpguDescriptorSet Clone()
		{
			SpguDescriptorSet copy = new SpguDescriptorSet();
			copy.items.AddRange(this.items);
			return copy;
		}
	}
}
