using System;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Collects the channel of each mapped unit and, when disposed, publishes the table as the mainframe's module descriptors.
	public class ModuleDescriptorsWriter : IDisposable
	{
		private static volatile Hashtable published = new Hashtable();

		private readonly Hashtable entries = new Hashtable();

		public void Append(IResourceDescriptor unit, int channelNumber)
		{
			this.entries[unit] = channelNumber;
		}

		public void Dispose()
		{
			published = (Hashtable)this.entries.Clone();
		}

		// The channel of the unit in the last published table, or -1 when the unit is not in it.
		public static int GetChannelNumber(IResourceDescriptor unit)
		{
			Hashtable table = published;
			return table.ContainsKey(unit) ? (int)table[unit] : -1;
		}
	}
}
