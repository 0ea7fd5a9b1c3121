/*
 * Overrides the monitor decoder's range lookup to map the current-range code in the data's C field
 * to the full-scale current of that range.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class VirtualSmuImDataDecoder: SmuMonitorDataDecoder
  {
    public VirtualSmuImDataDecoder() {}

    public VirtualSmuImDataDecoder(DatumDescriptor datumDscr): base(datumDscr) {}

    protected override double GetRangeFullScale(DataFmtXBin6B data)
    {
      // Each code is ten times the one before, from 10 pA (1e-11) up to 1 A; for example, the 1 mA
      // code gives 0.001.
      switch ((DataFmtXBin6B.IRangeCodes)data.C)
      {
        case DataFmtXBin6B.IRangeCodes.I10pA: return 1e-11;
        case DataFmtXBin6B.IRangeCodes.I100pA: return 1e-10;
        case DataFmtXBin6B.IRangeCodes.I1nA: return 1e-09;
        case DataFmtXBin6B.IRangeCodes.I10nA: return 0.00000001;
        case DataFmtXBin6B.IRangeCodes.I100nA: return 0.0000001;
        case DataFmtXBin6B.IRangeCodes.I1uA: return 0.000001;
        case DataFmtXBin6B.IRangeCodes.I10uA: return 0.00001;

        case DataFmtXBin6B.IRangeCodes.I100uA: return 0.0001;
        case DataFmtXBin6B.IRangeCodes.I1mA: return 0.001;
        case DataFmtXBin6B.IRangeCodes.I10mA: return 0.01;
        case DataFmtXBin6B.IRangeCodes.I100mA: return 0.1;
        case DataFmtXBin6B.IRangeCodes.I1A: return 1.0;

        // Any code outside this table throws ArgumentException.
        default: throw new System.ArgumentException();
      }
    }
  }
}
