using System.Collections.Generic;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class CommandCollection
	{
		private readonly List<ICommand> items = new List<ICommand>();

		public int Count
		{
			get { return this.items.Count; }
		}

		public ICommand this[int index]
		{
			get { return this.items[index]; }
		}

		public void Add(ICommand command)
		{
			this.items.Add(command);
		}

		public void Clear()
		{
			this.items.Clear();
		}
	}
}
