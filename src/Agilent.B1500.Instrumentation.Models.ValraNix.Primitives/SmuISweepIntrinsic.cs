/*
 * Base setup for a sweep that drives a primary SMU and a sync SMU that follows it. Public and
 * explicit interface properties only forward to abstract hooks that a subclass implements, and
 * only the two SMUs, the sync offset and the sync ratio are stored here. Writing or reading the
 * offset or ratio rounds the stored value to a resolution and then calls SetSyncDomain. Reading
 * the sync Start or Stop calls SetSyncDomain first, so those values come from the current offset
 * and ratio.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using ICommand = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.ICommand;
using IDescriptor = Agilent.B1500.DataModels.IDescriptor;
using IDescriptorSet = Agilent.B1500.DataModels.IDescriptorSet;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    abstract public class SmuISweepIntrinsic : SetupIntrinsic, ISmuPrimISweepIntrinsic, ISmuSyncISweepIntrinsic
    {
        /// <summary>
        /// A null primary SMU throws here, but a null sync SMU is replaced by a new VirtualSmu, so
        /// syncSmu is not null once constructed.
        /// </summary>
        protected SmuISweepIntrinsic(Smu primSmu, Smu syncSmu)
        {
            Throw.ForNull(primSmu);
            this.primSmu = primSmu;
            this.syncSmu = null == syncSmu ? new VirtualSmu() : syncSmu;
            offset = Default.Offset;
            ratio = Default.Ratio;
        }

        protected SmuISweepIntrinsic(SmuISweepIntrinsic x)
            : base(x)
        {
            primSmu = x.primSmu;
            syncSmu = x.syncSmu;
            offset = x.offset;
            ratio = x.ratio;
        }

        public Smu PrimSmu
        {
            get { return primSmu; }
            // The setter rejects null through Verify.NotNull; unlike the constructor, it does not
            // put a VirtualSmu in place of null.
            set { primSmu = Verify.NotNull(value); }
        }

        public Smu SyncSmu
        {
            get { return syncSmu; }
            set { syncSmu = Verify.NotNull(value); }
        }

        public SweepMode Mode { get { return GetMode(); } }

        public IDescriptor Locus
        {
            get { return GetLocus(); }
            set { SetLocus(value); }
        }

        /// <summary>
        /// Read through the SweepMode type rather than the current mode, so every instance returns
        /// the same set.
        /// </summary>
        public IDescriptorSet Loci { get { return SweepMode.Loci; } }

        public Series Scale
        {
            get { return GetScale(); }
            set { SetScale(value); }
        }

        public SeriesSet Scales { get { return GetScales(); } }

        public int Step
        {
            get { return GetStep(); }
            set { SetStep(value); }
        }

        /// <summary>
        /// The step count times the mode's coefficient: with Step 101 and a coefficient of 2, this
        /// gives 202.
        /// </summary>
        public int SampleCount { get { return GetStep() * GetMode().SampleCountCoeff; } }

        SmuIsRanging ISmuPrimISweepIntrinsic.Ranging
        {
            get { return GetPrimRanging(); }
            set { SetPrimRanging(value); }
        }

        SmuIsRangingSet ISmuPrimISweepIntrinsic.Rangings { get { return GetPrimRangings(); } }

        IQualifiedDouble ISmuPrimISweepIntrinsic.Start
        {
            get { return GetPrimStart(); }
            set { SetPrimStart(value); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.Stop
        {
            get { return GetPrimStop(); }
            set { SetPrimStop(value); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.Compliance
        {
            get { return GetPrimCompliance(); }
            set { SetPrimCompliance(value); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.PowerCompliance
        {
            get { return GetPrimPowerCompliance(); }
            set { SetPrimPowerCompliance(value); }
        }

        SmuIsRanging ISmuSyncISweepIntrinsic.Ranging
        {
            get { return GetSyncRanging(); }
            set { SetSyncRanging(value); }
        }

        SmuIsRangingSet ISmuSyncISweepIntrinsic.Rangings { get { return GetSyncRangings(); } }

        IQualifiedDouble ISmuSyncISweepIntrinsic.Offset
        {
            get { return GetSyncOffset(); }
            set { SetSyncOffset(value); }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.Ratio
        {
            get { return GetSyncRatio(); }
            set { SetSyncRatio(value); }
        }

        /// <summary>
        /// There is no setter: the sync start is derived, and SetSyncDomain runs first so the value
        /// reflects the latest offset, ratio and primary settings.
        /// </summary>
        IQualifiedDouble ISmuSyncISweepIntrinsic.Start
        {
            get
            {
                SetSyncDomain();
                return GetSyncStart();
            }
        }

        /// <summary>
        /// Derived like Start, with SetSyncDomain run before the read.
        /// </summary>
        IQualifiedDouble ISmuSyncISweepIntrinsic.Stop
        {
            get
            {
                SetSyncDomain();
                return GetSyncStop();
            }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.Compliance
        {
            get { return GetSyncCompliance(); }
            set { SetSyncCompliance(value); }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.PowerCompliance
        {
            get { return GetSyncPowerCompliance(); }
            set { SetSyncPowerCompliance(value); }
        }

        abstract public SmuISweepIntrinsic Inspect();

        abstract public ICommand[] ToCommands();
        abstract protected SweepMode GetMode();
        abstract protected IDescriptor GetLocus();
        abstract protected void SetLocus(IDescriptor value);
        abstract protected Series GetScale();
        abstract protected void SetScale(Series value);
        abstract protected SeriesSet GetScales();
        abstract protected int GetStep();
        abstract protected void SetStep(int value);

        abstract protected SmuIsRanging GetPrimRanging();
        abstract protected void SetPrimRanging(SmuIsRanging value);
        abstract protected SmuIsRangingSet GetPrimRangings();
        abstract protected IQualifiedDouble GetPrimStart();
        abstract protected void SetPrimStart(IQualifiedDouble value);
        abstract protected IQualifiedDouble GetPrimStop();
        abstract protected void SetPrimStop(IQualifiedDouble value);
        abstract protected IQualifiedDouble GetPrimCompliance();
        abstract protected void SetPrimCompliance(IQualifiedDouble value);
        abstract protected IQualifiedDouble GetPrimPowerCompliance();
        abstract protected void SetPrimPowerCompliance(IQualifiedDouble value);

        abstract protected SmuIsRanging GetSyncRanging();
        abstract protected void SetSyncRanging(SmuIsRanging value);
        abstract protected SmuIsRangingSet GetSyncRangings();
        abstract protected void SetSyncDomain();
        abstract protected SmuIsRange GetSyncSourceRange();
        abstract protected IQualifiedDouble GetSyncStart();
        abstract protected IQualifiedDouble GetSyncStop();
        abstract protected IQualifiedDouble GetSyncCompliance();
        abstract protected void SetSyncCompliance(IQualifiedDouble value);
        abstract protected IQualifiedDouble GetSyncPowerCompliance();
        abstract protected void SetSyncPowerCompliance(IQualifiedDouble value);

        /// <summary>
        /// Checked only for a linear scale: if AdjustStepByResolution, given the primary start,
        /// stop and step, returns fewer steps than GetStep, the step width would be finer than the
        /// resolution allows, and the check throws.
        /// </summary>
        protected void AssertPrimKeepingResolution()
        {
            if ((GetScale() is LinearSeries) && GetStep() > AdjustStepByResolution(GetPrimStart(), GetPrimStop(), GetStep()))
                throw new TooSmallStepWidthForPrimarySweepException();
        }

        /// <summary>
        /// The same check as for the primary, made on the sync start and stop, which are themselves
        /// derived through SetSyncDomain.
        /// </summary>
        protected void AssertSyncKeepingResolution()
        {
            if ((GetScale() is LinearSeries) && GetStep() > AdjustStepByResolution(GetSyncStart(), GetSyncStop(), GetStep()))
                throw new TooSmallStepWidthForSyncSweepException();
        }

        /// <summary>
        /// Resolution that the sync ratio is rounded to through CreateQualifiedDouble.
        /// </summary>
        protected const double ratioResolution = 0.001;

        /// <summary>
        /// Reading changes state: SetSyncDomain runs first to fix the sync source range, then the
        /// offset is rounded to that range's resolution and stored, and SetSyncDomain runs again
        /// because the stored offset may have changed.
        /// </summary>
        private IQualifiedDouble GetSyncOffset()
        {
            SetSyncDomain();
            IQualifiedDouble value = CreateQualifiedDouble(offset, GetSyncSourceRange().Resolution);
            offset = value.Value;
            SetSyncDomain();
            return value;
        }

        /// <summary>
        /// Null resets to Default.Offset. The raw offset is stored first so that SetSyncDomain can
        /// choose a source range. The offset is then rounded to that range's resolution, and the
        /// domain is set again with the rounded value.
        /// </summary>
        private void SetSyncOffset(IQualifiedDouble value)
        {
            offset = null == value ? Default.Offset : value.Value;
            SetSyncDomain();
            offset = CreateQualifiedDouble(offset, GetSyncSourceRange().Resolution).Value;
            SetSyncDomain();
        }

        /// <summary>
        /// The ratio does not depend on a source range, so it is rounded with the fixed
        /// ratioResolution and written back before the domain is recomputed.
        /// </summary>
        private IQualifiedDouble GetSyncRatio()
        {
            IQualifiedDouble value = CreateQualifiedDouble(ratio, ratioResolution);
            ratio = value.Value;
            SetSyncDomain();
            return value;
        }

        /// <summary>
        /// Null restores Default.Ratio, which is 1.0. The value is rounded before it is stored, so
        /// the ratio field only ever holds values passed through CreateQualifiedDouble.
        /// </summary>
        private void SetSyncRatio(IQualifiedDouble value)
        {
            ratio = CreateQualifiedDouble(null == value ? Default.Ratio : value.Value, ratioResolution).Value;
            SetSyncDomain();
        }

        /// <summary>
        /// Default values: the constructor takes Offset and Ratio from here, and the sync offset
        /// and ratio setters fall back to them when given null.
        /// </summary>
        public class Default
        {
            public const int Step = 101;
            public const double Start = 0.0;
            public const double Stop = 0.0001;
            public const double Offset = 0.0;
            public const double Ratio = 1.0;
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public const double Compliance = 1.0;
            public const double PowerCompliance = 0.0;
        }

        private Smu primSmu;
        private Smu syncSmu;

        /// <summary>
        /// Protected, so subclasses can read these when SetSyncDomain derives the sync start and
        /// stop from the primary sweep.
        /// </summary>
        protected double offset;
        protected double ratio;
    }
}
