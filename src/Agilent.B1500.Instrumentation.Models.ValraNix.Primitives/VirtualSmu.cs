/*
 * A hardware-free SMU channel unit. It reports one shared set of virtual traits and an empty model
 * string, creates virtual descriptors, and creates decoders that look up full scale in the virtual
 * current and voltage range tables.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

using SmuDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class VirtualSmu: Smu
  {
    public VirtualSmu() {}

    public override SmuTraits Traits 
    {
      get { return traits; }
    }

    public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
    {
      return new VirtualSmuImDataDecoder(datumDscr);
    }

    public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
    {
      return new VirtualSmuVmDataDecoder(datumDscr);
    }

    public override SmuDescriptor CreateDescriptor(int number)
    {
      return SmuDescriptor.CreateVirtual(number);
    }

    protected override string GetModel()
    {
      return string.Empty;
    }

    /// <summary>
    /// Static, so every instance reports the same traits object.
    /// </summary>
    private static readonly VirtualSmuTraits traits = new VirtualSmuTraits();
  }
}
