/*
 * Configures an SMU that forces voltage in step with a primary sweep and keeps every sweep
 * parameter in a wrapped intrinsic object, with the properties here reading and writing through
 * it. The constructor, Associate and SetSmuDscr each store the descriptor or intrinsic first and
 * then set the intrinsic's SyncSmu to the SMU that SecureSmu returns for the descriptor. The
 * Offsets, Compliances and PowerCompliances lists come from that SMU's Traits. CollectData
 * registers a voltage-source datum and a current-compliance datum, and SelectDatum builds a bias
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
	public class SmuSynchronousVSweepSetup : SmuSynchronousSweepSetup, ISmuSynchronousVSweepSetup
	{
		/// <summary>
		/// Supplies VName for the source datum and IName for the compliance datum, and is the
		/// descriptor passed to SecureSmu.
		/// </summary>
		private SmuDescriptor smuDscr;
		/// <summary>
		/// Holds all sweep settings; its concrete type decides Pulsed and GetHoldBias, and
		/// Associate can replace it.
		/// </summary>
		private SmuVSweepIntrinsic intrinsic;

		/// <summary>
		/// Defaults to a null context, a virtual SMU and a staircase voltage sweep.
		/// </summary>
		public SmuSynchronousVSweepSetup()	: this(new NullSetupContext(), SmuDescriptor.CreateVirtual(), new SmuVStaircaseSweepIntrinsic()) {
		}

		public SmuSynchronousVSweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuVSweepIntrinsic intrinsic) : base(context) {
			Throw.ForNullArgs(smuDscr, intrinsic);
			this.smuDscr = smuDscr; this.intrinsic = intrinsic;
			// Runs after both fields are stored so that the SMU is secured for this descriptor.
			this.intrinsic.SyncSmu = this.SecureSmu(this.smuDscr);
		}

		protected SmuSynchronousVSweepSetup(SmuSynchronousVSweepSetup x) : base(x) {
			// Clones both descriptor and intrinsic so the copy shares neither with the source; no
			// SecureSmu call is made here.
			this.smuDscr = x.smuDscr.Clone(); this.intrinsic = (SmuVSweepIntrinsic)x.intrinsic.Clone();
		}

		public bool Pulsed {
			// True only when the intrinsic is the pulsed voltage sweep type.
			get { return this.intrinsic is SmuSyncVPulseSweepIntrinsic; }
		}

		public override string DatumName {
			get { return this.smuDscr.VName; }
		}

		public override IQualifiedDouble Offset {
			get { return this.GetOffset(); }
			set { this.SetOffset(value); }
		}
		public override IQualifiedDouble[] Offsets {
			// Voltage offsets are offered because this SMU sources voltage.
			get { return this.intrinsic.SyncSmu.Traits.GetTypicalVSources(); }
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
			// Current compliances are offered because the voltage-sourcing SMU limits current.
			get { return this.intrinsic.SyncSmu.Traits.GetTypicalICompliances(); }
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

		public override object Clone() { return new SmuSynchronousVSweepSetup(this); }

		/// <summary>
		/// Replaces the whole intrinsic, so settings held by the previous one are lost; the new one
		/// is bound to the current descriptor.
		/// </summary>
		public void Associate(SmuVSweepIntrinsic intrinsic) {
			Throw.ForNull(intrinsic);
			this.intrinsic = intrinsic;
			this.intrinsic.SyncSmu = this.SecureSmu(smuDscr);
		}

		/// <summary>
		/// The source datum is added before the compliance datum is checked, so a clash on the
		/// current name throws with the voltage datum already in the collection.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection) {
			Throw.ForNull(collection);
			DatumDescriptor datum;

			datum = this.CreateVSrcDatum();
			if (collection.IndexOf(datum) >= 0) {
				throw new DuplicateDataNameException(datum.Name);
			}
			collection.Add(datum);

			datum = this.CreateICmpDatum();
			if (collection.IndexOf(datum) >= 0) {
				throw new DuplicateDataNameException(datum.Name);
			}
			collection.Add(datum);
		}

		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection) {
			Throw.ForNull(selection);

			// Matches by DatumName only; a selection without it yields null.
			int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

			if (index >= 0) { return this.CreateDataGenerator(selection[index]); }
			return null;
		}

		public void Associate(SmuVBiasSetup bias) { base.Associate(bias); }
		protected override SmuDescriptor GetSmuDscr() { return this.smuDscr; }
		/// <summary>
		/// The assignment inside the call stores the new descriptor before SecureSmu sees it.
		/// </summary>
		protected override void SetSmuDscr(SmuDescriptor value) { this.intrinsic.SyncSmu = this.SecureSmu(this.smuDscr = value); }

		/// <summary>
		/// Pulsed sweeps hold at the pulse base, other sweeps at the sweep start.
		/// </summary>
		protected override IQualifiedDouble GetHoldBias() {
			if (this.intrinsic is SmuSyncVPulseSweepIntrinsic) {
				return (this.intrinsic as ISmuVPulseIntrinsic).PulseBase;
			}
			return ((ISmuSyncVSweepIntrinsic)intrinsic).Start;
		}
		private IQualifiedDouble GetOffset() {
			// The implicit conversion relies on SmuVSweepIntrinsic implementing
			// ISmuSyncVSweepIntrinsic.
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			return sync.Offset;
		}
		private void SetOffset(IQualifiedDouble value) {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			sync.Offset = value;
		}
		private IQualifiedDouble GetRatio() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			return sync.Ratio;
		}
		private void SetRatio(IQualifiedDouble value) {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			sync.Ratio = value;
		}
		private IQualifiedDouble GetCompliance() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			return sync.Compliance;
		}
		private void SetCompliance(IQualifiedDouble value) {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			sync.Compliance = value;
		}
		private IQualifiedDouble GetPowerCompliance() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			return sync.PowerCompliance;
		}
		private void SetPowerCompliance(IQualifiedDouble value) {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			sync.PowerCompliance = value;
		}
		private IQualifiedDouble GetStart() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			return sync.Start;
		}
		private IQualifiedDouble GetStop() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			return sync.Stop;
		}

		private DatumDescriptor CreateVSrcDatum() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			// MinValue takes Start and MaxValue takes Stop as given; Start 5 V and Stop 0 V give
			// Min 5 V and Max 0 V.
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			range.MinValue.Value = sync.Start.Value;
			range.MaxValue.Value = sync.Stop.Value;
			return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Voltage, range);
		}
		private DatumDescriptor CreateICmpDatum() {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			// The sign of the compliance is dropped so the range is symmetric: a compliance of -10
			// mA or 10 mA gives -10 mA to 10 mA.
			double compliance = Math.Abs(sync.Compliance.Value);
			range.MinValue.Value = -1.0 * compliance;
			range.MaxValue.Value = compliance;
			return new DatumDescriptor(this.SmuDscr.IName, null, PhysicalUnit.Current, range);
		}
		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum) {
			ISmuSyncVSweepIntrinsic sync = this.intrinsic;

			// Fewer than two steps means a single point, so a constant bias at Start is generated
			// and Stop and Mode are ignored.
			if (this.intrinsic.Step < 2) {
				return new SmuVBiasDataGenerator(datum, this.intrinsic.SyncSmu.Traits,
					sync.Ranging, sync.Start.Value);
			} else {
				// Logarithmic comes from an is-test against LogSweepMode; doubled is set by either
				// the linear or the logarithmic double mode.
				bool logarithmic = this.intrinsic.Mode is LogSweepMode;
				bool doubled = this.intrinsic.Mode is LinearDoubleSweepMode || this.intrinsic.Mode is LogDoubleSweepMode;
				return new SmuVSweepDataGenerator(datum, this.intrinsic.SyncSmu.Traits,
					sync.Ranging, logarithmic, doubled, sync.Start.Value, sync.Stop.Value, this.intrinsic.Step);
			}
		}
	}
}
