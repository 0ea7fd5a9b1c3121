/*
 * Sets up SPGU continuous run mode, which holds no state; cloning and Inspect only return a new
 * instance or this.
 */
using ISpguContinuousRunModeSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguContinuousRunModeSetup;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SpguContinuousRunModeSetup : SpguRunModeSetup, ISpguContinuousRunModeSetup {
		public SpguContinuousRunModeSetup() : this(new NullSetupContext()) {}

		public SpguContinuousRunModeSetup(ISetupContext context) : base(context) {}

		protected SpguContinuousRunModeSetup(SpguContinuousRunModeSetup x) : base(x) {}

		public override object Clone() {
			return new SpguContinuousRunModeSetup(this);
		}
		
		public override SpguRunModeSetup Inspect() {
			return this;
		}
	}
}
