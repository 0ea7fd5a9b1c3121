using System;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	// Rows {AbsMaxValue, Resolution} of the ranges of a source, in ascending order.
	public class ResolutionTable
	{
		private readonly double[][] rows;

		public ResolutionTable(double[][] rows)
		{
			this.rows = rows;
		}

		// The resolution of the smallest range that holds value; the top range's beyond it.
		internal double ResolutionOf(double value)
		{
			value = Math.Abs(value);
			for (int i = 0; i < this.rows.Length - 1; i++)
			{
				if (value <= this.rows[i][0])
				{
					return this.rows[i][1];
				}
			}
			return this.rows[this.rows.Length - 1][1];
		}
	}
}
