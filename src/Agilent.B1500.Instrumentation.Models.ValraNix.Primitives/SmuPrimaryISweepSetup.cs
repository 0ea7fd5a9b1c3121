/*
 * Configures a current sweep on a primary SMU by keeping one sweep intrinsic and a synchronous
 * sweep setup that is associated with it. Most accessors cast the intrinsic to
 * ISmuPrimISweepIntrinsic and read or write its start, stop, step, compliance, locus and scale.
 * Switching pulse modes replaces the intrinsic with a new one built from the old one, then
 * re-associates the synchronous setup so both keep referring to the same object. CollectData
 * registers the sweep's data, SelectDatum builds a generator for a matching name, and SetUp writes
 * the intrinsic's commands to the context's Cuio, then fixes up bias, then sets up the synchronous
 * part if it is enabled.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuPrimaryISweepSetup
		: SmuPrimarySweepSetup
		, ISmuPrimaryISweepSetup
	{
		/// <summary>
		/// Decade step widths from 1e-8 to 1e-2, offered by StepWidths whenever the sweep mode is
		/// not LogSweepMode.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalLinearStepWidths = {
			new FullScaleQualifiedDouble(1.0e-8), new FullScaleQualifiedDouble(1.0e-7), new FullScaleQualifiedDouble(1.0e-6),
			new FullScaleQualifiedDouble(1.0e-5), new FullScaleQualifiedDouble(1.0e-4), new FullScaleQualifiedDouble(1.0e-3),
			new FullScaleQualifiedDouble(1.0e-2),
		};

		/// <summary>
		/// Empty on purpose, because a log sweep has no fixed step width; CalcStepWidth returns an
		/// invalid NaN in that mode.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalExponentialStepWidths = {
		};

		private SmuDescriptor smuDscr;

		/// <summary>
		/// Holds a staircase, primary-pulse or synchronous-pulse intrinsic. It is replaced when
		/// pulse modes change, so each replacement must be followed by re-associating synchronous.
		/// </summary>
		private SmuISweepIntrinsic intrinsic;

		private SmuSynchronousISweepSetup synchronous;

		/// <summary>
		/// Uses a null context and a virtual SMU descriptor, so a setup can exist before any real
		/// SMU is chosen.
		/// </summary>
		public SmuPrimaryISweepSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }
		/// <summary>
		/// Starts in non-pulsed staircase mode, and the synchronous setup gets a virtual SMU until
		/// one is assigned.
		/// </summary>
		public SmuPrimaryISweepSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context)
		{
			Throw.ForNull(smuDscr);

			this.smuDscr = smuDscr;

			this.intrinsic = new SmuIStaircaseSweepIntrinsic();
			this.intrinsic.PrimSmu = this.SecureSmu(this.SmuDscr);

			this.synchronous = new SmuSynchronousISweepSetup(context, SmuDescriptor.CreateVirtual(), this.intrinsic);
		}
		/// <summary>
		/// Presets the caller's synchronous setup before associating it with the new intrinsic, the
		/// same order that the private Preset uses.
		/// </summary>
		protected SmuPrimaryISweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuSynchronousISweepSetup synchronous)
			: base(context)
		{
			Throw.ForNullArgs(smuDscr, synchronous);

			this.smuDscr = smuDscr;

			this.intrinsic = new SmuIStaircaseSweepIntrinsic();
			this.intrinsic.PrimSmu = this.SecureSmu(this.SmuDscr);

			this.synchronous = synchronous;
			this.synchronous.Preset(context);
			this.synchronous.Associate(this.intrinsic);
		}
		/// <summary>
		/// The clones are re-associated so that the copy's synchronous setup points at the copy's
		/// intrinsic, not at the source's.
		/// </summary>
		protected SmuPrimaryISweepSetup(SmuPrimaryISweepSetup x)
			: base(x)
		{
			this.smuDscr = x.smuDscr.Clone();

			this.intrinsic = (SmuISweepIntrinsic)x.intrinsic.Clone();
			this.synchronous = (SmuSynchronousISweepSetup)x.synchronous.Clone();
			this.synchronous.Associate(this.intrinsic);
		}

		/// <summary>
		/// At most one of PrimaryPulsed and SynchronousPulsed is true, because only one intrinsic
		/// type is held; for example, turning synchronous pulsing on while primary-pulsed replaces
		/// the primary-pulse intrinsic.
		/// </summary>
		public override bool PrimaryPulsed
		{
			get { return this.intrinsic is SmuPrimIPulseSweepIntrinsic; }
			set { this.SetPrimaryPulsed(value); }
		}

		public override bool SynchronousPulsed
		{
			get { return this.intrinsic is SmuSyncIPulseSweepIntrinsic; }
			set { this.SetSynchronousPulsed(value); }
		}

		public override string DatumName
		{
			get { return this.SmuDscr.IName; }
		}

		public override IDescriptor Locus
		{
			get { return this.GetLocus(); }
			set { this.SetLocus(value); }
		}

		public override IDescriptorSet Loci
		{
			get { return this.GetLoci(); }
		}

		public override IDescriptor Scale
		{
			get { return this.GetScale(); }
			set { this.SetScale(value); }
		}

		public override IDescriptorSet Scales
		{
			get { return this.GetScales(); }
		}

		public override IQualifiedDouble Start
		{
			get { return this.GetStart(); }
			set { this.SetStart(value); }
		}

		/// <summary>
		/// Starts and Stops both offer the SMU's typical current source values.
		/// </summary>
		public override IQualifiedDouble[] Starts
		{
			get { return this.intrinsic.PrimSmu.Traits.GetTypicalISources(); }
		}

		public override IQualifiedDouble Stop
		{
			get { return this.GetStop(); }
			set { this.SetStop(value); }
		}

		public override IQualifiedDouble[] Stops
		{
			get { return this.intrinsic.PrimSmu.Traits.GetTypicalISources(); }
		}

		public override IQualifiedDouble StepWidth
		{
			get { return this.CalcStepWidth(); }
			set { this.SetStepWidth(value); }
		}

		public override IQualifiedDouble[] StepWidths
		{
			get
			{
				if (!(((ISmuPrimISweepIntrinsic)this.intrinsic).Mode is LogSweepMode))
					return typicalLinearStepWidths;
				else
					return typicalExponentialStepWidths;
			}
		}

		/// <summary>
		/// Reports the intrinsic's Step count as an integral value tagged with an invalid validity
		/// qualifier.
		/// </summary>
		public override IQualifiedDouble StepCount
		{
			get { return this.GetStepCount(); }
		}

		public override int SampleCount
		{
			get { return this.intrinsic.SampleCount; }
		}

		public override IQualifiedDouble Compliance
		{
			get { return this.GetCompliance(); }
			set { this.SetCompliance(value); }
		}

		/// <summary>
		/// Compliance is a voltage limit here because the sweep sources current.
		/// </summary>
		public override IQualifiedDouble[] Compliances
		{
			get { return this.intrinsic.PrimSmu.Traits.GetTypicalVCompliances(); }
		}

		public override IQualifiedDouble PowerCompliance
		{
			get { return this.GetPowerCompliance(); }
			set { this.SetPowerCompliance(value); }
		}

		public override IQualifiedDouble[] PowerCompliances
		{
			get { return this.intrinsic.PrimSmu.Traits.GetTypicalPowerCompliances(); }
		}

		public override SmuSynchronousSweepSetup Synchronous
		{
			get { return this.synchronous; }
		}

		ISmuSynchronousISweepSetup ISmuPrimaryISweepSetup.Synchronous
		{
			get { return this.synchronous; }
		}

		public override object Clone()
		{
			return new SmuPrimaryISweepSetup(this);
		}

		/// <summary>
		/// Turning off synchronous pulsing reverts the intrinsic to staircase only if it was
		/// synchronous-pulsed; a primary-pulse intrinsic is kept.
		/// </summary>
		public override void ClearSynchronous()
		{
			this.synchronous.Enabled = false;
			this.synchronous.SmuDscr = SmuDescriptor.CreateVirtual();

			this.SetSynchronousPulsed(false);
		}

		public override void Inspect()
		{
			// Register current control information...
			this.intrinsic.Inspect();
		}

		/// <summary>
		/// Adds a current datum spanning start to stop and a voltage datum spanning plus or minus
		/// the absolute compliance. If the voltage name clashes, the exception comes after the
		/// current datum has already been added.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			var isrc = this.CreateISrcDatum();
			if (0 <= collection.IndexOf(isrc))
				throw new DuplicateDataNameException(isrc.Name);
			collection.Add(isrc);

			var vcmp = this.CreateVCmpDatum();
			if (0 <= collection.IndexOf(vcmp))
				throw new DuplicateDataNameException(vcmp.Name);
			collection.Add(vcmp);
		}

		/// <summary>
		/// Matches by DatumName alone and returns null when the selection lacks that name.
		/// </summary>
		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			var key = new DatumDescriptor(this.DatumName);

			int index = selection.IndexOf(key);
			if (0 <= index)
				return this.CreateDataGenerator(selection[index]);
			else
				return null;
		}

		public override void Preset(ISetupContext context)
		{
			base.Preset(context);

			this.Preset();
		}

		/// <summary>
		/// Returns false when the intrinsic has no pulse part, or when the setup's SMU is neither
		/// the primary nor the synchronous SMU; otherwise it links the pulse setup to the
		/// intrinsic.
		/// </summary>
		public bool Associate(SmuIPulseSetup setup)
		{
			Throw.ForNull(setup);

			var pulsed = this.intrinsic as ISmuIPulseIntrinsic;
			if (pulsed == null)
				return false;

			var setupDscr = setup.SmuDscr;
			if (!setupDscr.Equals(this.smuDscr) && !setupDscr.Equals(this.synchronous.SmuDscr))
				return false;

			setup.Associate(pulsed);
			return true;
		}

		public new void Associate(SmuIBiasSetup bias)
		{
			base.Associate(bias);
		}

		/// <summary>
		/// Primary commands go out first, bias is fixed up next, and the synchronous SMU is set up
		/// last and only when enabled.
		/// </summary>
		public override void SetUp()
		{
			var commands = this.intrinsic.Inspect().ToCommands();
			foreach (var command in commands)
				this.Context.Cuio.Write(command);

			this.FixUpBias();

			if (this.synchronous.Enabled)
				this.synchronous.SetUp();
		}

		protected override SmuDescriptor GetSmuDscr()
		{
			return this.smuDscr;
		}

		/// <summary>
		/// Changing the SMU also re-secures it on the current intrinsic.
		/// </summary>
		protected override void SetSmuDscr(SmuDescriptor value)
		{
			this.intrinsic.PrimSmu = this.SecureSmu(this.smuDscr = value);
		}

		/// <summary>
		/// While primary-pulsed the hold level is the pulse base; otherwise it is the sweep start.
		/// </summary>
		protected override IQualifiedDouble GetHoldBias()
		{
			if (this.intrinsic is SmuPrimIPulseSweepIntrinsic)
			{
				var ipulse = this.intrinsic as ISmuIPulseIntrinsic;
				return ipulse.PulseBase;
			}
			else
			{
				var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;
				return sweep.Start;
			}
		}

		/// <summary>
		/// Only adjusts linear sweeps; the resolver may change the step count through ref, and the
		/// result is written back.
		/// </summary>
		protected void FixStepWidth(IQualifiedDouble value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			if (sweep.Mode is LinearSweepMode)
			{
				int step = sweep.Step;
				LinearSweepStepResolver.FixStepWidth(value, sweep.Start, sweep.Stop, ref step);
				sweep.Step = step;
			}
		}

		/// <summary>
		/// Re-secures the primary SMU after the base preset, then re-links synchronous to the
		/// intrinsic.
		/// </summary>
		private void Preset()
		{
			this.intrinsic.PrimSmu = this.SecureSmu(this.smuDscr);

			this.synchronous.Preset(this.Context);
			this.synchronous.Associate(this.intrinsic);
		}

		/// <summary>
		/// Each new intrinsic is built from the previous one, and nothing changes when the
		/// requested state already holds.
		/// </summary>
		private void SetPrimaryPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if (!(this.intrinsic is SmuPrimIPulseSweepIntrinsic))
				{
					this.intrinsic = new SmuPrimIPulseSweepIntrinsic(this.intrinsic);
					this.synchronous.Associate(this.intrinsic);
				}
			}
			else if (this.intrinsic is SmuPrimIPulseSweepIntrinsic)
			{
				this.intrinsic = new SmuIStaircaseSweepIntrinsic(this.intrinsic);
				this.synchronous.Associate(this.intrinsic);
			}
		}

		private void SetSynchronousPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if (!(this.intrinsic is SmuSyncIPulseSweepIntrinsic))
				{
					this.intrinsic = new SmuSyncIPulseSweepIntrinsic(this.intrinsic);
					this.synchronous.Associate(this.intrinsic);
				}
			}
			else if (this.intrinsic is SmuSyncIPulseSweepIntrinsic)
			{
				this.intrinsic = new SmuIStaircaseSweepIntrinsic(this.intrinsic);
				this.synchronous.Associate(this.intrinsic);
			}
		}

		private IDescriptor GetLocus()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Locus;
		}

		private void SetLocus(IDescriptor value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			sweep.Locus = value;
		}

		private IDescriptorSet GetLoci()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Loci;
		}

		private IDescriptor GetScale()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Scale;
		}

		private void SetScale(IDescriptor value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			// A value that is not a Series is stored as null.
			sweep.Scale = value as Series;
		}

		private IDescriptorSet GetScales()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Scales;
		}

		private IQualifiedDouble GetStart()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Start;
		}

		private void SetStart(IQualifiedDouble value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			sweep.Start = value;
		}

		private IQualifiedDouble GetStop()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Stop;
		}

		private void SetStop(IQualifiedDouble value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			sweep.Stop = value;
		}

		/// <summary>
		/// Reading StepWidth may rewrite the intrinsic's Step, because the resolver adjusts the
		/// count by ref.
		/// </summary>
		private IQualifiedDouble CalcStepWidth()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			if (sweep.Mode is LogSweepMode)
				return new FullScaleQualifiedDouble(double.NaN, new InvalidValidityQualifier());

			int step = sweep.Step;

			var value = LinearSweepStepResolver.CalcStepWidth(sweep.Start, sweep.Stop, ref step);

			sweep.Step = step;

			return value;
		}

		/// <summary>
		/// Ignored outside LinearSweepMode; the resolver derives the step count from the width and
		/// the start and stop values.
		/// </summary>
		private void SetStepWidth(IQualifiedDouble value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			if (sweep.Mode is LinearSweepMode)
			{
				int step = sweep.Step;
				LinearSweepStepResolver.SetStepWidth(value, sweep.Start, sweep.Stop, ref step);
				sweep.Step = step;
			}
		}

		private IQualifiedDouble GetStepCount()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return new IntegralQualifiedDouble(sweep.Step, new InvalidValidityQualifier());
		}

		private IQualifiedDouble GetCompliance()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.Compliance;
		}

		private void SetCompliance(IQualifiedDouble value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			sweep.Compliance = value;
		}

		private IQualifiedDouble GetPowerCompliance()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			return sweep.PowerCompliance;
		}

		private void SetPowerCompliance(IQualifiedDouble value)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			sweep.PowerCompliance = value;
		}

		private DatumDescriptor CreateISrcDatum()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			// Min takes the start value and max takes the stop value, even when start is greater
			// than stop.
			var range = new QualifiedDoubleRange();
			range.MinValue.Value = sweep.Start.Value;
			range.MaxValue.Value = sweep.Stop.Value;

			return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Current, range);
		}

		private DatumDescriptor CreateVCmpDatum()
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			var range = new QualifiedDoubleRange();
			// For example, a compliance of -2 V gives the range -2 to 2.
			double vcmp = Math.Abs(sweep.Compliance.Value);
			range.MinValue.Value = -1.0 * vcmp;
			range.MaxValue.Value = vcmp;

			return new DatumDescriptor(this.SmuDscr.VName, null, PhysicalUnit.Voltage, range);
		}

		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
		{
			var sweep = (ISmuPrimISweepIntrinsic)this.intrinsic;

			// With fewer than two steps the source is constant, so a bias generator at the start
			// value is used; for example, Step 1 with start 1e-6 yields 1e-6 throughout.
			if (this.intrinsic.Step < 2)
				return new SmuIBiasDataGenerator(datum, this.intrinsic.PrimSmu.Traits, sweep.Ranging, sweep.Start.Value);

			bool isLog = this.intrinsic.Mode is LogSweepMode;
			// Double sweeps, whether linear or log, are flagged so the generator can produce the
			// return leg.
			bool isDbl = this.intrinsic.Mode is LinearDoubleSweepMode || this.intrinsic.Mode is LogDoubleSweepMode;
			return new SmuISweepDataGenerator(datum, this.intrinsic.PrimSmu.Traits, sweep.Ranging, isLog, isDbl, sweep.Start.Value, sweep.Stop.Value, this.intrinsic.Step);
		}
	}
}
