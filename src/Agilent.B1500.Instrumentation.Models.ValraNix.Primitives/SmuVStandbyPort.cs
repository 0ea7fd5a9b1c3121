/*
 * Models a standby voltage port on one SMU channel, holding a validated private copy of a
 * SmuVStepBiasIntrinsic that supplies the channel's source commands. Public constructors accept
 * only HrSmu, MpSmu or HpSmu and forward to private constructors typed on Smu, which check
 * arguments, bind the base port to the unit's channel and call Inspect. The three channel-state
 * overrides differ in what they send: Damp and Idle enqueue their commands, Stabilize writes them
 * at once, Idle adds an Fl Off before the intrinsic's commands, and Inactivate sends nothing.
 */
using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Channel = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Channel;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using Cn = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Cn;
using Fl = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Fl;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SmuVStandbyPort : ChannelUnitPort {
		SmuVStepBiasIntrinsic intrinsic;

		/// <summary>
		/// Creates a default intrinsic on a virtual SMU and passes no channel to the base
		/// constructor.
		/// </summary>
		public SmuVStandbyPort() {
			this.intrinsic = new SmuVStepBiasIntrinsic();
		}

		public SmuVStandbyPort(HrSmu unit, IQualifiedDouble source, IQualifiedDouble compliance) : this(source, compliance, unit) {}

		public SmuVStandbyPort(MpSmu unit, IQualifiedDouble source, IQualifiedDouble compliance) : this(source, compliance, unit) {}

		public SmuVStandbyPort(HpSmu unit, IQualifiedDouble source, IQualifiedDouble compliance) : this(source, compliance, unit) {}

		/// <summary>
		/// Parameters come in a different order from the public overloads so that those overloads
		/// can chain here; with the same order, their this(...) call would resolve to themselves.
		/// Inspect runs after source and compliance are set so that both are checked together.
		/// </summary>
		private SmuVStandbyPort(IQualifiedDouble source, IQualifiedDouble compliance, Smu unit) : base(Verify.NotNull(unit).Channel) {
			this.intrinsic = new SmuVStepBiasIntrinsic(unit);
			this.intrinsic.Source = Verify.NotNull(source);
			this.intrinsic.Compliance = Verify.NotNull(compliance);
			this.intrinsic.Inspect();
		}

		public SmuVStandbyPort(HrSmu unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit) {}

		public SmuVStandbyPort(MpSmu unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit) {}

		public SmuVStandbyPort(HpSmu unit, SmuVStepBiasIntrinsic intrinsic) : this(intrinsic, unit) {}

		/// <summary>
		/// The intrinsic must belong to the same unit as the port, or ArgumentException is thrown.
		/// It is cloned, so later changes by the caller do not reach the port.
		/// </summary>
		private SmuVStandbyPort(SmuVStepBiasIntrinsic intrinsic, Smu unit) : base(Verify.NotNull(unit).Channel) {
			Throw.ForNull(intrinsic);
			if(!unit.Equals(intrinsic.Smu)) {
				throw new ArgumentException();
			}

			this.intrinsic = (SmuVStepBiasIntrinsic) intrinsic.Clone();
			this.intrinsic.Inspect();
		}

		protected override void InactivateChannel(IControlUnitIO cuio) {/*NA*/}

		protected override void DampChannel(IControlUnitIO cuio) {
			// Cn for this channel always goes ahead of the intrinsic's commands in the queue.
			cuio.Enqueue(new Cn(this.channel));
			foreach(ICommand c in this.intrinsic.ToCommands()) {
				cuio.Enqueue(c);
			}
		}

		protected override void StabilizeChannel(IControlUnitIO cuio) {
			// Same sequence as DampChannel, but each command goes through Write instead of being
			// enqueued.
			cuio.Write(new Cn(this.channel));
			foreach(ICommand c in this.intrinsic.ToCommands()) {
				cuio.Write(c);
			}
		}

		protected override void IdleChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Cn(this.channel));
			// Fl with Switch.Off is enqueued between Cn and the intrinsic's commands.
			cuio.Enqueue(new Fl(Switch.Off, this.channel));
			foreach(ICommand c in this.intrinsic.ToCommands()) {
				cuio.Enqueue(c);
			}
		}
	}
}
