/*
 * Models a current-sourcing staircase sweep on a primary SMU, with an optional synchronous SMU,
 * and keeps its settings in two command objects (wi for the primary, wsi for the secondary) plus
 * the chosen scale. Setters check values against the SMU traits, and on an exponential scale they
 * recompute the step count from start and stop. Inspect reads every value back, verifies it,
 * derives the secondary's start and stop from offset and ratio, and checks voltage compliance
 * against power limits and log-sweep polarity. ToCommands then fills in channels and ranging mode
 * and returns one or two commands. The secondary's start and stop are refreshed from the primary
 * only in Inspect.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// SMU intrinsic for I-STAIRCASE SWEEP
    /// </summary>
    public class SmuIStaircaseSweepIntrinsic : SmuISweepIntrinsic
    {
        /// <summary>
        /// Defaults used by this sweep: a linear single sweep on a linear scale, with the remaining
        /// defaults inherited from the base defaults.
        /// </summary>
        public class Default : SmuISweepIntrinsic.Default
        {
            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
        }

        #region Members
        private Wi wi; // primary SMU intrinsic
        private Wsi wsi; // secondary SMU intrinsic
        /// <summary>
        /// Selects how resolution is derived for start and stop, and whether the step count is
        /// recomputed from them. Only LinearSeries and ExponentialSeries are kept here; SetScale
        /// turns any other series into the linear scale.
        /// </summary>
        private Series scale;
        #endregion
        #region Constructors
        /// <summary>
        /// Default constructor for instantiation by SPA Data Model Framework.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic() : this(new VirtualSmu(), null) { }
        public SmuIStaircaseSweepIntrinsic(Smu primSmu) : this(primSmu, null) { }
        public SmuIStaircaseSweepIntrinsic(Smu primSmu, Smu syncSmu) : base(primSmu, syncSmu)
        {
            // Both command objects get the same defaults, except Mode and Step, which are set only
            // on wi.
            wi = new Wi();
            wsi = new Wsi();
            wi.Mode = Default.Mode;
            wi.Step = Default.Step;
            wi.Ranging = wsi.Ranging = Default.Ranging;
            wi.Start = wsi.Start = Default.Start;
            wi.Stop = wsi.Stop = Default.Stop;
            wi.Compliance = wsi.Compliance = Default.Compliance;
            wi.PowerCompliance = wsi.PowerCompliance = Default.PowerCompliance;
            scale = Default.Scale;
        }
        /// <summary>
        /// Converts another current sweep intrinsic by passing each value through this class's
        /// setters. A value that the setter rejects for this SMU falls back to its default instead
        /// of making the constructor fail.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic(SmuISweepIntrinsic x) : base(x)
        {
            wi = new Wi();
            wsi = new Wsi();
            // primary
            wi.Mode = x.Mode;
            wi.Step = x.Step;
            // The interface-typed variable selects the primary-side members of the source; syncX
            // below selects the secondary-side ones.
            ISmuPrimISweepIntrinsic primX = x;
            try { this.SetPrimRanging(primX.Ranging); } catch { wi.Ranging = SmuISweepIntrinsic.Default.Ranging; }
            // Scale is assigned only at the end of this constructor, so the RecalcStep calls
            // inside SetPrimStart and SetPrimStop run before the source's scale is in place.
            try { this.SetPrimStart(primX.Start); } catch { wi.Start = Default.Start; }
            try { this.SetPrimStop(primX.Stop); } catch { wi.Stop = Default.Stop; }
            try { this.SetPrimCompliance(primX.Compliance); } catch { wi.Compliance = Default.Compliance; }
            try { this.SetPrimPowerCompliance(primX.PowerCompliance); } catch { wi.PowerCompliance = Default.PowerCompliance; }
            // secondary
            ISmuSyncISweepIntrinsic syncX = x;
            // Secondary start and stop go through the private setters, which only replace null
            // with the default and do no range check; Inspect verifies them later.
            try { this.SetSyncRanging(syncX.Ranging); } catch { wsi.Ranging = Default.Ranging; }
            try { this.SetSyncStart(syncX.Start); } catch { wsi.Start = Default.Start; }
            try { this.SetSyncStop(syncX.Stop); } catch { wsi.Stop = Default.Stop; }
            try { this.SetSyncCompliance(syncX.Compliance); } catch { wsi.Compliance = Default.Compliance; }
            try { this.SetSyncPowerCompliance(syncX.PowerCompliance); } catch { wsi.PowerCompliance = Default.PowerCompliance; }
            scale = x.Scale;
        }
        /// <param name="x">source object</param>
        protected SmuIStaircaseSweepIntrinsic(SmuIStaircaseSweepIntrinsic x) : base(x)
        {
            // The command objects are cloned so that the copy and the original do not share
            // mutable sweep settings.
            this.wi = (Wi)x.wi.Clone();
            this.wsi = (Wsi)x.wsi.Clone();
            this.scale = x.scale;
        }
        #endregion

        #region Intrinsic Members
        public override object Clone()
        {
            return new SmuIStaircaseSweepIntrinsic(this);
        }
        public override SmuISweepIntrinsic Inspect()
        {
            // Each value is read through its getter, stored back into the command, and then
            // verified. A failed check throws after the store, leaving the stored value in place.
            this.VerifyPrimSource(this.wi.Start = this.GetPrimStart().Value);
            this.VerifyPrimSource(this.wi.Stop = this.GetPrimStop().Value);
            this.VerifyPrimCompliance(this.wi.Compliance = this.GetPrimCompliance().Value);
            this.VerifyPrimPowerCompliance(this.wi.PowerCompliance = this.GetPrimPowerCompliance().Value);
            this.AssertPrimPowerInRange();
            // Secondary settings are handled only when a synchronous SMU channel is assigned.
            if (!this.SyncSmu.Channel.Equals(Channel.Null))
            {
                // Start and stop are derived from the primary before verification, so the checks
                // apply to values that follow the current primary sweep.
                this.SetSyncDomain();
                this.VerifySyncSource(this.wsi.Start = this.GetSyncStart().Value);
                this.VerifySyncSource(this.wsi.Stop = this.GetSyncStop().Value);
                this.VerifySyncCompliance(this.wsi.Compliance = this.GetSyncCompliance().Value);
                this.VerifySyncPowerCompliance(this.wsi.PowerCompliance = this.GetSyncPowerCompliance().Value);
                this.AssertSyncPowerInRange();
            }
            // Runs last, after both SMUs' start and stop values have been refreshed.
            this.AssertLogSweepPolarityConsistency();
            return this;
        }
        public override ICommand[] ToCommands()
        {
            this.AssertPrimKeepingResolution();
            this.wi.Channel = this.PrimSmu.Channel;
            this.wsi.Channel = this.SyncSmu.Channel;
            // Log sweeps use float ranging and linear sweeps use auto ranging; both commands get
            // the same mode.
            this.wsi.RangingMode = this.wi.RangingMode = (this.wi.Mode is LogSweepMode) ?
                SweepRangingModes.Float : SweepRangingModes.Auto;
            // Only the primary command is returned when there is no synchronous channel or when it
            // is the same channel as the primary.
            return (this.wsi.Channel.Equals(Channel.Null) || this.wi.Channel.Equals(this.wsi.Channel)) ?
                new ICommand[] { this.wi } : new ICommand[] { this.wi, this.wsi };
        }
        #endregion

        // ISmuSweepIntrinsic Members
        #region Implementation of ISmuSweepIntrinsic
        protected override SweepMode GetMode()
        {
            return wi.Mode;
        }
        protected override IDescriptor GetLocus()
        {
            return wi.Mode.Locus;
        }
        /// <summary>
        /// Keeps the sweep family, linear or log, and switches only between single and double. Any
        /// locus other than the double one selects single. A mode that is neither linear nor log is
        /// left unchanged.
        /// </summary>
        protected override void SetLocus(IDescriptor value)
        {
            if (wi.Mode.Locus.Equals(value)) return;
            if (wi.Mode is LinearSweepMode)
            {
                wi.Mode = (LinearSweepMode.Double.Locus.Equals(value) ?
                    LinearSweepMode.Double : LinearSweepMode.Single);
            }
            else if (wi.Mode is LogSweepMode)
            {
                wi.Mode = (LogSweepMode.Double.Locus.Equals(value) ?
                    LogSweepMode.Double : LogSweepMode.Single);
            }
        }
        protected override Series GetScale()
        {
            return scale;
        }
        /// <summary>
        /// Maps the scale onto a sweep family and keeps the current single or double locus. For
        /// example, LinearSweepMode.Double with an ExponentialSeries becomes LogSweepMode.Double.
        /// An unknown series resets both the mode and the scale to linear single.
        /// </summary>
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                wi.Mode = (LinearSweepMode.Double.Locus.Equals(wi.Mode.Locus) ?
                    LinearSweepMode.Double : LinearSweepMode.Single);
                this.scale = value;
            }
            else if (value is ExponentialSeries)
            {
                wi.Mode = (LogSweepMode.Double.Locus.Equals(wi.Mode.Locus) ?
                    LogSweepMode.Double : LogSweepMode.Single);
                this.scale = value;
            }
            else
            {
                wi.Mode = LinearSweepMode.Single;
                this.scale = SweepScale.Linear;
            }
            // On an exponential scale this replaces the step count with the count computed for the
            // current start and stop.
            this.RecalcStep();
        }
        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }
        protected override int GetStep()
        {
            return wi.Step;
        }
        /// <summary>
        /// Stored as given; any later change to start, stop or scale on an exponential scale
        /// overwrites it through RecalcStep.
        /// </summary>
        protected override void SetStep(int value)
        {
            wi.Step = value;
        }
        protected override SmuIsRanging GetPrimRanging()
        {
            return wi.Ranging;
        }
        protected override void SetPrimRanging(SmuIsRanging value)
        {
            wi.Ranging = value;
        }
        protected override SmuIsRangingSet GetPrimRangings()
        {
            return this.PrimSmu.Traits.IsRangings;
        }
        /// <summary>
        /// On an exponential scale, the resolution comes from the range that fits the start value
        /// itself; on a linear scale, it comes from the range that fits the larger magnitude of
        /// start and stop.
        /// </summary>
        protected override IQualifiedDouble GetPrimStart()
        {
            return CreateQualifiedDouble(this.wi.Start,
                this.scale is ExponentialSeries ?
                    this.GetPrimExponentialStartRange().Resolution : this.GetPrimSourceRange().Resolution);
        }
        protected override void SetPrimStart(IQualifiedDouble value)
        {
            // A null value means the default. The check throws before the assignment, so a
            // rejected value leaves wi.Start unchanged.
            this.wi.Start = this.VerifyPrimSource((value == null) ? Default.Start : value.Value);
            this.RecalcStep();
        }
        protected override IQualifiedDouble GetPrimStop()
        {
            return CreateQualifiedDouble(this.wi.Stop,
                this.scale is ExponentialSeries ?
                    this.GetPrimExponentialStopRange().Resolution : this.GetPrimSourceRange().Resolution);
        }
        protected override void SetPrimStop(IQualifiedDouble value)
        {
            this.wi.Stop = this.VerifyPrimSource((value == null) ? Default.Stop : value.Value);
            this.RecalcStep();
        }
        protected override IQualifiedDouble GetPrimCompliance()
        {
            // When IsPwrCmpOff reports false for the stored power compliance, a plain value with
            // zero resolution is returned. Otherwise the traits build an auto-ranging voltage
            // value.
            return !IsPwrCmpOff(wi.PowerCompliance) ?
                CreateQualifiedDouble(wi.Compliance, 0, false) : this.PrimSmu.Traits.CreateAutoRangingVsValue(wi.Compliance);
        }
        protected override void SetPrimCompliance(IQualifiedDouble value)
        {
            this.wi.Compliance = this.VerifyPrimCompliance((value == null) ? Default.Compliance : value.Value);
        }
        protected override IQualifiedDouble GetPrimPowerCompliance()
        {
            return CreatePwrCmp(this.PrimSmu, this.wi.PowerCompliance);
        }
        protected override void SetPrimPowerCompliance(IQualifiedDouble value)
        {
            this.wi.PowerCompliance = this.VerifyPrimPowerCompliance((value == null) ? Default.PowerCompliance : value.Value);
        }
        protected override SmuIsRanging GetSyncRanging()
        {
            return wsi.Ranging;
        }
        protected override void SetSyncRanging(SmuIsRanging value)
        {
            wsi.Ranging = value;
        }
        protected override SmuIsRangingSet GetSyncRangings()
        {
            return this.SyncSmu.Traits.IsRangings;
        }
        protected override void SetSyncDomain()
        {
            // Linear mapping from the primary sweep. For example, offset 0 and ratio 2 with a
            // primary sweep from 0.001 to 0.005 give a secondary sweep from 0.002 to 0.010.
            this.wsi.Start = this.offset + (this.ratio * this.wi.Start);
            this.wsi.Stop = this.offset + (this.ratio * this.wi.Stop);
        }
        /// <summary>
        /// On an exponential scale, the range is chosen for the smaller magnitude of start and
        /// stop; on a linear scale, for the larger. If the lookup throws, the auto range for the
        /// traits' GetMaxIsFor(0.0) current is used instead.
        /// </summary>
        protected override SmuIsRange GetSyncSourceRange()
        {
            SmuIsRange range;
            if (this.scale is ExponentialSeries)
            {
                try { range = this.SyncSmu.Traits.GetIsRange(this.wsi.Ranging, Math.Min(Math.Abs(this.wsi.Start), Math.Abs(this.wsi.Stop))); }
                catch { range = this.SyncSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.SyncSmu.Traits.GetMaxIsFor(0.0)); }
            }
            else
            {
                try { range = this.SyncSmu.Traits.GetIsRange(this.wsi.Ranging, Math.Max(Math.Abs(this.wsi.Start), Math.Abs(this.wsi.Stop))); }
                catch { range = this.SyncSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.SyncSmu.Traits.GetMaxIsFor(0.0)); }
            }
            return range;
        }
        protected override IQualifiedDouble GetSyncStart()
        {
            return CreateQualifiedDouble(this.wsi.Start,
                this.scale is ExponentialSeries ?
                    this.GetSyncExponentialStartRange().Resolution : this.GetSyncSourceRange().Resolution);
        }
        protected override IQualifiedDouble GetSyncStop()
        {
            return CreateQualifiedDouble(this.wsi.Stop,
                this.scale is ExponentialSeries ?
                    this.GetSyncExponentialStopRange().Resolution : this.GetSyncSourceRange().Resolution);
        }
        protected override IQualifiedDouble GetSyncCompliance()
        {
            return !IsPwrCmpOff(this.wsi.PowerCompliance) ?
                CreateQualifiedDouble(wsi.Compliance, 0, false) : this.SyncSmu.Traits.CreateAutoRangingVsValue(this.wsi.Compliance);
        }
        protected override void SetSyncCompliance(IQualifiedDouble value)
        {
            this.wsi.Compliance = this.VerifySyncCompliance((value == null) ? Default.Compliance : value.Value);
        }
        protected override IQualifiedDouble GetSyncPowerCompliance()
        {
            return CreatePwrCmp(this.SyncSmu, this.wsi.PowerCompliance);
        }
        protected override void SetSyncPowerCompliance(IQualifiedDouble value)
        {
            this.wsi.PowerCompliance = this.VerifySyncPowerCompliance((value == null) ? Default.PowerCompliance : value.Value);
        }
        #endregion

        #region SyncSmuSweepIntrinsic private methods
        /// <summary>
        /// Used only by the conversion constructor; neither setter does a range check or calls
        /// RecalcStep.
        /// </summary>
        private void SetSyncStart(IQualifiedDouble value)
        {
            this.wsi.Start = (value == null) ? Default.Start : value.Value;
        }
        private void SetSyncStop(IQualifiedDouble value)
        {
            this.wsi.Stop = (value == null) ? Default.Stop : value.Value;
        }

        private SmuIsRange GetPrimSourceRange()
        {
            // Same fallback as the secondary range: if the range lookup fails, it uses the auto
            // range for GetMaxIsFor(0.0).
            try { return this.PrimSmu.Traits.GetIsRange(this.wi.Ranging, Math.Max(Math.Abs(this.wi.Start), Math.Abs(this.wi.Stop))); }
            catch { return this.PrimSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.PrimSmu.Traits.GetMaxIsFor(0.0)); }
        }
        private SmuIsRange GetPrimExponentialStartRange()
        {
            // Takes the signed start value, not its magnitude, and uses the same auto-range
            // fallback as the other lookups.
            try { return this.PrimSmu.Traits.GetIsRange(this.wi.Ranging, this.wi.Start); }
            catch { return this.PrimSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.PrimSmu.Traits.GetMaxIsFor(0.0)); }
        }
        private SmuIsRange GetPrimExponentialStopRange()
        {
            try { return this.PrimSmu.Traits.GetIsRange(this.wi.Ranging, this.wi.Stop); }
            catch { return this.PrimSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.PrimSmu.Traits.GetMaxIsFor(0.0)); }
        }

        /// <summary>
        /// Only an exponential scale derives the step count; on a linear scale the step set by the
        /// caller is kept.
        /// </summary>
        private void RecalcStep()
        {
            ExponentialSeries expScale = this.scale as ExponentialSeries;
            if (expScale != null)
            {
                this.wi.Step = expScale.CalcSampleCount(this.wi.Start, this.wi.Stop);
            }
        }

        /// <summary>
        /// The limit is the traits' GetMaxIsFor(0); magnitudes are compared, so either sign is
        /// accepted up to that limit. The value is returned so that callers can check and assign in
        /// one expression.
        /// </summary>
        private double VerifyPrimSource(double value)
        {
            double max = this.PrimSmu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max) throw new SmuISrcOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            return value;
        }
        private double VerifyPrimCompliance(double value)
        {
            // Compliance is a voltage here, checked against GetMaxVsFor(0) by magnitude.
            double max = this.PrimSmu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max) throw new SmuVCmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            return value;
        }
        private double VerifyPrimPowerCompliance(double value)
        {
            double max = this.PrimSmu.Traits.MaxPower;
            if (Math.Abs(value) > max) throw new SmuPwrCmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            return value;
        }

        private SmuIsRange GetSyncExponentialStartRange()
        {
            try { return this.SyncSmu.Traits.GetIsRange(this.wsi.Ranging, this.wsi.Start); }
            catch { return this.SyncSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.SyncSmu.Traits.GetMaxIsFor(0.0)); }
        }
        private SmuIsRange GetSyncExponentialStopRange()
        {
            try { return this.SyncSmu.Traits.GetIsRange(this.wsi.Ranging, this.wsi.Stop); }
            catch { return this.SyncSmu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.SyncSmu.Traits.GetMaxIsFor(0.0)); }
        }

        private double VerifySyncSource(double value)
        {
            double max = this.SyncSmu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuISrcOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, max);
            return value;
        }
        private double VerifySyncCompliance(double value)
        {
            double max = this.SyncSmu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuVCmpOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, max);
            return value;
        }
        private double VerifySyncPowerCompliance(double value)
        {
            double max = this.SyncSmu.Traits.MaxPower;
            if (Math.Abs(value) > max)
                throw new SmuPwrCmpOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, max);
            return value;
        }

        private void AssertPrimPowerInRange()
        {
            // When the stored power compliance is zero or negative, the voltage compliance must
            // fit the smaller of the maximum voltages for the start and stop currents. For
            // example, if those maxima are 100 and 40, a compliance of 50 throws.
            if (wi.PowerCompliance <= 0) //power compliance autorange is off
            {
                var vCmp = Math.Min(this.PrimSmu.Traits.GetMaxVsFor(wi.Start),
                    this.PrimSmu.Traits.GetMaxVsFor(wi.Stop));
                if (Math.Abs(wi.Compliance) > vCmp)
                    throw new SmuVCmpOutOfPowerRangeException(this.PrimSmu.Traits.Qualifier.Name, vCmp);
            }
        }
        private void AssertSyncPowerInRange()
        {
            if (wsi.PowerCompliance <= 0) //power compliance autorange is off
            {
                var vCmp = Math.Min(this.SyncSmu.Traits.GetMaxVsFor(wsi.Start),
                    this.SyncSmu.Traits.GetMaxVsFor(wsi.Stop));
                if (Math.Abs(wsi.Compliance) > vCmp)
                    throw new SmuVCmpOutOfPowerRangeException(this.SyncSmu.Traits.Qualifier.Name, vCmp);
            }
        }
        /// <summary>
        /// A log sweep needs start and stop with the same nonzero sign. For example, start -0.001
        /// and stop 0.001 give a negative product and throw, and a zero start also throws. The
        /// secondary is checked only when its channel is assigned.
        /// </summary>
        private void AssertLogSweepPolarityConsistency()
        {
            if (this.wi.Mode is LogSweepMode)
            {
                // PrimSmu
                if (this.wi.Start * this.wi.Stop <= 0)
                    throw new SmuLogSweepPolarityException();
                // Sync Smu
                if (this.SyncSmu.Channel.Equals(Channel.Null)) return;
                if (this.wsi.Start * this.wsi.Stop <= 0)
                    throw new SmuLogSweepPolarityException();
            }
        }
        #endregion
    }
}
