/*
 * Keeps an SMU voltage bias setting in a Dv object and exposes it through the SmuVBiasIntrinsic
 * getters and setters. Source values are read back at the resolution of the current voltage range,
 * and compliance values come back through the SMU traits as auto-ranged current values. Inspect
 * round-trips both values through those getters, verifies them and checks power. ToCommands then
 * stamps the SMU's channel onto the Dv and returns it as the only command.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using DoubleConverter = Agilent.B1500.DataModels.DoubleConverter;
using Dv = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Dv;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SmuVStepBiasIntrinsic : SmuVBiasIntrinsic {
		/// <summary>
		/// Values used when a setter receives null, or when a conversion in the SmuVBiasIntrinsic
		/// constructor fails.
		/// </summary>
		public struct Default {
			public const double Source = 0;
			public const double Compliance = .1;
			public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
		}
		Dv dv;

		public SmuVStepBiasIntrinsic() : this(new VirtualSmu()) {}

		public SmuVStepBiasIntrinsic(Smu smu) : base(smu) {
			this.dv = new Dv();
			this.dv.Ranging = Default.Ranging;
			this.dv.Source = Default.Source;
			this.dv.Compliance = Default.Compliance;
		}

		public SmuVStepBiasIntrinsic(Dv dv) : base(new VirtualSmu()) {
			Throw.ForNull(dv);
			this.dv = (Dv) dv.Clone();
		}

		/// <summary>
		/// Copies each setting from another bias intrinsic on its own. A setting whose setter
		/// throws falls back to its default while the others are kept. Ranging is copied first
		/// because the source's range lookup depends on it.
		/// </summary>
		public SmuVStepBiasIntrinsic(SmuVBiasIntrinsic x) : base(x) {
			this.dv = new Dv();
			try {
				this.SetRanging(x.Ranging);
			} catch {this.dv.Ranging = Default.Ranging;}
			try {
				this.SetSource(x.Source);
			} catch {this.dv.Source = Default.Source;}
			try {
				this.SetCompliance(x.Compliance);
			} catch {this.dv.Compliance = Default.Compliance;}
		}

		protected SmuVStepBiasIntrinsic(SmuVStepBiasIntrinsic x) : base(x) {
			this.dv = (Dv) x.dv.Clone();
		}

		public Dv Intrinsic {
			// Returns a clone, so changes made by callers do not affect this intrinsic.
			get {return (Dv) this.dv.Clone();}
		}

		public override object Clone() {
			return new SmuVStepBiasIntrinsic(this);
		}

		public override SmuVBiasIntrinsic Inspect() {
			// The source is replaced by its value quantised to the range resolution before it is
			// verified. Compliance is handled the same way, then the power check uses the two
			// stored values.
			VerifySource(this.dv.Source = this.GetSource().Value);
			VerifyCompliance(this.dv.Compliance = this.GetCompliance().Value);
			this.AssertPowerInRange(this.dv.Source, this.dv.Compliance);
			return this;
		}

		public override SmuVBiasIntrinsic CreateLeadBias() {
			return new SmuVStepBiasIntrinsic(this);
		}

		public override ICommand[] ToCommands() {
			// The channel is assigned at this point and not stored earlier, so it always follows
			// the current Smu.
			dv.Channel = this.Smu.Channel;
			return new ICommand[] {this.dv};
		}

		protected override SmuVsRanging GetRanging() {
			return this.dv.Ranging;
		}

		protected override void SetRanging(SmuVsRanging value) {
			this.dv.Ranging = value;
		}

		protected override SmuVsRangingSet GetRangings() {
			return this.Smu.Traits.VsRangings;
		}

		protected override IQualifiedDouble GetSource() {
			return SetupIntrinsic.CreateQualifiedDouble(this.dv.Source, this.GetSourceRange().Resolution);
		}

		protected override void SetSource(IQualifiedDouble value) {
			this.dv.Source = this.VerifySource(value == null? Default.Source : value.Value);
		}

		protected override IQualifiedDouble GetCompliance() {
			return this.Smu.Traits.CreateAutoRangingIsValue(this.dv.Compliance);
		}

		protected override void SetCompliance(IQualifiedDouble value) {
			this.dv.Compliance = this.VerifyCompliance(value == null? Default.Compliance : value.Value);
		}

		SmuVsRange GetSourceRange() {
			try {
				// If the current ranging and source give no valid range, the auto range for
				// GetMaxVsFor(0) is used instead, so GetSource still gets a resolution.
				return this.Smu.Traits.GetVsRange(this.dv.Ranging, this.dv.Source);
			} catch {
				return this.Smu.Traits.GetVsRange(SmuVsRanging.VsAuto, this.Smu.Traits.GetMaxVsFor(0));
			}
		}
	}
}
