/*
 * Recognizes SMU descriptors and builds SmuPortSetup instances for them through an overridable
 * factory method.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuPortSetupProvider : ChannelUnitPortSetupProvider
	{
		public override bool Test(IResourceDescriptor dscr)
		{
			return dscr is SmuDescriptor;
		}

		/// <summary>
		/// Returns null instead of throwing when the descriptor is not an SmuDescriptor, which
		/// agrees with Test. Subclasses override the protected Create to supply another setup type.
		/// </summary>
		public override ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor resDscr)
		{
			SmuDescriptor smuDescriptor = resDscr as SmuDescriptor;
			if (smuDescriptor != null)
			{
				return Create(context, smuDescriptor);
			}
			return null;
		}

		protected virtual ChannelUnitPortSetup Create(ISetupContext context, SmuDescriptor smuDscr)
		{
			return new SmuPortSetup(context, smuDscr);
		}
	}
}
