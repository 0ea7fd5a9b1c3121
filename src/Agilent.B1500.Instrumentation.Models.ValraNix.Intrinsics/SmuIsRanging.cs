using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Current source ranging: FLEX code 0 (auto) or the range code of the lowest range used (limited auto).
	public class SmuIsRanging : MbrDescriptor
	{
		public static readonly SmuIsRanging IsAuto = new SmuIsAutoRanging();
		public static readonly SmuIsRanging Is10pALimitedAuto = new SmuIsRanging("10pA LIMITED AUTO", 9);
		public static readonly SmuIsRanging Is100pALimitedAuto = new SmuIsRanging("100pA LIMITED AUTO", 10);
		public static readonly SmuIsRanging Is1nALimitedAuto = new SmuIsRanging("1nA LIMITED AUTO", 11);
		public static readonly SmuIsRanging Is10nALimitedAuto = new SmuIsRanging("10nA LIMITED AUTO", 12);
		public static readonly SmuIsRanging Is100nALimitedAuto = new SmuIsRanging("100nA LIMITED AUTO", 13);
		public static readonly SmuIsRanging Is1uALimitedAuto = new SmuIsRanging("1uA LIMITED AUTO", 14);
		public static readonly SmuIsRanging Is10uALimitedAuto = new SmuIsRanging("10uA LIMITED AUTO", 15);
		public static readonly SmuIsRanging Is100uALimitedAuto = new SmuIsRanging("100uA LIMITED AUTO", 16);
		public static readonly SmuIsRanging Is1mALimitedAuto = new SmuIsRanging("1mA LIMITED AUTO", 17);
		public static readonly SmuIsRanging Is10mALimitedAuto = new SmuIsRanging("10mA LIMITED AUTO", 18);
		public static readonly SmuIsRanging Is100mALimitedAuto = new SmuIsRanging("100mA LIMITED AUTO", 19);
		public static readonly SmuIsRanging Is1ALimitedAuto = new SmuIsRanging("1A LIMITED AUTO", 20);

		private readonly int code;

		internal SmuIsRanging(string name, int code)
			: base(name)
		{
			this.code = code;
		}

		internal int Code
		{
			get { return this.code; }
		}
	}

	public class SmuIsAutoRanging : SmuIsRanging
	{
		internal SmuIsAutoRanging()
			: base("AUTO", 0)
		{
		}
	}
}
