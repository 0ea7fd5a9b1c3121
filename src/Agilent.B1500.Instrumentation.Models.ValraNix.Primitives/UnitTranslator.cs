/*
 * Turns a unit name into a resource descriptor. It first parses the name as an SMU descriptor and,
 * only if that throws ArgumentException, parses it as a pulse-generator descriptor; any error from
 * the second parse reaches the caller.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class UnitTranslator: IUnitTranslator
  {
    public ResourceDescriptor Translate(string unit)
    {
      try 
      {
        return SmuDescriptor.Parse(unit);
      }
      catch (System.ArgumentException) {}
      return SpguDescriptor.Parse(unit);
    }
  }
}
