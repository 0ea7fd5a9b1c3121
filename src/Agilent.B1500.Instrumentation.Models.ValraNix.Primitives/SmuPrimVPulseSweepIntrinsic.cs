/*
 * Builds a voltage pulse sweep for a primary SMU, with an optional synchronous voltage sweep on a
 * second SMU, and keeps all settings in two command objects: pwv for the primary and wsv for the
 * sync side. The protected getters and setters override the base sweep class, and each setter
 * checks values against the SMU's traits before storing them. Inspect writes the qualified values
 * back into pwv and wsv, derives the sync start and stop from the primary peaks, and checks
 * compliance against the power limits. ToCommands then assigns the current channels and emits the
 * command list.
 */
using System;
using ValraNix = Agilent.B1500.Instrumentation.Models.ValraNix;
using IQd = Agilent.B1500.DataModels.IQualifiedDouble;
using IDsc = Agilent.B1500.DataModels.IDescriptor;
using Ss = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Se = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Si = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.SetupIntrinsic;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class SmuPrimVPulseSweepIntrinsic : SmuVSweepIntrinsic, ISmuVPulseIntrinsic
  {
    /// <summary />
    public class Default : SmuVSweepIntrinsic.Default
    {
      /// <summary />
      public static readonly new ValraNix.Intrinsics.LinearSweepMode Mode = ValraNix.Intrinsics.LinearSweepMode.Single;

      /// <summary />
      public const double PulseBase = 0.0;
    }

    /// <summary>
    /// Uses a VirtualSmu as the primary and passes no sync SMU.
    /// </summary>
    public SmuPrimVPulseSweepIntrinsic()
      : this(new VirtualSmu(), null)
    {
    }

    public SmuPrimVPulseSweepIntrinsic(Smu primSmu)
      : this(primSmu, null)
    {
    }

    /// <summary>
    /// Chained assignments give pwv and wsv the same ranging, start/stop (peak start/stop for pwv)
    /// and compliance at the start. Mode comes from this class's Default, which hides the base Mode
    /// with Single; the other values come from the inherited base Default.
    /// </summary>
    public SmuPrimVPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
      : base(primSmu, syncSmu)
    {
      this.pwv = new ValraNix.Intrinsics.Pwv();
      this.wsv = new ValraNix.Intrinsics.Wsv();
      this.pwv.Mode = SmuPrimVPulseSweepIntrinsic.Default.Mode;
      this.pwv.Step = Default.Step;
      this.pwv.Ranging = this.wsv.Ranging = SmuPrimVPulseSweepIntrinsic.Default.Ranging;
      this.pwv.PulsePeakStart = this.wsv.Start = Default.Start;
      this.pwv.PulsePeakStop = this.wsv.Stop = Default.Stop;
      this.pwv.Compliance = this.wsv.Compliance = Default.Compliance;
      this.wsv.PowerCompliance = Default.PowerCompliance;
    }

    /// <summary>
    /// Converts a general voltage sweep into this pulse sweep. A double locus maps to Double and
    /// any other locus maps to Single. Each setting is copied through its own try block, so a value
    /// that a setter rejects falls back to the default for that field only, and the remaining
    /// fields are still copied. Scale and primary power compliance are not copied.
    /// </summary>
    public SmuPrimVPulseSweepIntrinsic(SmuVSweepIntrinsic x)
      : base(x)
    {
      this.pwv = new ValraNix.Intrinsics.Pwv();
      this.wsv = new ValraNix.Intrinsics.Wsv();

      this.pwv.Mode = (x.Mode.Locus.Equals(ValraNix.Intrinsics.SweepMode.DoubleLocus))
        ? ValraNix.Intrinsics.LinearSweepMode.Double : ValraNix.Intrinsics.LinearSweepMode.Single;

      this.pwv.Step = x.Step;

      // Reading x through this interface gives its primary-side Ranging, Start, Stop and
      // Compliance, as distinct from the sync-side members read through sv below.
      ISmuPrimVSweepIntrinsic pv = x;

      try
      {
        this.SetPrimRanging(pv.Ranging);
      }
      catch
      {
        this.pwv.Ranging = SmuPrimVPulseSweepIntrinsic.Default.Ranging;
      }

      try
      {
        this.SetPrimStart(pv.Start);
      }
      catch
      {
        this.pwv.PulsePeakStart = Default.Start;
      }

      try
      {
        this.SetPrimStop(pv.Stop);
      }
      catch
      {
        this.pwv.PulsePeakStop = Default.Stop;
      }

      try
      {
        this.SetPrimCompliance(pv.Compliance);
      }
      catch
      {
        this.pwv.Compliance = Default.Compliance;
      }

      // Reading through the sync interface gives the values of x that belong to the sync SMU.
      ISmuSyncVSweepIntrinsic sv = x;

      try
      {
        this.SetSyncRanging(sv.Ranging);
      }
      catch
      {
        this.wsv.Ranging = SmuPrimVPulseSweepIntrinsic.Default.Ranging;
      }

      try
      {
        this.SetSyncStart(sv.Start);
      }
      catch
      {
        this.wsv.Start = Default.Start;
      }

      try
      {
        this.SetSyncStop(sv.Stop);
      }
      catch
      {
        this.wsv.Stop = Default.Stop;
      }

      try
      {
        this.SetSyncCompliance(sv.Compliance);
      }
      catch
      {
        this.wsv.Compliance = Default.Compliance;
      }

      try
      {
        this.SetSyncPowerCompliance(sv.PowerCompliance);
      }
      catch
      {
        this.wsv.PowerCompliance = Default.PowerCompliance;
      }
    }

    /// <summary />
    protected SmuPrimVPulseSweepIntrinsic(SmuPrimVPulseSweepIntrinsic x)
      : base(x)
    {
      // Called by Clone; the base part is copied by the base copy constructor, and both command
      // objects are cloned as well.
      this.pwv = (ValraNix.Intrinsics.Pwv)x.pwv.Clone();
      this.wsv = (ValraNix.Intrinsics.Wsv)x.wsv.Clone();
    }

    /// <summary />
    public IQd PulseBase
    {
      get
      {
        return this.GetPulseBase();
      }

      set
      {
        this.SetPulseBase(value);
      }
    }

    /// <summary />
    public override object Clone()
    {
      // Goes through the protected copy constructor, so the result is of this type with cloned pwv
      // and wsv.
      return new SmuPrimVPulseSweepIntrinsic(this);
    }

    /// <summary>
    /// The channels are taken from the SMUs each time this is called, so any channel change made
    /// after construction is picked up here. The Fl command is built with Switch.Off and covers
    /// only the primary channel.
    /// </summary>
    public override ValraNix.Intrinsics.ICommand[] ToCommands()
    {
      Si.AssertICmpKeepingLowerLimit(this.pwv);

      this.AssertPrimKeepingResolution();

      this.pwv.Channel = this.PrimSmu.Channel;
      this.wsv.Channel = this.SyncSmu.Channel;

      ValraNix.Intrinsics.Fl fl = new ValraNix.Intrinsics.Fl(ValraNix.Intrinsics.Switch.Off);
      fl.Channels = new ValraNix.Intrinsics.ChannelCollection(new ValraNix.Intrinsics.Channel[] { this.pwv.Channel });

      // The sync sweep is left out when there is no sync channel or when it is the same channel as
      // the primary. Such a setup yields two commands; a distinct sync channel yields three.
      if ((this.wsv.Channel.Equals(ValraNix.Intrinsics.Channel.Null)) ||
          (this.pwv.Channel.Equals(this.wsv.Channel)))
      {
        return new ValraNix.Intrinsics.ICommand[] { this.pwv, fl };
      }
      else
      {
        return new ValraNix.Intrinsics.ICommand[] { this.pwv, fl, this.wsv };
      }
    }

    /// <summary>
    /// Each assignment stores the getter's qualified value in pwv or wsv and then checks its
    /// magnitude, which throws on failure. AssertPrimPowerInRange runs after these writes, so it
    /// sees the stored base and peak values.
    /// </summary>
    public override SmuVSweepIntrinsic Inspect()
    {
      this.VerifyPrimSource(this.pwv.PulseBase = this.GetPulseBase().Value);
      this.VerifyPrimSource(this.pwv.PulsePeakStart = this.GetPrimStart().Value);
      this.VerifyPrimSource(this.pwv.PulsePeakStop = this.GetPrimStop().Value);
      this.VerifyPrimCompliance(this.pwv.Compliance = this.GetPrimCompliance().Value);

      this.AssertPrimPowerInRange();

      // SetSyncDomain runs before the sync start and stop are read, so those values come from
      // offset and ratio applied to the primary peaks rather than from any value set earlier.
      if (!this.SyncSmu.Channel.Equals(ValraNix.Intrinsics.Channel.Null))
      {
        this.SetSyncDomain();

        this.VerifySyncSource(this.wsv.Start = this.GetSyncStart().Value);
        this.VerifySyncSource(this.wsv.Stop = this.GetSyncStop().Value);
        this.VerifySyncCompliance(this.wsv.Compliance = this.GetSyncCompliance().Value);
        this.VerifySyncPowerCompliance(this.wsv.PowerCompliance = this.GetSyncPowerCompliance().Value);

        this.AssertSyncPowerInRange();
      }

      return this;
    }

    /// <summary />
    protected override ValraNix.Intrinsics.SweepMode GetMode()
    {
      return this.pwv.Mode;
    }

    /// <summary />
    protected override IDsc GetLocus()
    {
      return this.pwv.Mode.Locus;
    }

    /// <summary />
    protected override void SetLocus(IDsc value)
    {
      // An unchanged locus returns early. Any locus other than Double's locus becomes Single, so
      // unrecognised values do not throw.
      if (this.pwv.Mode.Locus.Equals(value)) return;

      this.pwv.Mode = (ValraNix.Intrinsics.LinearSweepMode.Double.
                      Locus.Equals(value))
        ? ValraNix.Intrinsics.LinearSweepMode.Double : ValraNix.Intrinsics.LinearSweepMode.Single;
    }

    /// <summary />
    protected override Ss.Series GetScale()
    {
      // Only the linear scale is offered, and SetScale ignores whatever value it is given.
      return Ss.SweepScale.Linear;
    }

    /// <summary />
    protected override void SetScale(Ss.Series value)
    {
      // Do nothing.
    }

    /// <summary />
    protected override Ss.SeriesSet GetScales()
    {
      return Ss.SweepScale.LinearSet;
    }

    /// <summary />
    protected override int GetStep()
    {
      return this.pwv.Step;
    }

    /// <summary />
    protected override void SetStep(int value)
    {
      this.pwv.Step = value;
    }

    /// <summary />
    protected override ValraNix.Intrinsics.SmuVsRanging GetPrimRanging()
    {
      return this.pwv.Ranging;
    }

    /// <summary />
    protected override void SetPrimRanging(ValraNix.Intrinsics.SmuVsRanging value)
    {
      this.pwv.Ranging = value;
    }

    /// <summary />
    protected override ValraNix.Intrinsics.SmuVsRangingSet GetPrimRangings()
    {
      // The available rangings come from the SMU traits, not from the stored command.
      return this.PrimSmu.Traits.VsRangings;
    }

    /// <summary />
    protected override IQd GetPrimStart()
    {
      // The resolution follows the current primary source range. Because that range depends on the
      // peaks and the base, changing the stop can change the resolution reported for the start.
      return Si.CreateQualifiedDouble(this.pwv.PulsePeakStart, this.GetPrimSourceRange().Resolution);
    }

    /// <summary />
    protected override void SetPrimStart(IQd value)
    {
      // A null value means the default. VerifyPrimSource throws before the assignment, so a
      // rejected value leaves the previous peak start in place.
      double r = (value == null) ? Default.Start : value.Value;

      this.pwv.PulsePeakStart = this.VerifyPrimSource(r);
    }

    /// <summary />
    protected override IQd GetPrimStop()
    {
      return Si.CreateQualifiedDouble(this.pwv.PulsePeakStop, this.GetPrimSourceRange().Resolution);
    }

    /// <summary />
    protected override void SetPrimStop(IQd value)
    {
      double r = (value == null) ? Default.Stop : value.Value;

      this.pwv.PulsePeakStop = this.VerifyPrimSource(r);
    }

    /// <summary />
    protected override IQd GetPrimCompliance()
    {
      // The compliance is qualified as a pulsed, auto-ranging current.
      return this.PrimSmu.Traits.CreateAutoRangingPulsedIsValue(this.pwv.Compliance);
    }

    /// <summary />
    protected override void SetPrimCompliance(IQd value)
    {
      double i = (value == null) ? Default.Compliance : value.Value;

      this.pwv.Compliance = this.VerifyPrimCompliance(i);
    }

    /// <summary />
    protected override IQd GetPrimPowerCompliance()
    {
      // Built from 0.0 and false whatever was set, and SetPrimPowerCompliance discards its
      // argument, so the primary side never holds a power compliance.
      return Si.CreatePwrCmp(this.PrimSmu, 0.0, false);
    }

    /// <summary />
    protected override void SetPrimPowerCompliance(IQd value)
    {
      // Do nothing.
    }
    
    /// <summary />
    protected override ValraNix.Intrinsics.SmuVsRanging GetSyncRanging()
    {
      return this.wsv.Ranging;
    }

    /// <summary />
    protected override void SetSyncRanging(ValraNix.Intrinsics.SmuVsRanging value)
    {
      this.wsv.Ranging = value;
    }

    /// <summary />
    protected override ValraNix.Intrinsics.SmuVsRangingSet GetSyncRangings()
    {
      return this.SyncSmu.Traits.VsRangings;
    }   

    /// <summary />
    protected override void SetSyncDomain()
    {
      // Example: with offset 0.1, ratio 2, peak start 0.5 and peak stop 1.5, the sync start is 0.1
      // + 2 × 0.5 = 1.1 and the sync stop is 0.1 + 2 × 1.5 = 3.1.
      this.wsv.Start = this.offset + (this.ratio * this.pwv.PulsePeakStart);
      this.wsv.Stop = this.offset + (this.ratio * this.pwv.PulsePeakStop);
    }

    private ValraNix.Intrinsics.SmuVsRange GetPrimSourceRange()
    {
      try{
        // The range must cover the largest magnitude among peak start, peak stop and base.
        // Example: start -2, stop 1 and base 0.5 give 2.
        double maximumMagnitude =
          Math.Max(Math.Abs(this.pwv.PulsePeakStart), Math.Abs(this.pwv.PulsePeakStop));

        maximumMagnitude = Math.Max(maximumMagnitude,
                                    Math.Abs(this.pwv.PulseBase));

        return this.PrimSmu.Traits.GetVsRange(this.pwv.Ranging, maximumMagnitude);
      }
      catch{
        // If the range lookup throws, the method falls back to auto ranging at the maximum voltage
        // the SMU allows at 0 current.
        return this.PrimSmu.Traits.GetVsRange(
          ValraNix.Intrinsics.SmuVsRanging.VsAuto, this.PrimSmu.Traits.GetMaxVsFor(0.0));
      }
    }

    /// <summary />
    protected override ValraNix.Intrinsics.SmuVsRange GetSyncSourceRange()
    {
      try
      {
        // Only start and stop are considered here; the sync side has no pulse base.
        double maximumMagnitude = Math.Max(Math.Abs(this.wsv.Start), Math.Abs(this.wsv.Stop));

        return this.SyncSmu.Traits.GetVsRange(this.wsv.Ranging, maximumMagnitude);
      }
      catch
      {       
        return this.SyncSmu.Traits.GetVsRange(
          ValraNix.Intrinsics.SmuVsRanging.VsAuto, this.SyncSmu.Traits.GetMaxVsFor(0.0));
      }
    }

    /// <summary />
    protected override IQd GetSyncStart()
    {
      return Si.CreateQualifiedDouble(this.wsv.Start, this.GetSyncSourceRange().Resolution);
    }

    /// <summary />
    protected override IQd GetSyncStop()
    {
      return Si.CreateQualifiedDouble(this.wsv.Stop, this.GetSyncSourceRange().Resolution);
    }

    /// <summary />
    protected override IQd GetSyncCompliance()
    {
      // How the compliance is qualified depends on the stored power compliance. The auto-ranging
      // current form is used only when Si.IsPwrCmpOff accepts it; otherwise the raw value is
      // qualified with 0.0 and false.
      if (Si.IsPwrCmpOff(this.wsv.PowerCompliance))
      {
        return this.SyncSmu.Traits.CreateAutoRangingIsValue(this.wsv.Compliance);
      }
      else
      {
        return Si.CreateQualifiedDouble(this.wsv.Compliance, 0.0, false);
      }
    }

    /// <summary />
    protected override void SetSyncCompliance(IQd value)
    {
      double d = (value == null) ? Default.Compliance : value.Value;

      this.wsv.Compliance = this.VerifySyncCompliance(d);
    }

    /// <summary />
    protected override IQd GetSyncPowerCompliance()
    {
      return Si.CreatePwrCmp(this.SyncSmu, this.wsv.PowerCompliance);
    }

    /// <summary />
    protected override void SetSyncPowerCompliance(IQd value)
    {
      double d = (value == null) ? Default.PowerCompliance : value.Value;

      this.wsv.PowerCompliance = this.VerifySyncPowerCompliance(d);
    }

    /// <summary />
    private void SetSyncStart(IQd value)
    {
      // Unlike the other setters, the sync start and stop are stored without verification. Inspect
      // verifies them later, after SetSyncDomain has overwritten them.
      this.wsv.Start = (value == null) ? Default.Start : value.Value;
    }

    /// <summary />
    private void SetSyncStop(IQd value)
    {
      this.wsv.Stop = (value == null) ? Default.Stop : value.Value;
    }

    /// <summary />
    private IQd GetPulseBase()
    {
      return Si.CreateQualifiedDouble(this.pwv.PulseBase, this.GetPrimSourceRange().Resolution);
    }

    /// <summary />
    private void SetPulseBase(IQd value)
    {
      // A null value gives a base of 0.0 from Default.PulseBase, and the base must meet the same
      // voltage limit as the peaks.
      double vb = (value == null) ? Default.PulseBase : value.Value;

      this.pwv.PulseBase = this.VerifyPrimSource(vb);
    }

    /// <summary />
    private double VerifyPrimSource(double value)
    {
      // The limit is the maximum voltage at 0 current, compared by magnitude, so it applies
      // equally to both polarities. Example: with m of 100, -100 passes and 100.5 throws, and the
      // exception carries the SMU name and m.
      double m = this.PrimSmu.Traits.GetMaxVsFor(0.0);

      if (Math.Abs(value) <= m) return value;

      string n = this.PrimSmu.Traits.Qualifier.Name;
      throw new Se.SmuVSrcOutOfRangeException(n, m);
    }

    /// <summary />
    private double VerifyPrimCompliance(double value)
    {
      // The same check applied to current: the compliance magnitude may not exceed the maximum
      // current at 0 V.
      double i = this.PrimSmu.Traits.GetMaxIsFor(0.0);

      if (Math.Abs(value) <= i) return value;

      string n = this.PrimSmu.Traits.Qualifier.Name;
      throw new Se.SmuICmpOutOfRangeException(n, i);
    }

    /// <summary />
    private double VerifySyncSource(double value)
    {
      double m = this.SyncSmu.Traits.GetMaxVsFor(0.0);

      if (Math.Abs(value) <= m) return value;

      string n = this.SyncSmu.Traits.Qualifier.Name;
      throw new Se.SmuVSrcOutOfRangeException(n, m);
    }

    /// <summary />
    private double VerifySyncCompliance(double value)
    {
      double i = this.SyncSmu.Traits.GetMaxIsFor(0.0);

      if (Math.Abs(value) <= i) return value;

      string n = this.SyncSmu.Traits.Qualifier.Name;
      throw new Se.SmuICmpOutOfRangeException(n, i);
    }

    /// <summary />
    private double VerifySyncPowerCompliance(double value)
    {
      // The sync power compliance is bounded only by the SMU's MaxPower, compared by magnitude.
      double p = this.SyncSmu.Traits.MaxPower;

      if (Math.Abs(value) <= p) return value;

      string n = this.SyncSmu.Traits.Qualifier.Name;
      throw new Se.SmuPwrCmpOutOfRangeException(n, p);
    }

    /// <summary />
    private void AssertPrimPowerInRange()
    {
      // The compliance must fit the smallest maximum current allowed at any of the three voltages.
      // Example: limits of 0.1 at start, 0.05 at stop and 0.1 at base give 0.05, so a compliance
      // of 0.08 throws.
      double magnitude = Math.Min(
        this.PrimSmu.Traits.GetMaxIsFor(this.pwv.PulsePeakStart),
        this.PrimSmu.Traits.GetMaxIsFor(this.pwv.PulsePeakStop));

      magnitude = Math.Min(magnitude,
        this.PrimSmu.Traits.GetMaxIsFor(this.pwv.PulseBase));

      if (Math.Abs(this.pwv.Compliance) <= magnitude) return;

      string name = this.PrimSmu.Traits.Qualifier.Name;
      throw new Se.SmuICmpOutOfPowerRangeException(name, magnitude);
    }

    /// <summary />
    private void AssertSyncPowerInRange()
    {
      // A positive power compliance skips this check. Otherwise only the start and stop voltages
      // bound the current, since the sync side has no base.
      if (this.wsv.PowerCompliance > 0.0) return;

      double magnitude = Math.Min(
        this.SyncSmu.Traits.GetMaxIsFor(this.wsv.Start),
        this.SyncSmu.Traits.GetMaxIsFor(this.wsv.Stop));

      if (Math.Abs(this.wsv.Compliance) <= magnitude) return;

      string name = this.SyncSmu.Traits.Qualifier.Name;
      throw new Se.SmuICmpOutOfPowerRangeException(name, magnitude);
    }

    /// <summary>
    /// pwv holds every primary pulse setting and wsv holds every sync setting; the getters read
    /// these fields directly, and ToCommands returns these same objects as commands.
    /// </summary>
    private ValraNix.Intrinsics.Pwv pwv;
    private ValraNix.Intrinsics.Wsv wsv;
  }
}
