namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// A voltage output range of the 4155C/4156C: full scale and setting resolution.
	public class SmuVsRange
	{
		public static readonly SmuVsRange Vs2V = new SmuVsRange(2, 1e-4);
		public static readonly SmuVsRange Vs20V = new SmuVsRange(20, 1e-3);
		public static readonly SmuVsRange Vs40V = new SmuVsRange(40, 2e-3);
		public static readonly SmuVsRange Vs100V = new SmuVsRange(100, 5e-3);
		public static readonly SmuVsRange Vs200V = new SmuVsRange(200, 1e-2);

		private readonly double absMaxValue;
		private readonly double resolution;

		private SmuVsRange(double absMaxValue, double resolution)
		{
			this.absMaxValue = absMaxValue;
			this.resolution = resolution;
		}

		public double AbsMaxValue
		{
			get { return this.absMaxValue; }
		}

		public double Resolution
		{
			get { return this.resolution; }
		}
	}
}
