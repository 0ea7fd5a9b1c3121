using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// A descriptor set whose indexer returns the member class.
	public class MbrDescriptorSet<T> : MbrDescriptorSet
		where T : class, IDescriptor
	{
		public MbrDescriptorSet(params T[] items)
			: base(items)
		{
		}

		public new T this[int index]
		{
			get { return (T)base[index]; }
		}
	}
}
