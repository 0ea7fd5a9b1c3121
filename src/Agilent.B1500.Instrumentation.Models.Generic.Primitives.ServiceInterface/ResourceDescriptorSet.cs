using System.Collections.Generic;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	public class ResourceDescriptorSet : IResourceDescriptorSet
	{
		private readonly List<ResourceDescriptor> items;

		public ResourceDescriptorSet()
		{
			this.items = new List<ResourceDescriptor>();
		}

		public ResourceDescriptorSet(ResourceDescriptor[] items)
		{
			this.items = new List<ResourceDescriptor>(items);
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public ResourceDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		IResourceDescriptor IResourceDescriptorSet.this[int index]
		{
			get { return this.items[index]; }
		}

		public void Add(ResourceDescriptor item)
		{
			this.items.Add(item);
		}

		public bool Contains(ResourceDescriptor item)
		{
			return this.items.Contains(item);
		}

		public ResourceDescriptorSet Clone()
		{
			return new ResourceDescriptorSet(this.items.ToArray());
		}
	}
}
