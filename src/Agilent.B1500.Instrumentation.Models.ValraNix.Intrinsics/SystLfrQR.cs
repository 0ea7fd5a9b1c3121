using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// "50" or "60" (also "+5.000000E+01").
	public class SystLfrQR
	{
		private readonly SystLfr.Frequencies frequency;

		private SystLfrQR(SystLfr.Frequencies frequency)
		{
			this.frequency = frequency;
		}

		public SystLfr.Frequencies Frequency
		{
			get { return this.frequency; }
		}

		public static SystLfrQR Parse(string reply)
		{
			double hertz = double.Parse(reply.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
			if (hertz == 50)
			{
				return new SystLfrQR(SystLfr.Frequencies.F50Hz);
			}
			if (hertz == 60)
			{
				return new SystLfrQR(SystLfr.Frequencies.F60Hz);
			}
			throw new FormatException(":SYST:LFR? reply: " + reply);
		}
	}
}
