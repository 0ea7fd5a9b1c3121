/*
 * Configures a voltage sweep on a primary SMU and turns it into instrument commands. It holds one
 * sweep intrinsic object, which can be a staircase, a primary-pulsed or a synchronous-pulsed
 * variant, and most properties read or write it through the ISmuPrimVSweepIntrinsic view. A
 * synchronous sweep setup shares that same intrinsic, so every time the intrinsic is replaced or
 * cloned, the synchronous setup is associated with the new object again. SetUp writes the commands
 * the intrinsic yields to the context's Cuio, then fixes up bias and sets up the synchronous sweep
 * when it is enabled.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using SmuDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class SmuPrimaryVSweepSetup: SmuPrimarySweepSetup, ISmuPrimaryVSweepSetup
    {
      /// <summary>
      /// Uses a NullSetupContext and a virtual SMU descriptor, so a setup can be built without a
      /// real instrument or channel.
      /// </summary>
      public SmuPrimaryVSweepSetup()
        : this(new NullSetupContext(),
               SmuDescriptor.CreateVirtual())
      {}

      /// <summary>
      /// The intrinsic starts as a staircase sweep. The synchronous setup gets a virtual descriptor
      /// and is handed this intrinsic at construction.
      /// </summary>
      public SmuPrimaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
        : base (context)
      {
        Throw.ForNull(smuDscr);

        this.smuDscr = smuDscr;
        this.intrinsic = new SmuVStaircaseSweepIntrinsic();
        this.intrinsic.PrimSmu = SecureSmu(this.SmuDscr);
        this.synchronous = new SmuSynchronousVSweepSetup(context,
                                                         SmuDescriptor.CreateVirtual(),
                                                         this.intrinsic);
      }

      /// <summary>
      /// Takes a prebuilt synchronous setup, so it must be preset with the context and then tied to
      /// the freshly created intrinsic.
      /// </summary>
      protected SmuPrimaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr, SmuSynchronousVSweepSetup synchronous)
        : base (context)
      {
        Throw.ForNullArgs(smuDscr, synchronous);

        this.smuDscr = smuDscr;
        this.intrinsic = new SmuVStaircaseSweepIntrinsic();
        this.intrinsic.PrimSmu = SecureSmu(this.SmuDscr);
        this.synchronous = synchronous;
        this.synchronous.Preset(context);
        this.synchronous.Associate(intrinsic);
      }

      /// <summary>
      /// Clones the descriptor, intrinsic and synchronous setup.
      /// </summary>
      protected SmuPrimaryVSweepSetup(SmuPrimaryVSweepSetup x)
        : base (x)
      {
        this.smuDscr = x.smuDscr.Clone();
        this.intrinsic = (SmuVSweepIntrinsic) x.intrinsic.Clone();
        this.synchronous = (SmuSynchronousVSweepSetup) x.synchronous.Clone();
        // Re-ties the cloned synchronous setup to the cloned intrinsic, so the copy does not drive
        // the source object's intrinsic.
        this.synchronous.Associate(this.intrinsic);
      }

      public override bool PrimaryPulsed {
        get {
          // Pulsing is encoded only in the runtime type of the single intrinsic, so no separate
          // flag can disagree with it.
          return this.intrinsic is SmuPrimVPulseSweepIntrinsic;
        }

        set {
          this.SetPrimaryPulsed(value);
        }
      }

      public override bool SynchronousPulsed {
        get {
          return this.intrinsic is SmuSyncVPulseSweepIntrinsic;
        }

        set {
          this.SetSynchronousPulsed(value);
        }
      }

      /// <summary>
      /// Names the voltage datum after the SMU descriptor's VName. CollectData and SelectDatum both
      /// match on this name.
      /// </summary>
      public override string DatumName {
        get {
          return this.SmuDscr.VName;
        }
      }

      public override IDescriptor Locus {
        get {
          return this.GetLocus();
        }

        set {
          this.SetLocus(value);
        }
      }

      public override IDescriptorSet Loci {
        get {
          return this.GetLoci();
        }
      }

      public override IDescriptor Scale {
        get {
          return this.GetScale();
        }

        set {
          this.SetScale(value);
        }
      }

      public override IDescriptorSet Scales {
        get {
          return this.GetScales();
        }
      }

      public override IQualifiedDouble Start {
        get {
          return this.GetStart();
        }

        set {
          this.SetStart(value);
        }
      }

      /// <summary>
      /// Offered linear step widths follow a 1, 2, 5 pattern per decade, from 1.0e-3 up to 5.0.
      /// </summary>
      static readonly IQualifiedDouble[] typicalLinearStepWidths = {
        new FullScaleQualifiedDouble(1.0e-3),
        new FullScaleQualifiedDouble(2.0e-3),
        new FullScaleQualifiedDouble(5.0e-3),
        new FullScaleQualifiedDouble(1.0e-2),
        new FullScaleQualifiedDouble(2.0e-2),
        new FullScaleQualifiedDouble(5.0e-2),
        new FullScaleQualifiedDouble(1.0e-1),
        new FullScaleQualifiedDouble(2.0e-1),
        new FullScaleQualifiedDouble(5.0e-1),
        new FullScaleQualifiedDouble(1.0),
        new FullScaleQualifiedDouble(2.0),
        new FullScaleQualifiedDouble(5.0)
      };

      /// <summary>
      /// Log sweeps offer no typical step widths, because their step width is not defined (see
      /// CalcStepWidth).
      /// </summary>
      static readonly IQualifiedDouble[] typicalExponentialStepWidths = new IQualifiedDouble[0];

      /// <summary>
      /// Start and Stop suggestions both come from the primary SMU's typical voltage sources.
      /// </summary>
      public override IQualifiedDouble[] Starts {
        get {
          return this.intrinsic.PrimSmu.Traits.GetTypicalVSources();
        }
      }

      public override IQualifiedDouble Stop {
        get {
          return this.GetStop();
        }

        set {
          this.SetStop(value);
        }
      }

      public override IQualifiedDouble[] Stops {
        get {
          return this.intrinsic.PrimSmu.Traits.GetTypicalVSources();
        }
      }

      /// <summary>
      /// Reading this can change the step count, because CalcStepWidth writes back the count the
      /// resolver returns.
      /// </summary>
      public override IQualifiedDouble StepWidth {
        get {
          return this.CalcStepWidth();
        }

        set {
          this.SetStepWidth(value);
        }
      }

      public override IQualifiedDouble[] StepWidths {
        get {
          // Picks the empty list when Mode is LogSweepMode and the 1-2-5 list otherwise.
          return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Mode is LogSweepMode ? typicalExponentialStepWidths : typicalLinearStepWidths;
        }
      }

      public override IQualifiedDouble StepCount {
        get {
          return this.GetStepCount();
        }
      }

      public override int SampleCount {
        get {
          return this.intrinsic.SampleCount;
        }
      }

      public override IQualifiedDouble Compliance {
        get {
          return this.GetCompliance();
        }

        set {
          this.SetCompliance(value);
        }
      }

      public override IQualifiedDouble[] Compliances {
        get {
          return this.intrinsic.PrimSmu.Traits.GetTypicalICompliances();
        }
      }

      public override IQualifiedDouble PowerCompliance {
        get {
          return this.GetPowerCompliance();
        }

        set {
          this.SetPowerCompliance(value);
        }
      }

      public override IQualifiedDouble[] PowerCompliances {
        get {
          return this.intrinsic.PrimSmu.Traits.GetTypicalPowerCompliances();
        }
      }

      public override SmuSynchronousSweepSetup Synchronous {
        get {
          return this.synchronous;
        }
      }

      ISmuSynchronousVSweepSetup ISmuPrimaryVSweepSetup.Synchronous {
        get {
          return this.synchronous;
        }
      }

      public override object Clone()
      {
        return new SmuPrimaryVSweepSetup(this);
      }

      public override void ClearSynchronous()
      {
        // Disables the synchronous sweep and moves it to a virtual SMU. It also drops synchronous
        // pulsing, which swaps a synchronous-pulsed intrinsic back to a staircase one.
        this.synchronous.Enabled = false;
        this.synchronous.SmuDscr = SmuDescriptor.CreateVirtual();
        this.SetSynchronousPulsed(false);
      }

      public override void Inspect()
      {
        this.intrinsic.Inspect();
      }

      public override void ConfineSourceRange()
      {
        // Primary and synchronous ranges are confined to the larger magnitude of start and stop.
        // For example, start -2 and stop 1 confine to 2.
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        double primStart = Math.Abs(pri.Start.Value);
        double primStop = Math.Abs(pri.Stop.Value);

        this.intrinsic.PrimSmu.ConfineVsRange(pri.Ranging, Math.Max(primStart, primStop));

        if (this.synchronous.Enabled)
          {
            // The synchronous parameters come from the same intrinsic object, seen through its
            // ISmuSyncVSweepIntrinsic view.
            ISmuSyncVSweepIntrinsic sync = this.intrinsic;

            double syncStart = Math.Abs(sync.Start.Value);
            double syncStop = Math.Abs(sync.Stop.Value);

            this.intrinsic.SyncSmu.ConfineVsRange(sync.Ranging, Math.Max(syncStart, syncStop));
          }
      }

      public override void CollectData(DatumDescriptorSet collection)
      {
        Throw.ForNull(collection);

        // Adds the voltage datum and then the current datum. If the current name is a duplicate,
        // the voltage datum has already been added when the exception is thrown.
        DatumDescriptor vsrcDatum = this.CreateVSrcDatum();

        if (collection.IndexOf(vsrcDatum) >= 0)
          {
            throw new DuplicateDataNameException(vsrcDatum.Name);
          }

        collection.Add(vsrcDatum);

        DatumDescriptor icmpDatum = this.CreateICmpDatum();

        if (collection.IndexOf(icmpDatum) >= 0)
          {
            throw new DuplicateDataNameException(icmpDatum.Name);
          }

        collection.Add(icmpDatum);
      }

      public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
      {
        Throw.ForNull(selection);

        // Looks up this setup's voltage datum by name only. It returns null when the selection
        // does not contain it.
        int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

        return index >= 0 ? this.CreateDataGenerator(selection[index]) : null;
      }

      public override void Preset(ISetupContext context)
      {
        base.Preset(context);
        // Runs after the base preset, so the SMU is secured again and the synchronous setup is
        // preset against the current Context.
        this.Preset();
      }

      public bool Associate(SmuVPulseSetup setup)
      {
        Throw.ForNull(setup);

        // Returns false without touching the pulse setup when the intrinsic has no pulsed variant.
        // It also returns false when the pulse setup's SMU is neither the primary nor the
        // synchronous one.
        ISmuVPulseIntrinsic pulsed = this.intrinsic as ISmuVPulseIntrinsic;

        if (pulsed == null)
          {
            return false;
          }

        if ((!setup.SmuDscr.Equals(this.smuDscr)) && (!setup.SmuDscr.Equals(this.synchronous.SmuDscr)))
            return false;

        setup.Associate(pulsed);

        return true;
      }

      public void Associate(SmuVBiasSetup bias)
      {
        base.Associate(bias);
      }

      public override void SetUp()
      {
        // Commands come from a fresh Inspect of the intrinsic. They are written before FixUpBias
        // and before the synchronous setup's own commands.
        ICommand[] commands = this.intrinsic.Inspect().ToCommands();

        for (int i = 0; i < commands.Length; i++)
          {
            this.Context.Cuio.Write(commands[i]);
          }

        this.FixUpBias();

        if (this.synchronous.Enabled)
          {
            this.synchronous.SetUp();
          }
      }

      protected override SmuDescriptor GetSmuDscr()
      {
        return this.smuDscr;
      }

      protected override void SetSmuDscr(SmuDescriptor value)
      {
        // Stores the new descriptor first, then passes it to SecureSmu and assigns the result as
        // the primary SMU.
        this.intrinsic.PrimSmu = SecureSmu(this.smuDscr = value);
      }

      protected override IQualifiedDouble GetHoldBias()
      {
        // A primary-pulsed sweep holds at its pulse base, while every other variant holds at the
        // sweep start.
        return this.intrinsic is SmuPrimVPulseSweepIntrinsic ?
          (this.intrinsic as ISmuVPulseIntrinsic).PulseBase : ((ISmuPrimVSweepIntrinsic) this.intrinsic).Start;
      }

      protected void FixStepWidth(IQualifiedDouble value)
      {
        ISmuPrimVSweepIntrinsic intr = this.intrinsic;

        // Only a LinearSweepMode sweep is adjusted. In any other mode the value is ignored and
        // Step is left unchanged.
        if (intr.Mode is LinearSweepMode)
          {
            int step = intr.Step;

            LinearSweepStepResolver.FixStepWidth(value, intr.Start, intr.Stop, ref step);
            intr.Step = step;
          }
      }

      private void Preset()
      {
        // The SMU is secured again from the stored descriptor, because a preset may follow a
        // context change.
        this.intrinsic.PrimSmu = SecureSmu(this.smuDscr);
        this.synchronous.Preset(Context);
        this.synchronous.Associate(intrinsic);
      }

      private void SetPrimaryPulsed(bool pulsed)
      {
        if (pulsed)
          {
            // Wraps the current intrinsic in a primary-pulsed one, unless it already has that
            // type. Because the new object replaces the old one, the synchronous setup must be
            // re-associated.
            if (!(this.intrinsic is SmuPrimVPulseSweepIntrinsic))
              {
                this.intrinsic = new SmuPrimVPulseSweepIntrinsic(this.intrinsic);
                this.synchronous.Associate(this.intrinsic);
              }

          }
        else if (this.intrinsic is SmuPrimVPulseSweepIntrinsic)
          {
            // Turning primary pulsing off rebuilds a staircase intrinsic from the pulsed one. It
            // only does this when the intrinsic is of the primary-pulsed type.
            this.intrinsic = new SmuVStaircaseSweepIntrinsic(this.intrinsic);
            this.synchronous.Associate(this.intrinsic);
          }
      }

      private void SetSynchronousPulsed(bool pulsed)
      {
        if (pulsed)
          {
            // Since only one intrinsic is held, turning on synchronous pulsing replaces whatever
            // intrinsic is present, unless it already has the synchronous-pulsed type.
            if (!(this.intrinsic is SmuSyncVPulseSweepIntrinsic))
              {
                this.intrinsic = new SmuSyncVPulseSweepIntrinsic(this.intrinsic);
                this.synchronous.Associate(this.intrinsic);
              }

          }
        else if (this.intrinsic is SmuSyncVPulseSweepIntrinsic)
          {
            // Turning synchronous pulsing off reverts only a synchronous-pulsed intrinsic to a
            // staircase one.
            this.intrinsic = new SmuVStaircaseSweepIntrinsic(this.intrinsic);
            this.synchronous.Associate(this.intrinsic);
          }
      }

      private IDescriptor GetLocus()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Locus;
      }

      private void SetLocus(IDescriptor value)
      {
        ((ISmuPrimVSweepIntrinsic) this.intrinsic).Locus = value;
      }

      private IDescriptorSet GetLoci()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Loci;
      }

      private IDescriptor GetScale()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Scale;
      }

      private void SetScale(IDescriptor value)
      {
        ((ISmuPrimVSweepIntrinsic) this.intrinsic).Scale = value as Series;
      }

      private IDescriptorSet GetScales()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Scales;
      }

      private IQualifiedDouble GetStart()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Start;
      }

      private void SetStart(IQualifiedDouble value)
      {
        ((ISmuPrimVSweepIntrinsic) this.intrinsic).Start = value;
      }

      private IQualifiedDouble GetStop()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Stop;
      }

      private void SetStop(IQualifiedDouble value)
      {
        ((ISmuPrimVSweepIntrinsic) this.intrinsic).Stop = value;
      }

      private IQualifiedDouble CalcStepWidth()
      {
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        // Log sweeps report NaN marked with an InvalidValidityQualifier instead of a width.
        if (pri.Mode is LogSweepMode)
          {
            return new FullScaleQualifiedDouble(Double.NaN, new InvalidValidityQualifier());
          }

        int step = pri.Step;
        // The resolver derives the width from start, stop and the step count, and may adjust the
        // count through the ref parameter.
        IQualifiedDouble stepWidth = LinearSweepStepResolver.CalcStepWidth(pri.Start, pri.Stop, ref step);

        // The resolver's step count is written back, so the getter can change the intrinsic.
        pri.Step = step;

        return stepWidth;
      }

      private void SetStepWidth(IQualifiedDouble value)
      {
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        if (pri.Mode is LinearSweepMode)
          {
            int step = pri.Step;

            // Changing the width keeps start and stop as they are and lets the resolver update the
            // step count.
            LinearSweepStepResolver.SetStepWidth(value, pri.Start, pri.Stop, ref step);
            pri.Step = step;
          }
      }

      private IQualifiedDouble GetStepCount()
      {
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        // The step count is reported as an integral value with an InvalidValidityQualifier.
        return new IntegralQualifiedDouble(pri.Step, new InvalidValidityQualifier());
      }

      private IQualifiedDouble GetCompliance()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).Compliance;
      }

      private void SetCompliance(IQualifiedDouble value)
      {
        ((ISmuPrimVSweepIntrinsic) this.intrinsic).Compliance = value;
      }

      private IQualifiedDouble GetPowerCompliance()
      {
        return ((ISmuPrimVSweepIntrinsic) this.intrinsic).PowerCompliance;
      }

      private void SetPowerCompliance(IQualifiedDouble value)
      {
        ((ISmuPrimVSweepIntrinsic) this.intrinsic).PowerCompliance = value;
      }

      private DatumDescriptor CreateVSrcDatum()
      {
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        QualifiedDoubleRange range = new QualifiedDoubleRange();

        // Min and max take Start and Stop as given, without ordering. A sweep from 1 down to -1
        // gives min 1 and max -1.
        range.MinValue.Value = pri.Start.Value;
        range.MaxValue.Value = pri.Stop.Value;

        return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Voltage, range);
      }

      private DatumDescriptor CreateICmpDatum()
      {
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        QualifiedDoubleRange range = new QualifiedDoubleRange();

        // The current range is symmetric around zero. A compliance of 0.1 or -0.1 both give -0.1
        // to 0.1.
        double abs = Math.Abs(pri.Compliance.Value);

        range.MinValue.Value = -1.0 * abs;
        range.MaxValue.Value = abs;

        // Named after the descriptor's IName, unlike the voltage datum, which uses VName.
        return new DatumDescriptor(this.SmuDscr.IName, null, PhysicalUnit.Current, range);
      }

      private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
      {
        ISmuPrimVSweepIntrinsic pri = this.intrinsic;

        // A step count of 0 or 1 is treated as a single point, so the data generator holds the
        // start voltage as a bias.
        if (this.intrinsic.Step < 2)
          {
            return new SmuVBiasDataGenerator(datum, this.intrinsic.PrimSmu.Traits, pri.Ranging, pri.Start.Value);
          }

        // Tells log from linear, and single from double sweeps, by the runtime type of Mode.
        bool logarithm = this.intrinsic.Mode is Intrinsics.LogSweepMode;
        bool dual= (this.intrinsic.Mode is Intrinsics.LinearDoubleSweepMode) ||
          (this.intrinsic.Mode is Intrinsics.LogDoubleSweepMode);

        return new SmuVSweepDataGenerator(datum, this.intrinsic.PrimSmu.Traits,
                                          pri.Ranging, logarithm, dual, pri.Start.Value,
                                          pri.Stop.Value, this.intrinsic.Step);
      }

      /// <summary>
      /// Replaced whenever pulsing is toggled. The synchronous setup must always be associated with
      /// the current object.
      /// </summary>
      private SmuVSweepIntrinsic intrinsic;
      /// <summary>
      /// The primary SMU. SetSmuDscr and Preset rebuild the intrinsic's PrimSmu from it.
      /// </summary>
      private SmuDescriptor smuDscr;
      /// <summary>
      /// Shares this setup's intrinsic. SetUp runs it only when it is enabled.
      /// </summary>
      private SmuSynchronousVSweepSetup synchronous;
    }
}
