/*
 * Starts and stops the SPGU through an associated MultiChannelSpguSetup, sending commands only
 * while that setup is Operative. SetUp enqueues Srp and Stop writes Spp immediately, and both
 * instances are static, shared across every trigger. Until Associate is called, every operation
 * does nothing.
 */
using Srp = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Srp;
using Spp = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Spp;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SpguInternalTrigger : Setup {
		static Srp srp;
		static Spp spp;
		MultiChannelSpguSetup spgu;

		static SpguInternalTrigger() {
			srp = new Srp();
			spp = new Spp();
		}

		public SpguInternalTrigger(ISetupContext context) : base(context) {
			this.spgu = null;
		}

		public bool Operative {
			get {return this.spgu != null && this.spgu.Operative;}
		}

		public void Associate(MultiChannelSpguSetup spgu) {
			// Null is rejected, so once a setup is associated the trigger can never be left
			// without one again.
			Throw.ForNullArgs(spgu);
			this.spgu = spgu;
		}

		public override void SetUp() {
			this.Trigger();
		}

		public virtual void Trigger() {
			if(this.spgu != null && this.spgu.Operative) {
				// Enqueued rather than written, so it is sent in order after any commands already
				// waiting in the queue.
				this.Context.Cuio.Enqueue(srp);
			}
		}

		public void Stop() {
			if(this.spgu != null && this.spgu.Operative) {
				// Written at once, unlike Trigger, which enqueues.
				this.Context.Cuio.Write(spp);
			}
		}
	}
}
