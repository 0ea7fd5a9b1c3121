using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface
{
	// The kind of an SMU-like unit; Name is its model, used in error texts.
	public abstract class SmuQualifier : ResourceQualifier, ISmuQualifier
	{
		protected SmuQualifier(string name)
			: base(name)
		{
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	public class HpSmuQualifier : SmuQualifier
	{
		public HpSmuQualifier()
			: base("HPSMU")
		{
		}
	}

	public class MpSmuQualifier : SmuQualifier
	{
		public MpSmuQualifier()
			: base("MPSMU")
		{
		}
	}

	public class HrSmuQualifier : SmuQualifier
	{
		public HrSmuQualifier()
			: base("HRSMU")
		{
		}
	}

	public class VsuQualifier : SmuQualifier
	{
		public VsuQualifier()
			: base("VSU")
		{
		}
	}

	public class VmuQualifier : SmuQualifier
	{
		public VmuQualifier()
			: base("VMU")
		{
		}
	}

	public class GnduQualifier : SmuQualifier
	{
		public GnduQualifier()
			: base("GNDU")
		{
		}
	}

	// An SMU of unknown model: the unit set up when its descriptor is not mapped to an instrument.
	public class VirtualSmuQualifier : SmuQualifier
	{
		public VirtualSmuQualifier()
			: base("SMU")
		{
		}
	}

	public interface ISpguQualifier
	{
	}

	public class HvSpguQualifier : ResourceQualifier, ISpguQualifier
	{
		public HvSpguQualifier()
			: base("PGU")
		{
		}
	}

	public class VirtualSpguQualifier : ResourceQualifier, ISpguQualifier
	{
		public VirtualSpguQualifier()
			: base("PGU")
		{
		}
	}
}
