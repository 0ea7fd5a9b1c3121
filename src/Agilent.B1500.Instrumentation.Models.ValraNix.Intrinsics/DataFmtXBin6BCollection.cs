using System.Collections.Generic;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class DataFmtXBin6BCollection
	{
		private readonly List<DataFmtXBin6B> items = new List<DataFmtXBin6B>();

		public int Count
		{
			get { return this.items.Count; }
		}

		public DataFmtXBin6B this[int index]
		{
			get { return this.items[index]; }
		}

		public void Add(DataFmtXBin6B item)
		{
			this.items.Add(item);
		}

		public void Clear()
		{
			this.items.Clear();
		}
	}
}
