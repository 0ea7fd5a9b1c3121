/*
 * Configures an SMU that forces current in step with a primary sweep and keeps every sweep
 * parameter in a wrapped intrinsic object, with the properties here reading and writing through
 * it. The constructor, Associate and SetSmuDscr each store the descriptor or intrinsic first and
 * then set the intrinsic's SyncSmu to the SMU that SecureSmu returns for the descriptor. The
 * Offsets, Compliances and PowerCompliances lists come from that SMU's Traits. CollectData
 * registers a current-source datum and a voltage-compliance datum, and SelectDatum builds a bias
 * or sweep generator for the source datum when the selection names it.
 */
using System;

using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuSynchronousISweepSetup : SmuSynchronousSweepSetup, ISmuSynchronousISweepSetup
	{
		/// <summary>
		/// Supplies IName for the source datum and VName for the compliance datum, and is the
		/// descriptor passed to SecureSmu.
		/// </summary>
		private SmuDescriptor smuDscr;
		/// <summary>
		/// Holds all sweep settings; its concrete type decides Pulsed and GetHoldBias, and
		/// Associate can replace it.
		/// </summary>
		private SmuISweepIntrinsic intrinsic;

		/// <summary>
		/// Defaults to a null context, a virtual SMU and a staircase current sweep.
		/// </summary>
		public SmuSynchronousISweepSetup()	: this(new NullSetupContext(), SmuDescriptor.CreateVirtual(), new SmuIStaircaseSweepIntrinsic()) {
		}

		public SmuSynchronousISweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuISweepIntrinsic intrinsic) : base(context) {
			Throw.ForNullArgs(smuDscr, intrinsic);
			this.smuDscr = smuDscr; this.intrinsic = intrinsic;
			// Runs after both fields are stored so that the SMU is secured for this descriptor.
			this.intrinsic.SyncSmu = this.SecureSmu(this.smuDscr);
		}

		protected SmuSynchronousISweepSetup(SmuSynchronousISweepSetup x) : base(x) {
			// Clones both descriptor and intrinsic so the copy shares neither with the source;
			// unlike the public constructor, no SecureSmu call is made here.
			this.smuDscr = x.smuDscr.Clone(); this.intrinsic = (SmuISweepIntrinsic)x.intrinsic.Clone();
		}

		public bool Pulsed {
			// True only when the intrinsic is the pulsed current sweep type.
			get { return this.intrinsic is SmuSyncIPulseSweepIntrinsic; }
		}

		public override string DatumName {
			get { return this.smuDscr.IName; }
		}

		public override IQualifiedDouble Offset {
			get { return this.GetOffset(); }
			set { this.SetOffset(value); }
		}
		public override IQualifiedDouble[] Offsets {
			// Current offsets are offered because this SMU sources current.
			get { return this.intrinsic.SyncSmu.Traits.GetTypicalISources(); }
		}
		public override IQualifiedDouble Ratio {
			get { return this.GetRatio(); }
			set { this.SetRatio(value); }
		}
		public override IQualifiedDouble Compliance {
			get { return this.GetCompliance(); }
			set { this.SetCompliance(value); }
		}
		public override IQualifiedDouble[] Compliances {
			// Voltage compliances are offered because the current-sourcing SMU limits voltage.
			get { return this.intrinsic.SyncSmu.Traits.GetTypicalVCompliances(); }
		}
		public override IQualifiedDouble PowerCompliance {
			get { return this.GetPowerCompliance(); }
			set { this.SetPowerCompliance(value); }
		}
		public override IQualifiedDouble[] PowerCompliances {
			get { return this.intrinsic.SyncSmu.Traits.GetTypicalPowerCompliances(); }
		}
		public override IQualifiedDouble Start {
			get { return this.GetStart(); }
		}
		public override IQualifiedDouble Stop {
			get { return this.GetStop(); }
		}

		public override object Clone() { return new SmuSynchronousISweepSetup(this); }

		/// <summary>
		/// Replaces the whole intrinsic, so settings held by the previous one are not carried over;
		/// the new one is bound to the current descriptor.
		/// </summary>
		public void Associate(SmuISweepIntrinsic intrinsic) {
			Throw.ForNull(intrinsic);
			this.intrinsic = intrinsic;
			this.intrinsic.SyncSmu = this.SecureSmu(smuDscr);
		}

		/// <summary>
		/// The source datum is added before the compliance datum is checked, so a clash on the
		/// voltage name throws with the current datum already in the collection.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection) {
			Throw.ForNull(collection);
			DatumDescriptor datum;

			datum = this.CreateISrcDatum();
			if (collection.IndexOf(datum) >= 0) {
				throw new DuplicateDataNameException(datum.Name);
			}
			collection.Add(datum);

			datum = this.CreateVCmpDatum();
			if (collection.IndexOf(datum) >= 0) {
				throw new DuplicateDataNameException(datum.Name);
			}
			collection.Add(datum);
		}

		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection) {
			Throw.ForNull(selection);

			// Matches by DatumName only; a selection without it yields null instead of a
			// generator.
			int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

			if (index >= 0) { return this.CreateDataGenerator(selection[index]); }
			return null;
		}

		public void Associate(SmuIBiasSetup bias) { base.Associate(bias); }
		protected override SmuDescriptor GetSmuDscr() { return this.smuDscr; }
		/// <summary>
		/// The assignment inside the call stores the new descriptor before SecureSmu sees it.
		/// </summary>
		protected override void SetSmuDscr(SmuDescriptor value) { this.intrinsic.SyncSmu = this.SecureSmu(this.smuDscr = value); }

		/// <summary>
		/// Pulsed sweeps hold at the pulse base, other sweeps at the sweep start.
		/// </summary>
		protected override IQualifiedDouble GetHoldBias() {
			if (this.intrinsic is SmuSyncIPulseSweepIntrinsic) {
				return (this.intrinsic as ISmuIPulseIntrinsic).PulseBase;
			}
			return ((ISmuSyncISweepIntrinsic)intrinsic).Start;
		}
		private IQualifiedDouble GetOffset() {
			// The implicit conversion relies on SmuISweepIntrinsic implementing
			// ISmuSyncISweepIntrinsic.
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			return sync.Offset;
		}
		private void SetOffset(IQualifiedDouble value) {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			sync.Offset = value;
		}
		private IQualifiedDouble GetRatio() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			return sync.Ratio;
		}
		private void SetRatio(IQualifiedDouble value) {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			sync.Ratio = value;
		}
		private IQualifiedDouble GetCompliance() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			return sync.Compliance;
		}
		private void SetCompliance(IQualifiedDouble value) {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			sync.Compliance = value;
		}
		private IQualifiedDouble GetPowerCompliance() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			return sync.PowerCompliance;
		}
		private void SetPowerCompliance(IQualifiedDouble value) {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			sync.PowerCompliance = value;
		}
		private IQualifiedDouble GetStart() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			return sync.Start;
		}
		private IQualifiedDouble GetStop() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			return sync.Stop;
		}

		private DatumDescriptor CreateISrcDatum() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			// MinValue takes Start and MaxValue takes Stop as given; Start 1 mA and Stop -1 mA
			// give Min 1 mA and Max -1 mA.
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			range.MinValue.Value = sync.Start.Value;
			range.MaxValue.Value = sync.Stop.Value;
			return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Current, range);
		}
		private DatumDescriptor CreateVCmpDatum() {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			// The sign of the compliance is dropped so the range is symmetric: a compliance of -2
			// V or 2 V gives -2 V to 2 V.
			double compliance = Math.Abs(sync.Compliance.Value);
			range.MinValue.Value = -1.0 * compliance;
			range.MaxValue.Value = compliance;
			return new DatumDescriptor(this.SmuDscr.VName, null, PhysicalUnit.Voltage, range);
		}
		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum) {
			ISmuSyncISweepIntrinsic sync = this.intrinsic;

			// Fewer than two steps means a single point, so a constant bias at Start is generated
			// and Stop and Mode are ignored.
			if (this.intrinsic.Step < 2) {
				return new SmuIBiasDataGenerator(datum, this.intrinsic.SyncSmu.Traits,
					sync.Ranging, sync.Start.Value);
			} else {
				// Logarithmic comes from an is-test against LogSweepMode; doubled is set by either
				// the linear or the logarithmic double mode.
				bool logarithmic = this.intrinsic.Mode is LogSweepMode;
				bool doubled = this.intrinsic.Mode is LinearDoubleSweepMode || this.intrinsic.Mode is LogDoubleSweepMode;
				return new SmuISweepDataGenerator(datum, this.intrinsic.SyncSmu.Traits,
					sync.Ranging, logarithmic, doubled, sync.Start.Value, sync.Stop.Value, this.intrinsic.Step);
			}
		}
	}
}
