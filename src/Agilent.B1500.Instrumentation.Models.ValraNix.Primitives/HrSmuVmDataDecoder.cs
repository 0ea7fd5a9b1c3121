/*
 * Supplies the voltage-monitor full-scale value for each range code carried in a six-byte binary
 * datum, overriding the range lookup of SmuMonitorDataDecoder; both constructors only defer to the
 * base.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;



namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class HrSmuVmDataDecoder : SmuMonitorDataDecoder
    {
        public HrSmuVmDataDecoder() : base()
        {}


        public HrSmuVmDataDecoder(DatumDescriptor datumDscr) : base(datumDscr)
        {}


        protected override double GetRangeFullScale(DataFmtXBin6B data)
        {
            // Code C selects the full scale in volts; for example, V20V gives 20.0, and any code
            // outside the four listed throws ArgumentException.
            switch ((DataFmtXBin6B.VRangeCodes) data.C)
            {
            case DataFmtXBin6B.VRangeCodes.V2V:
                return 2.0;

            case DataFmtXBin6B.VRangeCodes.V20V:
                return 20.0;

            case DataFmtXBin6B.VRangeCodes.V40V:
                return 40.0;

            case DataFmtXBin6B.VRangeCodes.V100V:
                return 100.0;
            
            default:
                throw new ArgumentException();
            }
        }
    }
}
