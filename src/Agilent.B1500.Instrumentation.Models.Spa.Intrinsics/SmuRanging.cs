using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
	// The vocabulary of SMU measurement ranging: mode, range rating and range boundary.
	public static class SmuRanging
	{
		public static class Mode
		{
			public static readonly IDescriptor Auto = new Descriptor("AUTO");
			public static readonly IDescriptor LimitedAuto = new Descriptor("LIMITED AUTO");
			public static readonly IDescriptor Fixed = new Descriptor("FIXED");
			public static readonly IDescriptorSet Set = new DescriptorSet(Auto, LimitedAuto, Fixed);
		}

		public static class IRating
		{
			public static readonly IDescriptor None = new Descriptor();
			public static readonly IDescriptor Net = new Descriptor("NET");
			public static readonly IDescriptor Ceiling = new Descriptor("CEILING");
			public static readonly IDescriptor Clipping = new Descriptor("CLIPPING");
			public static readonly IDescriptorSet Set = new DescriptorSet(None, Net, Ceiling, Clipping);
			// The ratings a caller may choose.
			public static readonly IDescriptorSet Confines = new DescriptorSet(Net, Ceiling, Clipping);
		}

		public static class IBoundary
		{
			public static readonly IDescriptor None = new Descriptor();
			private static readonly IDescriptorSet set = Create("10pA", "100pA", "1nA", "10nA", "100nA", "1uA", "10uA", "100uA", "1mA", "10mA", "100mA", "1A");

			public static IDescriptor FindInSet(string value)
			{
				return DescriptorFinder.Find(value, set);
			}
		}

		public static class VBoundary
		{
			public static readonly IDescriptor None = new Descriptor();
			private static readonly IDescriptorSet set = Create("2V", "20V", "40V", "100V", "200V");

			public static IDescriptor FindInSet(string value)
			{
				return DescriptorFinder.Find(value, set);
			}
		}

		private static IDescriptorSet Create(params string[] names)
		{
			DescriptorSet set = new DescriptorSet();
			foreach (string name in names)
			{
				set.Add(new Descriptor(name));
			}
			return set;
		}
	}
}
