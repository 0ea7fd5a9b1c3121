/*
 * Models a voltage sweep on a primary SMU paired with a synchronized pulsed voltage sweep on a
 * second SMU. The primary settings live in a Wsv command, and the sync settings plus the shared
 * mode and step live in a Pwv command. The accessors overridden from the base class read and write
 * these two commands directly, so they hold all of this class's own state. Inspect verifies the
 * primary values, derives the sync pulse peaks from them through the inherited offset and ratio,
 * then verifies the sync side. ToCommands emits either a single Wv or the Pwv, Fl and Wsv
 * sequence.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;

    using global::Agilent.B1500.DataModels;
    using global::Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using global::Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using global::Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    public class SmuSyncVPulseSweepIntrinsic : SmuVSweepIntrinsic, ISmuVPulseIntrinsic {
        /// <summary>
        /// Sync-side command: it holds the sync ranging, pulse base, pulse peaks and compliance,
        /// and it is also the only place the sweep mode and step are stored.
        /// </summary>
        private Pwv pwv;
        /// <summary>
        /// Primary-side command: it holds the primary ranging, start, stop, compliance and power
        /// compliance; it has no mode or step of its own.
        /// </summary>
        private Wsv wsv;

        /// <summary>
        /// With no arguments, the primary is a new VirtualSmu and there is no sync SMU.
        /// </summary>
        public SmuSyncVPulseSweepIntrinsic() : this(new VirtualSmu(), null) {
        }

        public SmuSyncVPulseSweepIntrinsic(Smu primSmu) : this(primSmu, null) {
        }

        public SmuSyncVPulseSweepIntrinsic(Smu primSmu, Smu syncSmu) : base(primSmu, syncSmu) {
            this.pwv = new Pwv();
            this.wsv = new Wsv();

            // Both commands start from the same defaults for ranging, start, stop and compliance,
            // so a channel without its own settings matches the other; power compliance exists
            // only on the primary side.
            this.pwv.Mode = Default.Mode;
            this.pwv.Step = Default.Step;
            this.pwv.Ranging = this.wsv.Ranging = Default.Ranging;
            this.pwv.PulsePeakStart = this.wsv.Start = Default.Start;
            this.pwv.PulsePeakStop = this.wsv.Stop = Default.Stop;
            this.pwv.Compliance = this.wsv.Compliance = Default.Compliance;
            this.wsv.PowerCompliance = Default.PowerCompliance;
        }

        /// <summary>
        /// Converts a plain sync voltage sweep into this pulsed form; any locus other than double
        /// becomes a single sweep.
        /// </summary>
        public SmuSyncVPulseSweepIntrinsic(SmuVSweepIntrinsic x) : base(x) {
            this.pwv = new Pwv();
            this.wsv = new Wsv();

            this.pwv.Mode = x.Mode.Locus.Equals(SweepMode.DoubleLocus) ? LinearSweepMode.Double : LinearSweepMode.Single;
            this.pwv.Step = x.Step;

            ISmuPrimVSweepIntrinsic xasPrimVSweep = x;
            // Each value is copied in its own try block, so one value that fails its verification
            // falls back to its default without aborting the rest of the conversion.
            try {
                this.SetPrimRanging(xasPrimVSweep.Ranging);
            } catch {
                this.wsv.Ranging = Default.Ranging;
            }
            try {
                this.SetPrimStart(xasPrimVSweep.Start);
            } catch {
                this.wsv.Start = Default.Start;
            }
            try {
                this.SetPrimStop(xasPrimVSweep.Stop);
            } catch {
                this.wsv.Stop = Default.Stop;
            }
            try {
                this.SetPrimCompliance(xasPrimVSweep.Compliance);
            } catch {
                this.wsv.Compliance = Default.Compliance;
            }
            try {
                this.SetPrimPowerCompliance(xasPrimVSweep.PowerCompliance);
            } catch {
                this.wsv.PowerCompliance = Default.PowerCompliance;
            }

            // The sync-side start and stop pass through the private setters, which store the
            // values without range checks, so only compliance can fail here.
            ISmuSyncVSweepIntrinsic xasSyncVSweep = x;
            try {
                this.SetSyncRanging(xasSyncVSweep.Ranging);
            } catch {
                this.pwv.Ranging = Default.Ranging;
            }
            try {
                this.SetSyncStart(xasSyncVSweep.Start);
            } catch {
                this.pwv.PulsePeakStart = Default.Start;
            }
            try {
                this.SetSyncStop(xasSyncVSweep.Stop);
            } catch {
                this.pwv.PulsePeakStop = Default.Stop;
            }
            try {
                this.SetSyncCompliance(xasSyncVSweep.Compliance);
            } catch {
                this.pwv.Compliance = Default.Compliance;
            }
        }

        /// <summary>
        /// Deep-copies both commands so that a clone and its source never share mutable command
        /// state.
        /// </summary>
        protected SmuSyncVPulseSweepIntrinsic(SmuSyncVPulseSweepIntrinsic x) : base(x) {
            this.pwv = (Pwv) x.pwv.Clone();
            this.wsv = (Wsv) x.wsv.Clone();
        }

        public IQualifiedDouble PulseBase {
            get { return this.GetPulseBase(); }
            set { this.SetPulseBase(value); }
        }

        public override Object Clone() {
            return new SmuSyncVPulseSweepIntrinsic(this);
        }

        public override SmuVSweepIntrinsic Inspect() {
            // Each verified value is written back into its command, so after Inspect the commands
            // hold exactly the values that were checked.
            this.VerifyPrimSource(this.wsv.Start = this.GetPrimStart().Value);
            this.VerifyPrimSource(this.wsv.Stop = this.GetPrimStop().Value);
            this.VerifyPrimCompliance(this.wsv.Compliance = this.GetPrimCompliance().Value);
            this.AssertPrimPowerInRange();

            // The sync peaks are recomputed from the primary start and stop before verification,
            // so any sync start or stop set earlier is overwritten here.
            this.SetSyncDomain();
            this.VerifySyncSource(this.pwv.PulseBase = this.GetPulseBase().Value);
            this.VerifySyncSource(this.pwv.PulsePeakStart = this.GetSyncStart().Value);
            this.VerifySyncSource(this.pwv.PulsePeakStop = this.GetSyncStop().Value);
            this.VerifySyncCompliance(this.pwv.Compliance = this.GetSyncCompliance().Value);
            this.AssertSyncPowerInRange();

            return this;
        }

        /// <summary>
        /// Inspect is expected to have run first, because the commands are emitted with whatever
        /// values they currently hold.
        /// </summary>
        public override ICommand[] ToCommands() {
            this.wsv.Channel = this.PrimSmu.Channel;
            this.pwv.Channel = this.SyncSmu.Channel;

            // With no sync channel, or with the sync channel equal to the primary channel, a
            // single non-pulsed Wv is built instead; it uses primary values with the mode and step
            // from pwv, and it drops the pulse settings.
            if (this.pwv.Channel.Equals(Channel.Null) || this.wsv.Channel.Equals(this.pwv.Channel)) {
                Wv wv = new Wv();
                wv.Channel = this.wsv.Channel;
                wv.Mode = this.pwv.Mode;
                wv.Ranging = this.wsv.Ranging;
                wv.Start = this.wsv.Start;
                wv.Stop = this.wsv.Stop;
                wv.Step = this.pwv.Step;
                wv.Compliance = this.wsv.Compliance;
                wv.PowerCompliance = this.wsv.PowerCompliance;

                return new ICommand[] {wv};
            }

            AssertICmpKeepingLowerLimit(this.pwv);
            this.AssertSyncKeepingResolution();

            // An Fl command with Switch.Off is addressed to the sync channel only, and it is
            // placed between the pulse command and the primary sweep command.
            Fl fl = new Fl(Switch.Off);
            fl.Channels = new ChannelCollection(new Channel[] {this.pwv.Channel});

            return new ICommand[] {this.pwv, fl, this.wsv};
        }

        protected override SweepMode GetMode() {
            return this.pwv.Mode;
        }

        protected override IDescriptor GetLocus() {
            return this.pwv.Mode.Locus;
        }

        /// <summary>
        /// Leaves the mode untouched if the locus is unchanged; any value other than the double
        /// locus selects the single mode.
        /// </summary>
        protected override void SetLocus(IDescriptor value) {
            if (this.pwv.Mode.Locus.Equals(value))
                return;

            this.pwv.Mode = LinearSweepMode.Double.Locus.Equals(value)
                ? LinearSweepMode.Double
                : LinearSweepMode.Single;
        }

        /// <summary>
        /// The scale is fixed at linear, which is why the matching setter ignores its input.
        /// </summary>
        protected override Series GetScale() {
            return SweepScale.Linear;
        }

        protected override void SetScale(Series value) {
            // IS NOT SUPPORTED
        }

        protected override SeriesSet GetScales() {
            return SweepScale.LinearSet;
        }

        protected override int GetStep() {
            return this.pwv.Step;
        }

        protected override void SetStep(int value) {
            this.pwv.Step = value;
        }

        protected override SmuVsRanging GetPrimRanging() {
            return this.wsv.Ranging;
        }

        protected override void SetPrimRanging(SmuVsRanging value) {
            this.wsv.Ranging = value;
        }

        protected override SmuVsRangingSet GetPrimRangings() {
            return this.PrimSmu.Traits.VsRangings;
        }

        protected override IQualifiedDouble GetPrimStart() {
            SmuVsRange range = this.GetPrimSourceRange();
            return CreateQualifiedDouble(this.wsv.Start, range.Resolution);
        }

        protected override void SetPrimStart(IQualifiedDouble value) {
            this.wsv.Start = this.VerifyPrimSource(value == null ? Default.Start : value.Value);
        }

        protected override IQualifiedDouble GetPrimStop() {
            SmuVsRange range = this.GetPrimSourceRange();
            return CreateQualifiedDouble(this.wsv.Stop, range.Resolution);
        }

        protected override void SetPrimStop(IQualifiedDouble value) {
            this.wsv.Stop = this.VerifyPrimSource(value == null ? Default.Stop : value.Value);
        }

        /// <summary>
        /// When a power compliance is set, the current compliance is returned with zero and false
        /// instead of an auto-ranged current value from the SMU traits.
        /// </summary>
        protected override IQualifiedDouble GetPrimCompliance() {
            if (!IsPwrCmpOff(this.wsv.PowerCompliance))
                return CreateQualifiedDouble(this.wsv.Compliance, 0, false);

            return this.PrimSmu.Traits.CreateAutoRangingIsValue(this.wsv.Compliance);
        }

        protected override void SetPrimCompliance(IQualifiedDouble value) {
            this.wsv.Compliance = this.VerifyPrimCompliance(value == null ? Default.Compliance : value.Value);
        }

        protected override IQualifiedDouble GetPrimPowerCompliance() {
            return CreatePwrCmp(this.PrimSmu, this.wsv.PowerCompliance);
        }

        protected override void SetPrimPowerCompliance(IQualifiedDouble value) {
            this.wsv.PowerCompliance = this.VerifyPrimPowerCompliance(value == null ? Default.PowerCompliance : value.Value);
        }

        protected override SmuVsRanging GetSyncRanging() {
            return this.pwv.Ranging;
        }

        protected override void SetSyncRanging(SmuVsRanging value) {
            this.pwv.Ranging = value;
        }

        protected override SmuVsRangingSet GetSyncRangings() {
            return this.SyncSmu.Traits.VsRangings;
        }

        /// <summary>
        /// Example: with offset 0.5 and ratio 2, a primary sweep from 0 to 1 gives sync peaks of
        /// 0.5 and 2.5.
        /// </summary>
        protected override void SetSyncDomain() {
            this.pwv.PulsePeakStart = this.offset + this.ratio*this.wsv.Start;
            this.pwv.PulsePeakStop = this.offset + this.ratio*this.wsv.Stop;
        }

        /// <summary>
        /// The range is chosen for the largest magnitude among the pulse base and both pulse peaks.
        /// Example: start -1, stop 3 and base -5 use the range for 5. If the traits cannot supply a
        /// range, auto ranging at the maximum voltage is used instead.
        /// </summary>
        protected override SmuVsRange GetSyncSourceRange() {
            try {
                Double maxV = Math.Max(Math.Abs(this.pwv.PulsePeakStart), Math.Abs(this.pwv.PulsePeakStop));
                return this.SyncSmu.Traits.GetVsRange(this.pwv.Ranging, Math.Max(maxV, Math.Abs(this.pwv.PulseBase)));
            } catch {
                return this.SyncSmu.Traits.GetVsRange(SmuVsRanging.VsAuto, this.SyncSmu.Traits.GetMaxVsFor(0));
            }
        }

        protected override IQualifiedDouble GetSyncStart() {
            SmuVsRange range = this.GetSyncSourceRange();
            return CreateQualifiedDouble(this.pwv.PulsePeakStart, range.Resolution);                
        }

        protected override IQualifiedDouble GetSyncStop() {
            SmuVsRange range = this.GetSyncSourceRange();
            return CreateQualifiedDouble(this.pwv.PulsePeakStop, range.Resolution);                
        }

        protected override IQualifiedDouble GetSyncCompliance() {
            return this.SyncSmu.Traits.CreateAutoRangingPulsedIsValue(this.pwv.Compliance);
        }

        protected override void SetSyncCompliance(IQualifiedDouble value) {
            this.pwv.Compliance = this.VerifySyncCompliance(value == null ? Default.Compliance : value.Value);
        }

        /// <summary>
        /// The sync side reports no power compliance of its own, so it is always built from zero
        /// and false.
        /// </summary>
        protected override IQualifiedDouble GetSyncPowerCompliance() {
            return CreatePwrCmp(this.SyncSmu, 0, false);
        }

        protected override void SetSyncPowerCompliance(IQualifiedDouble value) {
            // IS NOT SUPPORTED
        }

        /// <summary>
        /// Unlike the other setters, this one and SetSyncStop skip verification; Inspect checks the
        /// values later.
        /// </summary>
        private void SetSyncStart(IQualifiedDouble value) {
            this.pwv.PulsePeakStart = value == null ? Default.Start : value.Value;
        }

        private void SetSyncStop(IQualifiedDouble value) {
            this.pwv.PulsePeakStop = value == null ? Default.Stop : value.Value;
        }

        /// <summary>
        /// Uses the larger magnitude of start and stop, so a sweep from -3 to 2 selects the range
        /// for 3; if no range fits, it falls back to auto ranging at the maximum voltage.
        /// </summary>
        private SmuVsRange GetPrimSourceRange() {
            try {
                Double maxV = Math.Max(Math.Abs(this.wsv.Start), Math.Abs(this.wsv.Stop));
                return this.PrimSmu.Traits.GetVsRange(this.wsv.Ranging, maxV);
            } catch {
                return this.PrimSmu.Traits.GetVsRange(SmuVsRanging.VsAuto, this.PrimSmu.Traits.GetMaxVsFor(0));
            }
        }

        private IQualifiedDouble GetPulseBase() {
            SmuVsRange range = this.GetSyncSourceRange();
            return CreateQualifiedDouble(this.pwv.PulseBase, range.Resolution);
        }

        private void SetPulseBase(IQualifiedDouble value) {
            this.pwv.PulseBase = this.VerifySyncSource(value == null ? Default.PulseBase : value.Value);
        }

        /// <summary>
        /// The verify helpers compare the magnitude against the trait maximum at zero and return
        /// the value unchanged, so they can wrap an assignment inline.
        /// </summary>
        private Double VerifyPrimSource(Double value) {
            Double max = this.PrimSmu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuVSrcOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            return value;
        }

        private Double VerifyPrimCompliance(Double value) {
            Double max = this.PrimSmu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuICmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            return value;
        }

        private Double VerifyPrimPowerCompliance(Double value) {
            Double max = this.PrimSmu.Traits.MaxPower;
            if (Math.Abs(value) > max)
                throw new SmuPwrCmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            return value;
        }

        private Double VerifySyncSource(Double value) {
            Double max = this.SyncSmu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuVSrcOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, max);
            return value;
        }

        private Double VerifySyncCompliance(Double value) {
            Double max = this.SyncSmu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuICmpOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, max);
            return value;
        }

        /// <summary>
        /// When a positive power compliance is set, the check is skipped. Otherwise the compliance
        /// must fit the smaller of the maximum currents allowed at start and at stop, so a sweep is
        /// limited by its worst endpoint.
        /// </summary>
        private void AssertPrimPowerInRange() {
            if (this.wsv.PowerCompliance > 0)
                return;

            Double maxAbsIS = this.PrimSmu.Traits.GetMaxIsFor(this.wsv.Start);
            maxAbsIS = Math.Min(maxAbsIS, this.PrimSmu.Traits.GetMaxIsFor(this.wsv.Stop));
            if (Math.Abs(this.wsv.Compliance) > maxAbsIS)
                throw new SmuICmpOutOfPowerRangeException(this.PrimSmu.Traits.Qualifier.Name, maxAbsIS);
        }

        /// <summary>
        /// Unlike the primary check, this one always runs and also takes the pulse base into
        /// account, using the smallest maximum current allowed among the three voltages.
        /// </summary>
        private void AssertSyncPowerInRange() {
            Double maxAbsIS = this.SyncSmu.Traits.GetMaxIsFor(this.pwv.PulsePeakStart);
            maxAbsIS = Math.Min(maxAbsIS, this.SyncSmu.Traits.GetMaxIsFor(this.pwv.PulsePeakStop));
            maxAbsIS = Math.Min(maxAbsIS, this.SyncSmu.Traits.GetMaxIsFor(this.pwv.PulseBase));
            if (Math.Abs(this.pwv.Compliance) > maxAbsIS)
                throw new SmuICmpOutOfPowerRangeException(this.SyncSmu.Traits.Qualifier.Name, maxAbsIS);
        }

        /// <summary>
        /// Hides the base defaults to add a pulse base of zero and the single-sweep mode.
        /// </summary>
        public new class Default : SmuVSweepIntrinsic.Default {
            public const Double PulseBase = 0;
            public static readonly LinearSweepMode Mode = LinearSweepMode.Single;
        }
    }
}
