/*
 * Decodes HPSMU current-monitor data by mapping the range code in field C to that range's full
 * scale in amperes. SmuMonitorDataDecoder then multiplies this full scale by the signed count and
 * divides by 1,000,000. For example, the 1 uA range with a count of 500000 gives 1e-6 × 500000 /
 * 1e6 = 5e-7 A.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// HpSmuImDataDecoder
	/// </summary>
	public class HpSmuImDataDecoder : SmuMonitorDataDecoder
	{
		/// <summary>
		/// Create instance
		/// </summary>
		public HpSmuImDataDecoder() : base() { }

		/// <summary>
		/// Create instance
		/// </summary>
		/// <param name="datumDscr"></param>
		public HpSmuImDataDecoder(DatumDescriptor datumDscr) : base(datumDscr) { }

		/// <summary>
		/// Get rangefullscale
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		protected override double GetRangeFullScale(DataFmtXBin6B data)
		{
			switch((DataFmtXBin6B.IRangeCodes)data.C)
			{
				case(DataFmtXBin6B.IRangeCodes.I1nA):	return 1e-9;
				case(DataFmtXBin6B.IRangeCodes.I10nA):	return 1e-8;
				case(DataFmtXBin6B.IRangeCodes.I100nA):	return 1e-7;
				case(DataFmtXBin6B.IRangeCodes.I1uA):	return 1e-6;
				case(DataFmtXBin6B.IRangeCodes.I10uA):	return 1e-5;
				case(DataFmtXBin6B.IRangeCodes.I100uA):	return 1e-4;
				case(DataFmtXBin6B.IRangeCodes.I1mA):	return 1e-3;
				case(DataFmtXBin6B.IRangeCodes.I10mA):	return 1e-2;
				case(DataFmtXBin6B.IRangeCodes.I100mA):	return 1e-1;
				case(DataFmtXBin6B.IRangeCodes.I1A):	return 1;
				default:
					// An unknown range code throws ArgumentException, which the base Decode
					// catches and turns into NaN with an invalid qualifier.
					throw new System.ArgumentException();
			};
		}
	}
}
