using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class Switch : MbrDescriptor, ICloneable
	{
		public static readonly Switch Off = new Switch("OFF", 0);
		public static readonly Switch On = new Switch("ON", 1);
		public static readonly MbrDescriptorSet<Switch> Set = new MbrDescriptorSet<Switch>(Off, On);
		public static readonly IDescriptorSet OffSingleton = new MbrDescriptorSet(Off);

		private readonly int code;

		private Switch(string name, int code)
			: base(name)
		{
			this.code = code;
		}

		internal int Code
		{
			get { return this.code; }
		}

		// Singletons: the clone is the instance itself.
		public object Clone()
		{
			return this;
		}
	}
}
