#region Using Directives

using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

#endregion

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// This class sets up the voltage sweep mode of a R431x_C(S) SMU as a second stimulus on the secondary sweep.
    /// </summary>
    public class SmuSecondaryVSweepSetup : SmuSecondarySweepSetup, ISmuSecondaryVSweepSetup
    {
        private static readonly IQualifiedDouble[] typicalStepWidths = new IQualifiedDouble[]
        {
            new FullScaleQualifiedDouble(5e-3), new FullScaleQualifiedDouble(10e-3), new FullScaleQualifiedDouble(20e-3),
            new FullScaleQualifiedDouble(50e-3), new FullScaleQualifiedDouble(0.10),
            new FullScaleQualifiedDouble(0.20), new FullScaleQualifiedDouble(0.50), new FullScaleQualifiedDouble(1.00),
            new FullScaleQualifiedDouble(2.00),
            new FullScaleQualifiedDouble(5.00), new FullScaleQualifiedDouble(10.00), new FullScaleQualifiedDouble(20.00)
        };
        /// <summary>
        /// SmuDescriptor
        /// </summary>
        private SmuDescriptor smuDscr;
        /// <summary>
        /// Start value of the sweep.
        /// </summary>
        private double start = Default.Start;
        /// <summary>
        /// StepWidth
        /// </summary>
        private double stepWidth = Default.StepWidth;
        /// <summary>
        /// Number of steps.
        /// </summary>
        private int count = Default.Count;
        /// <summary>
        /// Compliance.
        /// </summary>
        private double compliance = Default.Compliance;
        /// <summary>
        /// Power compliance.
        /// </summary>
        private double powerCompliance = Default.PowerCompliance;
        /// <summary>
        /// SMU bias intrinsic.
        /// </summary>
        private SmuVBiasIntrinsic intrinsic = new SmuVStepBiasIntrinsic();

        /// <summary>
        /// Default setups.
        /// </summary>
        public class Default : SmuSecondarySweepSetup.Default
        {
            /// <summary>
            /// Start value in V.
            /// </summary>
            public const double Start = 0.0;
            /// <summary>
            /// Step width in V.
            /// </summary>
            public const double StepWidth = 0.5;
            /// <summary>
            /// Current compliance in A.
            /// </summary>
            public const double Compliance = 100e-6;
            /// <summary>
            /// Power Compliance in W. NaN for Off.
            /// </summary>
            public const double PowerCompliance = 0.0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSecondaryVSweepSetup"/> class.
        /// </summary>
        public SmuSecondaryVSweepSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSecondaryVSweepSetup"/> class.
        /// </summary>
        /// <param name="context">The context in which the setup resides.</param>
        /// <param name="smuDscr">
        /// <see cref="SmuDescriptor"/> to specify an SMU.
        /// </param>    
        public SmuSecondaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            this.smuDscr = Verify.NotNull(smuDscr);

            intrinsic.Smu = SecureSmu(this.smuDscr);
            VsuSmuTraits vsuTraits = intrinsic.Smu.Traits as VsuSmuTraits;
            if (vsuTraits != null)
            {
                compliance = vsuTraits.GetAbsICompliance();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSecondaryVSweepSetup"/> class.
        /// </summary>
        /// <param name="x">The source to be copied from.</param>    
        protected SmuSecondaryVSweepSetup(SmuSecondaryVSweepSetup x)
            : base(x)
        {
            smuDscr = x.smuDscr.Clone();
            start = x.start;
            stepWidth = x.stepWidth;
            count = x.count;
            compliance = x.compliance;
            powerCompliance = x.powerCompliance;
            intrinsic = (SmuVBiasIntrinsic)x.intrinsic.Clone();
        }

        /// <summary>
        /// Gets or sets a value determining whether to change to pulse mode.
        /// If true, the voltage sweep operates in pulse mode.
        /// </summary>
        public override bool Pulsed
        {
            get { return (intrinsic is SmuVPulseBiasIntrinsic); }
            set { SetPulsed(value); }
        }

        /// <summary>
        /// Gets the label (voltage) name.
        /// </summary>
        public override string DatumName
        {
            get { return SmuDscr.VName; }
        }

        /// <summary>
        /// Gets or sets the start value of the sweep.
        /// </summary>
        public override IQualifiedDouble Start
        {
            get { return GetStart(); }
            set { SetStart(value); }
        }

        /// <summary>
        /// Gets the typical start values of the sweep.
        /// </summary>
        public override IQualifiedDouble[] Starts
        {
            get { return intrinsic.Smu.Traits.GetTypicalVSources(); }
        }

        /// <summary>
        /// Gets the stop value of the sweep
        /// </summary>
        public override IQualifiedDouble Stop
        {
            get { return GetStop(); }
        }

        /// <summary>
        /// Gets or sets the step width of the sweep.
        /// </summary>
        public override IQualifiedDouble StepWidth
        {
            get { return GetStepWidth(); }
            set { SetStepWidth(value); }
        }

        /// <summary>
        /// Gets the typical step widths of the sweep.
        /// </summary>
        public override IQualifiedDouble[] StepWidths
        {
            get { return typicalStepWidths; }
        }

        /// <summary>
        /// Gets or sets the number of steps of the sweep.
        /// </summary>
        public override int Count
        {
            get { return count; }
            set { SetCount(value); }
        }

        /// <summary>
        /// Gets or sets the compliance(typical) of the sweep.
        /// </summary>
        public override IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        /// <summary>
        /// Gets the typical compliances of the sweep.
        /// </summary>
        public override IQualifiedDouble[] Compliances
        {
            get { return intrinsic.Smu.Traits.GetTypicalICompliances(); }
        }

        /// <summary>
        /// Gets or sets the power compliance of the sweep.
        /// </summary>
        public override IQualifiedDouble PowerCompliance
        {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value); }
        }

        /// <summary>
        /// Gets the typical power compliances of the sweep.
        /// </summary>
        public override IQualifiedDouble[] PowerCompliances
        {
            get { return intrinsic.Smu.Traits.GetTypicalPowerCompliances(); }
        }

        /// <summary>
        /// Performs a deep copy of the current object.
        /// </summary>
        /// <returns> The deep copy of the current object.</returns>
        public override object Clone()
        {
            return new SmuSecondaryVSweepSetup(this);
        }

        /// <summary>
        /// Inspects the contained intrinsics.
        /// </summary>
        public override void Inspect()
        {
            InspectIntrinsic();
        }

        /// <summary>
        /// Associates the specified pulsed voltage source setup.
        /// </summary>
        /// <param name="setup">The pulsed voltage source setup.</param>
        /// <returns>True if the associating succeeded, false if it failed.</returns>
        public bool Associate(SmuVPulseSetup setup)
        {
            Throw.ForNull(setup);

            ISmuVPulseIntrinsic iPulse = intrinsic as ISmuVPulseIntrinsic;
            if (iPulse == null || !setup.SmuDscr.Equals(smuDscr)) {
                return false;
            }

            setup.Associate(iPulse);
            return true;
        }

        /// <summary>
        /// Confines(Adjusts to max range forcibly) the source values of the contained intrinsics.
        /// </summary>
        public override void ConfineSourceRange()
        {
            double startValue = Math.Abs(GetStart().Value);
            double stopValue = Math.Abs(GetStop().Value);
            double maxValue = Math.Max(startValue, stopValue);
            intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, maxValue);
        }

        /// <summary>
        /// Pushes the data names into the collection provided.
        /// </summary>
        /// <param name="collection">
        /// The <see cref="DatumDescriptorSet"/> to which the data names is to be pushed.
        /// </param>
        /// <exception cref="ArgumentNullException">collection is null.</exception>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor vsrcDatum = CreateVSrcDatum();
            if (collection.IndexOf(vsrcDatum) >= 0)
            {
                throw new DuplicateDataNameException(vsrcDatum.Name);
            }
            collection.Add(vsrcDatum);

            DatumDescriptor icmpDatum = CreateICmpDatum();
            if (collection.IndexOf(icmpDatum) >= 0)
            {
                throw new DuplicateDataNameException(icmpDatum.Name);
            }
            collection.Add(icmpDatum);
        }

        /// <summary>
        /// Selects a <see cref="SmuSourceDataGenerator"/> containing one of datum pair names in a <see cref="DatumDescriptorSet"/>.
        /// </summary>
        /// <param name="selection">
        /// The <see cref="DatumDescriptorSet"/> containing the names to select.
        /// </param>
        /// <param name="sampleCountPerStep"></param>
        /// <returns>
        /// The selected <see cref="SmuSourceDataGenerator"/> on success; otherwise, null.
        /// </returns>
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep)
        {
            Throw.ForNull(selection);

            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            return index >= 0 ? CreateDataGenerator(selection[index], sampleCountPerStep) : null;
        }

        /// <summary>
        /// Presets the setup with default values.
        /// </summary>
        /// <param name="context">
        /// The <see cref="ISetupContext"/> managing the session to which the setup is to belong.
        /// </param>
        /// <exception cref="ArgumentNullException">context is null.</exception>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }

        /// <summary>
        /// Sets up the contained intrinsics.
        /// </summary>
        public override void SetUp()
        {
            InspectIntrinsic();
            FixUpBias();
        }

        /// <summary>
        /// Executes a sweep step.
        /// </summary>
        /// <param name="index">
        /// Index of the sweep step to execute.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">index is out of range.</exception>
        /// <exception cref="SetupException">Failed to secure the device resource needed.</exception>
        public override void Step(int index)
        {
            if (index < 0 || index >= count)
            {
                throw new ArgumentOutOfRangeException();
            }

            IQualifiedDouble value = (IQualifiedDouble)intrinsic.Source.Clone();
            value.Value = GetStart().Value + index * GetStepWidth().Value;
            intrinsic.Source = value;
            AdjustIntrinsicCompliance();

            foreach (ICommand command in intrinsic.ToCommands())
            {
                Context.Cuio.Enqueue(command);
            }
        }

        /// <summary>
        /// Associates the specified voltage source setup.
        /// </summary>
        /// <param name="bias">The voltage source setup.</param>
        public void Associate(SmuVBiasSetup bias)
        {
            base.Associate(bias);
        }

        /// <summary>
        /// Gets the SmuDescriptor.
        /// </summary>
        /// <returns>The SmuDescriptor of SmuSecondaryVSweepSetup.</returns>
        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        /// <summary>
        /// Sets the SmuDescriptor.
        /// </summary>
        /// <param name="value">The SmuDescriptor to be set.</param>
        protected override void SetSmuDscr(SmuDescriptor value)
        {
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }

        /// <summary>
        /// Sets the sweep step.
        /// </summary>
        /// <param name="width">The step width.</param>
        /// <param name="count">The number of steps.</param>
        protected void SetStep(IQualifiedDouble width, IQualifiedDouble count)
        {
            double w = width.Value;
            int c = ClipCount((int)Math.Round(count.Value));
            IQualifiedDouble objSource = (IQualifiedDouble)intrinsic.Source.Clone();
            objSource.Value = CalcStop(start, w, c);
            intrinsic.Source = objSource;
            stepWidth = w;
            this.count = c;
            MaximizeIntrinsicSource();
        }

       
        /// <summary>
        /// Gets the hold bias.
        /// </summary>
        /// <returns><see cref="IQualifiedDouble"/>Hold bias in Volt.</returns>
        protected override IQualifiedDouble GetHoldBias()
        {
            if (intrinsic is SmuVPulseBiasIntrinsic)
            {
                return (intrinsic as SmuVPulseBiasIntrinsic).PulseBase;
            }

            else
            {
                return GetStart();
            }
        }

        private void Preset()
        {
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        private void MaximizeIntrinsicSource()
        {
            try
            {
                double stop = CalcStop();
                IQualifiedDouble objValue = (IQualifiedDouble)intrinsic.Source.Clone();
                objValue.Value = (Math.Abs(start) > Math.Abs(stop)) ? start : stop;
                intrinsic.Source = objValue;
            }
            catch (SetupException)
            {
            }
        }

        private void SetPulsed(bool pulsed)
        {
            if (pulsed)
            {
                if (!(intrinsic is SmuVPulseBiasIntrinsic))
                {
                    intrinsic = new SmuVPulseBiasIntrinsic(intrinsic);
                }
            }
            else
            {
                if (intrinsic is SmuVPulseBiasIntrinsic)
                {
                    intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
                }
            }
        }

        private IQualifiedDouble GetStart()
        {
            IQualifiedDouble value = (IQualifiedDouble)intrinsic.Source.Clone();
            value.Value = start;
            return value;
        }

        private void SetStart(IQualifiedDouble value)
        {
            IQualifiedDouble objValue = (IQualifiedDouble)intrinsic.Source.Clone();
            objValue.Value = (value == null) ? Default.Start : value.Value;
            intrinsic.Source = objValue;

            start = intrinsic.Source.Value;
            MaximizeIntrinsicSource();
        }

        private double CalcStop()
        {
            return CalcStop(start, stepWidth, count);
        }

        private IQualifiedDouble GetStop()
        {
            IQualifiedDouble value = (IQualifiedDouble)intrinsic.Source.Clone();
            value.Value = CalcStop();
            return value;
        }

        private IQualifiedDouble GetStepWidth()
        {
            IQualifiedDouble value = (IQualifiedDouble)intrinsic.Source.Clone();
            value.Value = Math.Max(Math.Abs(start), Math.Abs(CalcStop()));
            return new QualifiedDouble(stepWidth, value.SignificantDigits, value.Resolution,
                new ValidValidityQualifier());
        }

        private void SetStepWidth(IQualifiedDouble value)
        {
            double width = (value == null) ? Default.StepWidth : value.Value;
            IQualifiedDouble objValue = (IQualifiedDouble)intrinsic.Source.Clone();
            objValue.Value = CalcStop(start, width, count);
            intrinsic.Source = objValue;
            objValue.Value = Math.Max(Math.Abs(start), Math.Abs(objValue.Value));
            stepWidth = new QualifiedDouble(width, objValue.SignificantDigits, objValue.Resolution,
                        new ValidValidityQualifier()).Value;
            MaximizeIntrinsicSource();
        }

        private void SetCount(int value)
        {
            value = ClipCount(value);
            IQualifiedDouble objValue = (IQualifiedDouble)intrinsic.Source.Clone();
            objValue.Value = CalcStop(start, stepWidth, value);
            intrinsic.Source = objValue;

            count = value;
            MaximizeIntrinsicSource();
        }

        private IQualifiedDouble GetCompliance()
        {
            IQualifiedDouble value = (IQualifiedDouble)intrinsic.Compliance.Clone();
            value.Value = compliance;
            return value;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            compliance = (intrinsic.Compliance = value).Value;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(intrinsic.Smu, powerCompliance);
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            if (value == null || Double.IsNaN(value.Value))
            {
                powerCompliance = Default.PowerCompliance;
                return;
            }

            VerifyPowerComplianceForVsu(value);

            SmuTraits smuTraits = intrinsic.Smu.Traits;
            double maxPowerCompliance = smuTraits.MaxPower;
            double unsignedValue = Math.Abs(value.Value);
            if (unsignedValue > maxPowerCompliance)
            {
                throw new SmuPwrCmpOutOfRangeException(smuTraits.Qualifier.Name, maxPowerCompliance);
            }

            powerCompliance = unsignedValue;
        }

        private void VerifyPowerComplianceForVsu(IQualifiedDouble value)
        {
            VsuSmu vsu = intrinsic.Smu as VsuSmu;
            if (vsu != null)
            {
                vsu.VerifyPowerCompliance(value.Value);
            }
        }

        private DatumDescriptor CreateVSrcDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            range.MinValue.Value = GetStart().Value;
            range.MaxValue.Value = GetStop().Value;
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, range);
        }

        private DatumDescriptor CreateICmpDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            double magnitude = Math.Abs(compliance);
            range.MinValue.Value = -1 * magnitude;
            range.MaxValue.Value = magnitude;

            return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
        {
            if (count == 1)
            {
                return new SmuVBiasDataGenerator(datum, intrinsic.Smu.Traits, intrinsic.Ranging, GetStart().Value);
            }
            return new SmuVStepDataGenerator(datum, intrinsic.Smu.Traits, intrinsic.Ranging, GetStart().Value, GetStop().Value, count, sampleCountPerStep);
        }

        private void InspectIntrinsic()
        {
            intrinsic.Source = GetStart();
            AdjustIntrinsicCompliance();
            intrinsic.Inspect();

            intrinsic.Source = GetStop();
            AdjustIntrinsicCompliance();
            intrinsic.Inspect();
        }

        private void AdjustIntrinsicCompliance()
        {
            IQualifiedDouble icmp = (IQualifiedDouble)intrinsic.Compliance.Clone();
            if (powerCompliance > 0.0)
            {
                icmp.Value = Math.Min(Math.Abs(powerCompliance / intrinsic.Source.Value), Math.Abs(compliance));
            }
            else
            {
                icmp.Value = compliance;
            }
            intrinsic.Compliance = icmp;
        }
    }
}
