/*
 * Maps resource descriptors to bias setups: only SpguDescriptor instances are accepted, and each
 * one produces an SpguVBiasSetup. Subclasses can return a different setup by overriding the
 * protected Create.
 */
using IResourceDescriptor = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SpguBiasSetupProvider : ChannelUnitBiasSetupProvider {
		public override bool Test(Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptor dscr) {
			return dscr is SpguDescriptor;
		}

		public override ChannelUnitBiasSetup Create(ISetupContext context, IResourceDescriptor resDscr) {
			SpguDescriptor dscr = resDscr as SpguDescriptor;
			// Returns null instead of throwing when the descriptor is not an SpguDescriptor.
			return dscr != null ? this.Create(context, dscr) : null;
		}

		protected virtual ChannelUnitBiasSetup Create(ISetupContext context, SpguDescriptor spguDscr) {
			return new SpguVBiasSetup(context, spguDscr);
		}
	}
}
