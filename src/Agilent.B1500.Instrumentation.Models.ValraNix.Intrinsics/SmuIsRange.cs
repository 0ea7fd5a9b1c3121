namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// A current output range of the 4155C/4156C: full scale, setting resolution and FLEX range code.
	public class SmuIsRange
	{
		public static readonly SmuIsRange Is10pA = new SmuIsRange(1e-11, 1e-15, 9);
		public static readonly SmuIsRange Is100pA = new SmuIsRange(1e-10, 1e-14, 10);
		public static readonly SmuIsRange Is1nA = new SmuIsRange(1e-9, 1e-13, 11);
		public static readonly SmuIsRange Is10nA = new SmuIsRange(1e-8, 1e-12, 12);
		public static readonly SmuIsRange Is100nA = new SmuIsRange(1e-7, 1e-11, 13);
		public static readonly SmuIsRange Is1uA = new SmuIsRange(1e-6, 1e-10, 14);
		public static readonly SmuIsRange Is10uA = new SmuIsRange(1e-5, 1e-9, 15);
		public static readonly SmuIsRange Is100uA = new SmuIsRange(1e-4, 1e-8, 16);
		public static readonly SmuIsRange Is1mA = new SmuIsRange(1e-3, 1e-7, 17);
		public static readonly SmuIsRange Is10mA = new SmuIsRange(1e-2, 1e-6, 18);
		public static readonly SmuIsRange Is100mA = new SmuIsRange(0.1, 1e-5, 19);
		// The top range of the MP/HR SMU (and the pulsed top range of several units).
		public static readonly SmuIsRange Is100mAMax = new SmuIsRange(0.1, 1e-5, 19);
		// The top range of the HP SMU, the VSU and the virtual SMU.
		public static readonly SmuIsRange Is1AMax = new SmuIsRange(1.0, 1e-4, 20);

		private readonly double absMaxValue;
		private readonly double resolution;
		private readonly int code;

		private SmuIsRange(double absMaxValue, double resolution, int code)
		{
			this.absMaxValue = absMaxValue;
			this.resolution = resolution;
			this.code = code;
		}

		public double AbsMaxValue
		{
			get { return this.absMaxValue; }
		}

		public double Resolution
		{
			get { return this.resolution; }
		}

		internal int Code
		{
			get { return this.code; }
		}
	}
}
