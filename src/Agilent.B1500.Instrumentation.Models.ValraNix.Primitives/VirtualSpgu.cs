/*
 * A pulse-generator channel unit with no hardware behind it. It reports an empty model string and
 * creates a virtual descriptor for the number it is given.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

using SpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SpguDescriptor;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class VirtualSpgu: Spgu
  {
    public VirtualSpgu() {}

    public override SpguDescriptor CreateDescriptor(int number)
    {
      return SpguDescriptor.CreateVirtual(number);
    }

    protected override string GetModel()
    {
      return string.Empty;
    }
  }
}
