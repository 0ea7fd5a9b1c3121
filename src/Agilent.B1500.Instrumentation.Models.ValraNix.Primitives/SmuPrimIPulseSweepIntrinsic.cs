using System;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.License.ServiceInterface;
using Agilent.B1500.License;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Channel=Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Channel;
using Switch=Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Switch;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// This class is used to represent various states of SMU source such as staring desired 
    /// voltage and current values and number of series of these values
    /// </summary>
    /// <version>6.1</version>
    /// <example>
    /// <para>Following code snippet shows how an instance of SMU source is
    /// declared and its constructor is being used.</para>
    /// <code>
    /// SmuPrimIPulseSweepIntrinsic setup = new SmuPrimIPulseSweepIntrinsic();
    /// </code>
    /// <para>Following table contains various default values set by parameter-less
    /// constructor.</para>
    /// <list type="table">
    /// <term>PrimIPulseSweep (SMU Source)</term>
    /// <term>Default values set by parameter-less constructor</term>
    /// <listheader>
    /// <term>Field</term>
    /// <term>Value</term>
    /// </listheader>
    /// <item><term>primSMU</term><term>NONE</term></item>
    /// <item><term>syncSMU</term><term>NONE</term></item>
    /// <item><term>Start</term><term>0.0</term></item>
    /// <item><term>Stop</term><term>0.0001</term></item>
    /// <item><term>PulseBase</term><term>0.0</term></item>
    /// <item><term>IClamp</term><term>1.0</term></item>
    /// <item><term>Step</term><term>101</term></item>
    /// </list>
    /// </example>
    public class SmuPrimIPulseSweepIntrinsic : SmuISweepIntrinsic, ISmuIPulseIntrinsic
    {
        private Pwi pwi;
        private Wsi wsi;

        /// <summary>Initializes a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class.</summary>
        public SmuPrimIPulseSweepIntrinsic() : this(new VirtualSmu(), null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class.</summary>
        /// <param name="primSmu">The PRIM SMU.</param>
        public SmuPrimIPulseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class.</summary>
        /// <param name="primSmu">The PRIM SMU.</param>
        /// <param name="syncSmu">The SYNC SMU.</param>
        public SmuPrimIPulseSweepIntrinsic(Smu primSmu, Smu syncSmu) :
            base(primSmu, syncSmu)
        {
            pwi = new Pwi();
            wsi = new Wsi();
            pwi.Mode = Default.Mode;
            pwi.Step = Default.Step;
            pwi.Ranging = wsi.Ranging = Default.Ranging;
            pwi.PulsePeakStart = wsi.Start = Default.Start;
            pwi.PulsePeakStop = wsi.Stop = Default.Stop;
            pwi.Compliance = wsi.Compliance = Default.Compliance;
            wsi.PowerCompliance = Default.PowerCompliance;
        }

        /// <summary>Initializes a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class. It will be initialized by specified <see cref="SmuISweepIntrinsic"/>.</summary>
        /// <param name="x">An object which provides the initial value.</param>
        public SmuPrimIPulseSweepIntrinsic(SmuISweepIntrinsic x) :
            base(x)
        {
            pwi = new Pwi();
            wsi = new Wsi();
            pwi.Mode = x.Mode.Locus.Equals(SweepMode.DoubleLocus) ? LinearSweepMode.Double : LinearSweepMode.Single;
            pwi.Step = x.Step;
            ISmuPrimISweepIntrinsic primCapable = x;
            try { SetPrimRanging(primCapable.Ranging); }
            catch { pwi.Ranging = Default.Ranging; }
            try { SetPrimStart(primCapable.Start); }
            catch { pwi.PulsePeakStart = Default.Start; }
            try { SetPrimStop(primCapable.Stop); }
            catch { pwi.PulsePeakStop = Default.Stop; }
            try { SetPrimCompliance(primCapable.Compliance); }
            catch { pwi.Compliance = Default.Compliance; }
            ISmuSyncISweepIntrinsic syncCapable = x;
            try { SetSyncRanging(syncCapable.Ranging); }
            catch { wsi.Ranging = Default.Ranging; }
            try { SetSyncStart(syncCapable.Start); }
            catch { wsi.Start = Default.Start; }
            try { SetSyncStop(syncCapable.Stop); }
            catch { wsi.Stop = Default.Stop; }
            try { SetSyncCompliance(syncCapable.Compliance); }
            catch { wsi.Compliance = Default.Compliance; }
            try { SetSyncPowerCompliance(syncCapable.PowerCompliance); }
            catch { wsi.PowerCompliance = Default.PowerCompliance; }
        }

        /// <summary>Initializes a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class. It will be initialized by specified <see cref="SmuPrimIPulseSweepIntrinsic"/>.</summary>
        /// <param name="x">An object which provides the initial value.</param>
        protected SmuPrimIPulseSweepIntrinsic(SmuPrimIPulseSweepIntrinsic x) :
            base(x)
        {
            pwi = (Pwi)x.pwi.Clone();
            wsi = (Wsi)x.wsi.Clone();
        }

        /// <summary>
        /// This property is used to specify the Pulse Base Source of the SMU
        /// </summary>
        public IQualifiedDouble PulseBase
        {
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }

        /// <summary>The clone method makes this instance clone itself by copying its value to a new instance.</summary>
        /// <returns>A new created instance.</returns>
        public override object Clone()
        {
            return new SmuPrimIPulseSweepIntrinsic(this);
        }

        /// <summary>Examines whether this source is complete to set up measurement sweep.</summary>
        /// <returns>A reference that refer to this instance.</returns>
        public override SmuISweepIntrinsic Inspect()
        {
            VerifyPrimSource(pwi.PulseBase = GetPulseBase().Value);
            VerifyPrimSource(pwi.PulsePeakStart = GetPrimStart().Value);
            VerifyPrimSource(pwi.PulsePeakStop = GetPrimStop().Value);
            VerifyPrimCompliance(pwi.Compliance = GetPrimCompliance().Value);
            AssertPrimIPulsePolarityConsistency();
            AssertPrimPowerInRange();
            if (!SyncSmu.Channel.Equals(Channel.Null))
            {
                SetSyncDomain();
                VerifySyncSource(wsi.Start = GetSyncStart().Value);
                VerifySyncSource(wsi.Stop = GetSyncStop().Value);
                VerifySyncCompliance(wsi.Compliance = GetSyncCompliance().Value);
                VerifySyncPowerCompliance(wsi.PowerCompliance = GetSyncPowerCompliance().Value);
                AssertSyncPowerInRange();
            }
            return this;
        }

        /// <summary>Generates the array consisting of commands for the intrinsics and send to system layer.</summary>
        /// <returns>The commands generated as the result of calling this method.</returns>
        public override ICommand[] ToCommands()
        {
            AssertPrimKeepingResolution();
            SetupIntrinsic.AssertVCmpInRange(pwi);
            pwi.Channel = PrimSmu.Channel;
            wsi.Channel = SyncSmu.Channel;
            Fl filterOff = new Fl(Switch.Off) { Channels = new ChannelCollection(new Channel[] { pwi.Channel }) };
            return wsi.Channel.Equals(Channel.Null) || pwi.Channel.Equals(wsi.Channel)
                ? new ICommand[]{pwi, filterOff}
                : new ICommand[]{pwi, filterOff, wsi};
        }

        /// <summary>Gets the mode according to which the measurement sweep is decited how proceed for the pairs of the PRIM and the SYNC intrinsic items.</summary>
        /// <returns>The mode which currently set.</returns>
        protected override SweepMode GetMode()
        {
            return pwi.Mode;
        }

        /// <summary>Gets the locus.</summary>
        /// <returns>The <see cref="IDescriptor"/> object which was obtained.</returns>
        protected override IDescriptor GetLocus()
        {
            return pwi.Mode.Locus;
        }

        /// <summary>Sets the locus.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetLocus(IDescriptor value)
        {
            if (pwi.Mode.Locus.Equals(value))
            {
                return;
            }
            pwi.Mode = LinearSweepMode.Double.Locus.Equals(value)
                ? LinearSweepMode.Double
                : LinearSweepMode.Single;
        }

        /// <summary>Gets the <see cref="Series"/> value.</summary>
        /// <returns>The <see cref="Series"/> object which was obtained.</returns>
        protected override Series GetScale()
        {
            return SweepScale.Linear;
        }

        /// <summary>Sets the <see cref="Series"/> value.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetScale(Series value)
        {
        }

        /// <summary>Gets the <see cref="SeriesSet"/> value.</summary>
        /// <returns>The <see cref="SeriesSet"/> object which was obtained.</returns>
        protected override SeriesSet GetScales()
        {
            return SweepScale.LinearSet;
        }

        /// <summary>Gets the step.</summary>
        /// <returns>The value obtains.</returns>
        protected override int GetStep()
        {
            return pwi.Step;
        }

        /// <summary>Sets the step.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetStep(int value)
        {
            pwi.Step = value;
        }

        /// <summary>Gets the PRIM ranging.</summary>
        /// <returns>The <see cref="SmuIsRanging"/> object which was obtained.</returns>
        protected override SmuIsRanging GetPrimRanging()
        {
            return pwi.Ranging;
        }

        /// <summary>Sets the PRIM ranging.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetPrimRanging(SmuIsRanging value)
        {
            pwi.Ranging = value;
        }

        /// <summary>Gets the <see cref="SmuIsRangingSet"/> value.</summary>
        /// <returns>The <see cref="SmuIsRangingSet"/> object which was obtained.</returns>
        protected override SmuIsRangingSet GetPrimRangings()
        {
            return PrimSmu.Traits.IsRangings;
        }

        /// <summary>Gets the PRIM start value.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetPrimStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(pwi.PulsePeakStart, GetPrimSourceRange().Resolution);
        }

        /// <summary>Sets the PRIM start value.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetPrimStart(IQualifiedDouble value)
        {
            pwi.PulsePeakStart = VerifyPrimSource(value == null ? Default.Start : value.Value);
        }

        /// <summary>Gets the PRIM stop value.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(pwi.PulsePeakStop, GetPrimSourceRange().Resolution);
        }

        /// <summary>Sets the PRIM stop value.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetPrimStop(IQualifiedDouble value)
        {
            pwi.PulsePeakStop = VerifyPrimSource(value == null ? Default.Stop : value.Value);
        }

        /// <summary>Gets the PRIM compliance value.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetPrimCompliance()
        {
            return PrimSmu.Traits.CreateAutoRangingVsValue(pwi.Compliance);
        }

        /// <summary>Sets the PRIM compliance value.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetPrimCompliance(IQualifiedDouble value)
        {
            pwi.Compliance = VerifyPrimCompliance(value == null ? Default.Compliance : value.Value);
        }

        /// <summary>Gets the PRIM power compliance value.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(PrimSmu, 0d, false);
        }

        /// <summary>Sets the PRIM power compliance value.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetPrimPowerCompliance(IQualifiedDouble value)
        {
        }

        /// <summary>Gets the SYNC ranging.</summary>
        /// <returns>The <see cref="SmuIsRanging"/> object which was obtained.</returns>
        protected override SmuIsRanging GetSyncRanging()
        {
            return wsi.Ranging;
        }

        /// <summary>Sets the SYNC ranging.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetSyncRanging(SmuIsRanging value)
        {
            wsi.Ranging = value;
        }

        /// <summary>Gets the <see cref="SmuIsRangingSet"/> value.</summary>
        /// <returns>The <see cref="SmuIsRangingSet"/> object which was obtained.</returns>
        protected override SmuIsRangingSet GetSyncRangings()
        {
            return SyncSmu.Traits.IsRangings;
        }

        /// <summary>Sets up this instance to adjust SYNC sweep measurement domain to PRIM sweep measurement domain.</summary>
        protected override void SetSyncDomain()
        {
            wsi.Start = offset + ratio * pwi.PulsePeakStart;
            wsi.Stop = offset + ratio * pwi.PulsePeakStop;
        }

        /// <summary>Gets the SYNC source range.</summary>
        /// <returns>The <see cref="SmuIsRange"/> object which was obtained.</returns>
        protected override SmuIsRange GetSyncSourceRange()
        {
            try
            {
                return SyncSmu.Traits.GetIsRange(wsi.Ranging, Math.Max(Math.Abs(wsi.Start), Math.Abs(wsi.Stop)));
            }
            catch
            {
                return SyncSmu.Traits.GetIsRange(SmuIsRanging.IsAuto,
                                                 SyncSmu.Traits.GetMaxIsFor(0));
            }
        }

        /// <summary>Gets the SYNC start value.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(wsi.Start, GetSyncSourceRange().Resolution);
        }

        /// <summary>Gets the SYNC stop value.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(wsi.Stop, GetSyncSourceRange().Resolution);
        }

        /// <summary>Gets the SYNC compliance.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetSyncCompliance()
        {
            return SetupIntrinsic.IsPwrCmpOff(wsi.PowerCompliance)
                ? SyncSmu.Traits.CreateAutoRangingVsValue(wsi.Compliance)
                : SetupIntrinsic.CreateQualifiedDouble(wsi.Compliance, 0d, false);
        }

        /// <summary>Sets the SYNC compliance value.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetSyncCompliance(IQualifiedDouble value)
        {
            wsi.Compliance = VerifySyncCompliance(value == null ? Default.Compliance : value.Value);
        }

        /// <summary>Gets the SYNC power compliance.</summary>
        /// <returns>The value obtains.</returns>
        protected override IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(SyncSmu, wsi.PowerCompliance);
        }

        /// <summary>Sets the SYNC power compliance.</summary>
        /// <param name="value">The value to be set.</param>
        protected override void SetSyncPowerCompliance(IQualifiedDouble value)
        {
            wsi.PowerCompliance = VerifySyncPowerCompliance(value == null ? Default.PowerCompliance : value.Value);
        }

        private void SetSyncStart(IQualifiedDouble value)
        {
            wsi.Start = (value == null) ? Default.Start : value.Value;
        }

        private void SetSyncStop(IQualifiedDouble value)
        {
            wsi.Stop = (value == null) ? Default.Stop : value.Value;
        }

        private SmuIsRange GetPrimSourceRange()
        {
            try
            {
                double max = Math.Max(Math.Abs(pwi.PulsePeakStart), Math.Abs(pwi.PulsePeakStop));
                return PrimSmu.Traits.GetPulsedIsRange(pwi.Ranging, Math.Max(max, Math.Abs(pwi.PulseBase)));
            }
            catch
            {
                return
                    PrimSmu.Traits.GetPulsedIsRange(
                        SmuIsRanging.IsAuto,
                        PrimSmu.Traits.GetMaxIsFor(0));
            }
        }

        private IQualifiedDouble GetPulseBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(pwi.PulseBase, GetPrimSourceRange().Resolution);
        }

        private void SetPulseBase(IQualifiedDouble value)
        {
            pwi.PulseBase = VerifyPrimSource(value == null ? Default.PulseBase : value.Value);
        }

        private double VerifyPrimSource(double value)
        {
            double max = PrimSmu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max)
            {
                throw new SmuISrcOutOfRangeException(PrimSmu.Traits.Qualifier.Name, max);
            }
            return value;
        }

        private double VerifyPrimCompliance(double value)
        {
            double max = PrimSmu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
            {
                throw new SmuVCmpOutOfRangeException(PrimSmu.Traits.Qualifier.Name, max);
            }
            return value;
        }

        private double VerifySyncSource(double value)
        {
            double max = SyncSmu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max)
            {
                throw new SmuISrcOutOfRangeException(SyncSmu.Traits.Qualifier.Name, max);
            }
            return value;
        }

        private double VerifySyncCompliance(double value)
        {
            double max = SyncSmu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
            {
                throw new SmuVCmpOutOfRangeException(SyncSmu.Traits.Qualifier.Name, max);
            }
            return value;
        }

        private double VerifySyncPowerCompliance(double value)
        {
            double max = SyncSmu.Traits.MaxPower;
            if (Math.Abs(value) > max)
            {
                throw new SmuPwrCmpOutOfRangeException(SyncSmu.Traits.Qualifier.Name, max);
            }
            return value;
        }

        private void AssertPrimIPulsePolarityConsistency()
        {
            if (pwi.PulseBase*pwi.PulsePeakStart < 0 ||
                pwi.PulseBase*pwi.PulsePeakStop < 0 ||
                pwi.PulsePeakStart*pwi.PulsePeakStop < 0)
            {
                throw new SmuPulsedISrcPolarityException();
            }
        }

        private void AssertPrimPowerInRange()
        {
            double maxVsAtStart = PrimSmu.Traits.GetMaxVsFor(pwi.PulsePeakStart);
            double maxVsAtStop = PrimSmu.Traits.GetMaxVsFor(pwi.PulsePeakStop);
            double max = Math.Min(Math.Min(maxVsAtStart, maxVsAtStop), PrimSmu.Traits.GetMaxVsFor(pwi.PulseBase));
            if (Math.Abs(pwi.Compliance) > max)
            {
                throw new SmuVCmpOutOfPowerRangeException(PrimSmu.Traits.Qualifier.Name, max);
            }
        }

        private void AssertSyncPowerInRange()
        {
            if (wsi.PowerCompliance > 0)
            {
                return;
            }
            double maxVsAtStart = SyncSmu.Traits.GetMaxVsFor(wsi.Start);
            double maxVsAtStop = SyncSmu.Traits.GetMaxVsFor(wsi.Stop);
            double max = Math.Min(maxVsAtStart, maxVsAtStop);
            if (Math.Abs(wsi.Compliance) > max)
            {
                throw new SmuVCmpOutOfPowerRangeException(SyncSmu.Traits.Qualifier.Name, max);
            }
        }

        /// <summary>
        /// This inner class defines set of default Constants
        /// </summary>
        public new class Default : SmuISweepIntrinsic.Default
        {
            /// <summary>Tell you the default pulse base.</summary>
            public const double PulseBase = 0;

            /// <summary>Tell you the default linear sweep mode.</summary>
            public static readonly LinearSweepMode Mode = LinearSweepMode.Single;
        }
    }
}
