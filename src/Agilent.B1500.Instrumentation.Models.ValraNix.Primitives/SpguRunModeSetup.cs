/*
 * Abstract base for SPGU run-mode setups, where SetUp only calls the subclass's Inspect, which
 * validates the mode or throws.
 */
using ISpguRunModeSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguRunModeSetup;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public abstract class SpguRunModeSetup : Setup, ISpguRunModeSetup {
		protected SpguRunModeSetup() : this(new NullSetupContext()) {}
		
		protected SpguRunModeSetup(ISetupContext context) : base(context) {}

		protected SpguRunModeSetup(SpguRunModeSetup x) : base(x) {}

		public abstract SpguRunModeSetup Inspect();

		public override void SetUp() {
			this.Inspect();
		}
	}
}
