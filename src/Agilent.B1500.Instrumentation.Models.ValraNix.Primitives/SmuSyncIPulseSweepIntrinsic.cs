/*
 * Models a current sweep whose primary SMU runs a staircase current sweep (the wsi command) while
 * an optional sync SMU runs a matching pulsed current sweep (the pwi command). The base class's
 * accessors are overridden so that primary settings live in wsi, and sweep mode, step and all
 * pulse settings live in pwi. Inspect is the step that ties them together: it validates the
 * primary values, derives the sync pulse peaks from them, and then validates the pulse set.
 * ToCommands then emits either one non-pulsed sweep, when there is no distinct sync channel, or
 * the pulse, Fl and sweep commands in that order.
 */
using Inf = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using DM  = Agilent.B1500.DataModels;
using System;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using Spp = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    
    public class SmuSyncIPulseSweepIntrinsic : SmuISweepIntrinsic, ISmuIPulseIntrinsic
    {
        /// <summary>
        /// Defaults used by the constructors and the null-value setters; a new sweep starts in
        /// single mode with a zero pulse base.
        /// </summary>
        new public class Default : SmuISweepIntrinsic.Default
        {
            public static new readonly Inf.LinearSweepMode Mode = Inf.LinearSweepMode.Single;
            public const double PulseBase = 0.0d;
        }

        /// <summary>
        /// Holds the sweep mode, step, ranging, compliance, pulse base and pulse peaks for the sync
        /// SMU; mode and step are read from here even when only the primary sweep is emitted.
        /// </summary>
        private Inf.Pwi pwi; 
        /// <summary>
        /// Holds the primary SMU's ranging, start, stop, compliance and power compliance.
        /// </summary>
        private Inf.Wsi wsi;

        #region public API

        /// <summary>
        /// Uses a virtual primary SMU and no sync SMU.
        /// </summary>
        public SmuSyncIPulseSweepIntrinsic()
            : this(primSmu: new VirtualSmu(), syncSmu: null)
        {  }
        public SmuSyncIPulseSweepIntrinsic(Smu primSmu)
            : this(primSmu, syncSmu: null)
        {  }
        public SmuSyncIPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu)
        {
            // Both commands get the same default ranging, start/stop and compliance, so the pulse
            // peaks begin equal to the primary sweep.
            this.pwi = new Inf.Pwi();
            this.wsi = new Inf.Wsi();
            this.pwi.Mode = Default.Mode;
            this.pwi.Step = Default.Step;
            this.pwi.Ranging = this.wsi.Ranging = Default.Ranging;
            this.pwi.PulsePeakStart = this.wsi.Start = Default.Start;
            this.pwi.PulsePeakStop = this.wsi.Stop = Default.Stop;
            this.pwi.Compliance = this.wsi.Compliance = Default.Compliance;
            this.wsi.PowerCompliance = Default.PowerCompliance;
        }

        public SmuSyncIPulseSweepIntrinsic(SmuISweepIntrinsic x)
            : base(x)
        {
            this.pwi = new Inf.Pwi();
            this.wsi = new Inf.Wsi();
            // Only a double locus maps to a double sweep; every other locus becomes single.
            this.pwi.Mode = x.Mode.Locus.Equals(Inf.SweepMode.DoubleLocus)
                          ? Inf.LinearSweepMode.Double : Inf.LinearSweepMode.Single;
            
            this.pwi.Step = x.Step;

            // Each value goes through its validating setter; if reading or validating it throws,
            // the default is stored instead, so one bad value does not abort the conversion.
            ISmuPrimISweepIntrinsic x_ = x;
            try { this.SetPrimRanging(x_.Ranging); } catch { this.wsi.Ranging = Default.Ranging; }
            try { this.SetPrimStart(x_.Start); } catch { this.wsi.Start = Default.Start; }
            try { this.SetPrimStop(x_.Stop); } catch { this.wsi.Stop = Default.Stop; }
            try { this.SetPrimCompliance(x_.Compliance); } catch { this.wsi.Compliance = Default.Compliance; }
            try { this.SetPrimPowerCompliance(x_.PowerCompliance); } catch { this.wsi.PowerCompliance = Default.PowerCompliance; }

            // The same source object is read again through its sync interface; failures fall back
            // to defaults stored in pwi.
            ISmuSyncISweepIntrinsic xSync = x;
            try { this.SetSyncRanging(xSync.Ranging); } catch { this.pwi.Ranging = Default.Ranging; }
            try { this.SetSyncStart(xSync.Start); } catch { this.pwi.PulsePeakStart = Default.Start; }
            try { this.SetSyncStop(xSync.Stop); } catch { this.pwi.PulsePeakStop = Default.Stop; }
            try { this.SetSyncCompliance(xSync.Compliance); } catch { this.pwi.Compliance = Default.Compliance; }
        }
        
        /// <summary>
        /// Clones both commands so the copy shares no mutable command state with the original.
        /// </summary>
        protected SmuSyncIPulseSweepIntrinsic(SmuSyncIPulseSweepIntrinsic x) : base(x)
        {
            this.pwi = (Inf.Pwi)x.pwi.Clone();
            this.wsi = (Inf.Wsi)x.wsi.Clone();
        }

#region ISmuIPulseIntrinsic Members

        public DM.IQualifiedDouble PulseBase
        {
            get { return this.GetPulseBase(); }
            set { this.SetPulseBase(value); }
        }

#endregion

        public override object Clone()
        {
            return new SmuSyncIPulseSweepIntrinsic(this);
        }

        public override SmuISweepIntrinsic Inspect()
        {
            // Each value is written back from its qualified form, which is built with the active
            // range's resolution, and is then checked against the SMU limit; any check throws on
            // failure.
            this.VerifyPrimSource(this.wsi.Start = this.GetPrimStart().Value);
            this.VerifyPrimSource(this.wsi.Stop = this.GetPrimStop().Value);
            
            this.VerifyPrimCompliance(this.wsi.Compliance = this.GetPrimCompliance().Value);
            // Runs after start, stop and compliance are stored, because it reads all three.
            this.AssertPrimPowerInRange();
            
            // Pulse peaks are recomputed from the primary start and stop, so the sync checks below
            // must come after this line.
            this.SetSyncDomain();
            
            // Pulse base is stored first because the range behind the peak values' resolution also
            // depends on it.
            this.VerifySyncSource(this.pwi.PulseBase = this.GetPulseBase().Value);
            this.VerifySyncSource(this.pwi.PulsePeakStart = this.GetSyncStart().Value);
            this.VerifySyncSource(this.pwi.PulsePeakStop = this.GetSyncStop().Value);
            
            this.VerifySyncCompliance(this.pwi.Compliance = this.GetSyncCompliance().Value);
            
            // Polarity and power checks need base, peaks and compliance all in place, so they run
            // last.
            this.AssertSyncIPulsePolarityConsistency();
            this.AssertSyncPowerInRange();
            return this;
        }

        public override Inf.ICommand[] ToCommands()
        {
            // Channels are copied from the SMUs at emit time, so a channel changed after Inspect
            // is still picked up.
            this.wsi.Channel = this.PrimSmu.Channel;
            this.pwi.Channel = this.SyncSmu.Channel;

            // With no sync channel, or a sync on the primary's own channel, only one non-pulsed
            // sweep is sent, built from wsi's values plus pwi's mode and step.
            if (this.pwi.Channel.Equals(Inf.Channel.Null) ||  
                this.wsi.Channel.Equals(this.pwi.Channel))
            {
                var wi = new Inf.Wi();
                wi.Channel = this.wsi.Channel;
                wi.Mode = this.pwi.Mode;
                wi.Ranging = this.wsi.Ranging;
                wi.Start = this.wsi.Start;
                wi.Stop = this.wsi.Stop;
                wi.Step = this.pwi.Step;
                wi.Compliance = this.wsi.Compliance;
                wi.PowerCompliance = this.wsi.PowerCompliance;
                return new Inf.ICommand[] { wi };
            }
            else
            {
                // These checks are made only when a separate pulsed channel is actually sent.
                this.AssertSyncKeepingResolution();
                SetupIntrinsic.AssertVCmpInRange(pwi);
                
                // An Fl command with Switch.Off is targeted at the sync channel alone; the
                // commands are returned in the order pwi, Fl, wsi.
                Inf.Fl fl = new Inf.Fl(Inf.Switch.Off);
                fl.Channels = new Inf.ChannelCollection(new Inf.Channel[] { pwi.Channel });
                return new Inf.ICommand[] { pwi, fl, wsi };
            }
        }

#endregion

#region OVERRIDE

        protected override Inf.SweepMode GetMode()
        {
            return this.pwi.Mode;
        }
        protected override DM.IDescriptor GetLocus()
        {
            return this.pwi.Mode.Locus;
        }

        protected override void SetLocus(DM.IDescriptor value)
        {
            if (this.pwi.Mode.Locus.Equals(value))
            {
                return;
            }
            // A locus other than the double one falls back to single mode.
            this.pwi.Mode = Inf.LinearSweepMode.Double.Locus.Equals(value)
                      ? Inf.LinearSweepMode.Double : Inf.LinearSweepMode.Single;
        }

        protected override Spp.Series GetScale()
        {
            return Spp.SweepScale.Linear;
        }

        /// <summary>
        /// Scale is fixed to linear, so any value is ignored.
        /// </summary>
        protected override void SetScale(Spp.Series value)
        {
        }

        protected override Spp.SeriesSet GetScales()
        {
            return Spp.SweepScale.LinearSet;
        }

        /// <summary>
        /// Step is stored only in pwi and shared with the single-sweep command.
        /// </summary>
        protected override int GetStep()
        {
            return this.pwi.Step;
        }

        protected override void SetStep(int value)
        {
            this.pwi.Step = value;
        }

        protected override Inf.SmuIsRanging GetPrimRanging()
        {
            return this.wsi.Ranging;
        }

        protected override void SetPrimRanging(Inf.SmuIsRanging value)
        {
            this.wsi.Ranging = value;
        }

        protected override Inf.SmuIsRangingSet GetPrimRangings()
        {
            return this.PrimSmu.Traits.IsRangings;
        }
        protected override DM.IQualifiedDouble GetPrimStart()
        {
            // Resolution comes from the range picked for the larger of |start| and |stop|.
            return SetupIntrinsic.CreateQualifiedDouble(this.wsi.Start, this.GetPrimSourceRange().Resolution);
        }

        protected override void SetPrimStart(DM.IQualifiedDouble value)
        {
            // A null value restores the default; out-of-range values throw before anything is
            // stored.
            this.wsi.Start = this.VerifyPrimSource(value == null ? Default.Start
                                                                 : value.Value);
        }

        protected override DM.IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.wsi.Stop, this.GetPrimSourceRange().Resolution);
        }

        protected override void SetPrimStop(DM.IQualifiedDouble value)
        {
            this.wsi.Stop = this.VerifyPrimSource(value == null ? Default.Stop
                                                                : value.Value);
        }
        protected override DM.IQualifiedDouble GetPrimCompliance()
        {
            // While power compliance is off, compliance is qualified against the auto-ranging
            // voltage; otherwise it is given resolution 0 and a false flag.
            return SetupIntrinsic.IsPwrCmpOff(this.wsi.PowerCompliance)
                 ? this.PrimSmu.Traits.CreateAutoRangingVsValue(this.wsi.Compliance)
                 : SetupIntrinsic.CreateQualifiedDouble(this.wsi.Compliance, 0, false);
        }

        protected override void SetPrimCompliance(DM.IQualifiedDouble value)
        {
            this.wsi.Compliance = this.VerifyPrimCompliance(value == null ? Default.Compliance
                                                                          : value.Value);
        }

        protected override DM.IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.PrimSmu, this.wsi.PowerCompliance);
        }

        protected override void SetPrimPowerCompliance(DM.IQualifiedDouble value)
        {
            this.wsi.PowerCompliance = this.VerifyPrimPowerCompliance(value == null ? Default.PowerCompliance
                                                                                    : value.Value);
        }

        protected override Inf.SmuIsRanging GetSyncRanging()
        {
            return this.pwi.Ranging;
        }

        protected override void SetSyncRanging(Inf.SmuIsRanging value)
        {
            this.pwi.Ranging = value;
        }

        protected override Inf.SmuIsRangingSet GetSyncRangings()
        {
            return this.SyncSmu.Traits.IsRangings;
        }

        protected override void SetSyncDomain()
        {
            // Each peak is offset plus ratio times the primary value, e.g. offset 0, ratio 2 and a
            // primary start of 1e-3 give a peak start of 2e-3.
            this.pwi.PulsePeakStart = this.offset + this.ratio * this.wsi.Start;
            this.pwi.PulsePeakStop  = this.offset + this.ratio * this.wsi.Stop;
        }

        protected override Inf.SmuIsRange GetSyncSourceRange()
        {
            // The range must cover the largest magnitude among base and peaks, e.g. base 0, start
            // -1e-3 and stop 5e-4 need a range for 1e-3. If the lookup throws, the auto range for
            // the SMU's maximum current at 0 V is used.
            try //> Auto ranging follows (PulseBase, PulsePeakStart, PulsePeakStop)
            {
                double absIp = Math.Max(Math.Abs(this.pwi.PulsePeakStart), 
                                        Math.Abs(this.pwi.PulsePeakStop)); 
                return this.SyncSmu.Traits.GetPulsedIsRange(this.pwi.Ranging,
                                                            Math.Max(absIp, Math.Abs(this.pwi.PulseBase)));
            }
            catch
            {
                return this.SyncSmu.Traits.GetPulsedIsRange(Inf.SmuIsRanging.IsAuto, 
                                                            this.SyncSmu.Traits.GetMaxIsFor(0));
            }
        }

        protected override DM.IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.pwi.PulsePeakStart, 
                                                        this.GetSyncSourceRange().Resolution);
        }

        protected override DM.IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.pwi.PulsePeakStop, 
                                                        this.GetSyncSourceRange().Resolution);
        }

        protected override DM.IQualifiedDouble GetSyncCompliance()
        {
            return this.SyncSmu.Traits.CreateAutoRangingVsValue(this.pwi.Compliance);
        }

        protected override void SetSyncCompliance(DM.IQualifiedDouble value)
        {
            this.pwi.Compliance = this.VerifySyncCompliance(value == null ? Default.Compliance
                                                                          : value.Value);
        }

        /// <summary>
        /// The sync side has no power compliance, so a fixed 0 is reported and the setter ignores
        /// input.
        /// </summary>
        protected override DM.IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.SyncSmu, 0d, false);
        }

        protected override void SetSyncPowerCompliance(DM.IQualifiedDouble value)
        {
        }
#endregion

        /// <summary>
        /// Unlike the primary setters, these store without a limit check; Inspect checks the peaks
        /// after recomputing them.
        /// </summary>
        private void SetSyncStart(DM.IQualifiedDouble value)
        {
            this.pwi.PulsePeakStart = value == null ? Default.Start
                                                    : value.Value;
        }

        private void SetSyncStop(DM.IQualifiedDouble value)
        {
            this.pwi.PulsePeakStop = value == null ? Default.Stop
                                                   : value.Value;
        }

        /// <summary>
        /// Same fallback as the sync range: if the lookup throws, the auto range at the maximum
        /// current for 0 V is used.
        /// </summary>
        private Inf.SmuIsRange GetPrimSourceRange()
        {
            try 
            {
                return this.PrimSmu.Traits.GetIsRange(this.wsi.Ranging, Math.Max(Math.Abs(this.wsi.Start), 
                                                                                 Math.Abs(this.wsi.Stop)));
            }
            catch
            {
                return this.PrimSmu.Traits.GetIsRange(Inf.SmuIsRanging.IsAuto, this.PrimSmu.Traits.GetMaxIsFor(0));
            }
        }

        private DM.IQualifiedDouble GetPulseBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.pwi.PulseBase, this.GetSyncSourceRange().Resolution);
        }

        private void SetPulseBase(DM.IQualifiedDouble value)
        {
            this.pwi.PulseBase = this.VerifySyncSource(value == null ? Default.PulseBase
                                                                     : value.Value);
        }

#region Setters

        /// <summary>
        /// Each verifier compares a magnitude with the SMU's limit at 0 V, throws with the SMU's
        /// qualifier name and that limit, and otherwise returns the value so it can be assigned
        /// inline.
        /// </summary>
        private double VerifyPrimSource(double value)
        {
            var maxValue = this.PrimSmu.Traits.GetMaxIsFor(0.0);
            if (Math.Abs(value) > maxValue)
                throw new Spp.ServiceInterface.SmuISrcOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, maxValue);
            return value;
        }

        private double VerifyPrimCompliance(double value)
        {
            var maxValue = this.PrimSmu.Traits.GetMaxVsFor(0.0);
            if (Math.Abs(value) > maxValue)
                throw new Spp.ServiceInterface.SmuVCmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, maxValue);
            return value;
        }

        private double VerifyPrimPowerCompliance(double value)
        {
            var maxValue = this.PrimSmu.Traits.MaxPower;
            if (Math.Abs(value) > maxValue)
                throw new Spp.ServiceInterface.SmuPwrCmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, maxValue);
            return value;
        }

        private double VerifySyncSource(double value)
        {
            var maxValue = this.SyncSmu.Traits.GetMaxIsFor(0.0);
            if (Math.Abs(value) > maxValue)
                throw new Spp.ServiceInterface.SmuISrcOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, maxValue);
            return value;
        }

        private double VerifySyncCompliance(double value)
        {
            var maxValue = this.SyncSmu.Traits.GetMaxVsFor(0.0);
            if (Math.Abs(value) > maxValue)
                throw new Spp.ServiceInterface.SmuVCmpOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, maxValue);
            return value;
        }

#endregion

#region Consistency Assertions

        private void AssertPrimPowerInRange()
        {
            // A positive power compliance skips this check.
            if (this.wsi.PowerCompliance > 0.0)
            {
                return;
            }
            // The tighter of the voltage limits at the start and stop currents bounds the
            // compliance.
            var range = Math.Min(this.PrimSmu.Traits.GetMaxVsFor(this.wsi.Start), 
                                 this.PrimSmu.Traits.GetMaxVsFor(this.wsi.Stop));
            if (Math.Abs(this.wsi.Compliance) > range)
            {
                throw new Spp.ServiceInterface.SmuVCmpOutOfPowerRangeException(this.PrimSmu.Traits.Qualifier.Name, range);
            }
        }

        private void AssertSyncIPulsePolarityConsistency()
        {
            // Any pair among base, start and stop with opposite signs throws; zero never triggers
            // it because its products are 0, e.g. base 0, start -1e-3, stop 1e-3 throws only
            // through start times stop.
            if (this.pwi.PulseBase * this.pwi.PulsePeakStart < 0 || this.pwi.PulseBase * this.pwi.PulsePeakStop < 0 ||
                this.pwi.PulsePeakStart * this.pwi.PulsePeakStop < 0)
                throw new Spp.ServiceInterface.SmuPulsedISrcPolarityException();
        }

        private void AssertSyncPowerInRange()
        {
            // Unlike the primary check, the pulse base also narrows the voltage limit, and this
            // check runs regardless of power compliance.
            var range = Math.Min(this.SyncSmu.Traits.GetMaxVsFor(this.pwi.PulsePeakStart), 
                                 this.SyncSmu.Traits.GetMaxVsFor(this.pwi.PulsePeakStop));
            range = Math.Min(range, this.SyncSmu.Traits.GetMaxVsFor(this.pwi.PulseBase));
            if (Math.Abs(this.pwi.Compliance) > range)
            {
                throw new Spp.ServiceInterface.SmuVCmpOutOfPowerRangeException(this.SyncSmu.Traits.Qualifier.Name, range);
            }
        }
#endregion
    }
}
