/*
 * Converts the current-range code in a 6-byte binary data item into the full-scale current, in
 * amperes, of an MPSMU monitor reading. The other decoding steps come from SmuMonitorDataDecoder.
 */
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class MpSmuImDataDecoder :
    SmuMonitorDataDecoder
  {
    public MpSmuImDataDecoder()
      : base()
    {
    }

    public MpSmuImDataDecoder(DatumDescriptor datumDscr)
      : base(datumDscr)
    {
    }

    protected override double GetRangeFullScale(DataFmtXBin6B data)
    {
      // Field C is read as a current-range code, and each decade maps to its full scale. For
      // example, I10uA gives 1.0E-05 A.
      switch ((DataFmtXBin6B.IRangeCodes)data.C)
      {
        case DataFmtXBin6B.IRangeCodes.I1nA:
          return 1.0E-09;
        case DataFmtXBin6B.IRangeCodes.I10nA:
          return 1.0E-08;
        case DataFmtXBin6B.IRangeCodes.I100nA:
          return 1.0E-07;
        case DataFmtXBin6B.IRangeCodes.I1uA:
          return 1.0E-06;
        case DataFmtXBin6B.IRangeCodes.I10uA:
          return 1.0E-05;
        case DataFmtXBin6B.IRangeCodes.I100uA:
          return 0.0001;
        case DataFmtXBin6B.IRangeCodes.I1mA:
          return 0.001;
        case DataFmtXBin6B.IRangeCodes.I10mA:
          return 0.01;
        case DataFmtXBin6B.IRangeCodes.I100mA:
          return 0.1;
        // Codes outside these nine ranges, from 1 nA to 100 mA, throw.
        default:
          throw new ArgumentException();
      }
    }
  }
}
