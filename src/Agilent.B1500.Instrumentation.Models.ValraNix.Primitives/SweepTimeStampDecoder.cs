/*
 * Decodes sweep time stamps from 6-byte binary data into time values with a fixed resolution of
 * 0.0001. It also builds the datum descriptor that describes those values.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class SweepTimeStampDecoder: ChannelDataDecoder
  {
    /// <summary>
    /// The default datum is named Time and has a range of 0 to 1.
    /// </summary>
    public SweepTimeStampDecoder(): this(CreateDatum("Time", 0, 1)) {}

    public SweepTimeStampDecoder(DatumDescriptor datumDscr): base(datumDscr) {}

    public override IQualifiedDouble Decode(DataFmtXBin6B data)
    {
      // The raw G field counts resolution steps; for example, a count of 2500 gives 2500 × 0.0001
      // = 0.25.
      var value = data.G * resolution;
      return new QualifiedDouble(value, int.MaxValue, resolution, new ValidValidityQualifier());
    }
        
    public static DatumDescriptor CreateDatum(string name, double minimum, double maximum)
    {
      var range = new QualifiedDoubleRange(
        new QualifiedDouble(minimum, int.MaxValue, resolution, new ValidValidityQualifier()),
        new QualifiedDouble(maximum, int.MaxValue, resolution, new ValidValidityQualifier()));
      return new DatumDescriptor(name, null, PhysicalUnit.Time, range);
    }

    private const double resolution = 0.0001;
  }
}
