using System;

namespace Agilent.B1500.DataModels
{
	public static class DoubleConverter
	{
		// Nearest multiple of resolution, midpoints away from zero; a resolution of 0 means no quantisation.
		public static double Round(double value, double resolution)
		{
			if (!(resolution > 0))
				return value;
			return Math.Round(value / resolution, MidpointRounding.AwayFromZero) * resolution;
		}
	}
}
