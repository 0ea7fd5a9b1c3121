using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Voltage source ranging: FLEX code 0 (auto) or the range code of the lowest range used (limited auto).
	public class SmuVsRanging : MbrDescriptor
	{
		public static readonly SmuVsRanging VsAuto = new SmuVsRanging("AUTO", 0);
		public static readonly SmuVsRanging Vs2VLimitedAuto = new SmuVsRanging("2V LIMITED AUTO", 11);
		public static readonly SmuVsRanging Vs20VLimitedAuto = new SmuVsRanging("20V LIMITED AUTO", 12);
		public static readonly SmuVsRanging Vs40VLimitedAuto = new SmuVsRanging("40V LIMITED AUTO", 13);
		public static readonly SmuVsRanging Vs100VLimitedAuto = new SmuVsRanging("100V LIMITED AUTO", 14);
		public static readonly SmuVsRanging Vs200VLimitedAuto = new SmuVsRanging("200V LIMITED AUTO", 15);

		private readonly int code;

		private SmuVsRanging(string name, int code)
			: base(name)
		{
			this.code = code;
		}

		internal int Code
		{
			get { return this.code; }
		}
	}
}
