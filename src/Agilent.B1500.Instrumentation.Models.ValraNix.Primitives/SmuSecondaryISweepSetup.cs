namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Agilent.B1500.DataModels;
    using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    /// <summary>
    /// The Secondary sweep setup class sweeping the current of the SMU with internal bias.
    /// </summary>
    public class SmuSecondaryISweepSetup : SmuSecondarySweepSetup,
        Spps::ISmuSecondaryISweepSetup {
        /// <summary>
        /// The default object for the SmuSecondaryISweepSetup class
        /// </summary>
        public new class Default : SmuSecondarySweepSetup.Default {
            /// <summary>
            /// The default value of the sweep start setting is 20 uA.
            /// </summary>
            public const double Start = 2e-05;

            /// <summary>
            /// The default value of the sweep step width setting is 20 uA.
            /// </summary>
            public const double StepWidth = 2e-05;

            /// <summary>
            /// The default value of the compliance setting is 2 V.
            /// </summary>
            public new const double Compliance = 2.0;

            /// <summary>
            /// The default value of the power compliance setting is 0 W.
            /// </summary>
            public const double PowerCompliance = 0.0;
        }

        private static readonly IQualifiedDouble[] typicalStepWidths = {
            new FullScaleQualifiedDouble(  0.1e-6),
            new FullScaleQualifiedDouble(  0.5e-6),
            new FullScaleQualifiedDouble(  1.0e-6),
            new FullScaleQualifiedDouble(  5.0e-6),
            new FullScaleQualifiedDouble( 10.0e-6),
            new FullScaleQualifiedDouble( 50.0e-6),
            new FullScaleQualifiedDouble(100.0e-6),
            new FullScaleQualifiedDouble(500.0e-6),
            new FullScaleQualifiedDouble(  1.0e-3),
            new FullScaleQualifiedDouble(  5.0e-3),
            new FullScaleQualifiedDouble( 10.0e-3),
            new FullScaleQualifiedDouble( 50.0e-3),
        };

        private SmuDescriptor smuDscr;
        private double start;
        private double stepWidth;
        private int count;
        private double compliance;
        private double powerCompliance;
        private SmuIBiasIntrinsic intrinsic;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSecondaryISweepSetup"/> class.
        /// </summary>
        public SmuSecondaryISweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSecondaryISweepSetup"/> class.
        /// </summary>
        /// <param name="context">a <see href="ISetupContext"/></param>
        /// <param name="smuDscr">a <see cref="SmuDescriptor"/> object</param>
        public SmuSecondaryISweepSetup(ISetupContext context,
            SmuDescriptor smuDscr) : base(context) {
            this.smuDscr = Verify.NotNull(smuDscr);
            this.start = Default.Start;
            this.stepWidth = Default.StepWidth;
            this.count = Default.Count;
            this.compliance = Default.Compliance;
            this.powerCompliance = Default.PowerCompliance;
            this.intrinsic = new SmuIStepBiasIntrinsic();

            this.intrinsic.Smu = SecureSmu(this.smuDscr);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSecondaryISweepSetup"/> class.
        /// </summary>
        /// <param name="x">a <see cref="SmuSecondaryISweepSetup"/> object</param>
        protected SmuSecondaryISweepSetup(SmuSecondaryISweepSetup x) : base(x) {
            this.smuDscr = x.smuDscr.Clone();
            this.start = x.start;
            this.stepWidth = x.stepWidth;
            this.count = x.count;
            this.compliance = x.compliance;
            this.powerCompliance = x.powerCompliance;
            this.intrinsic = (SmuIBiasIntrinsic)(x.intrinsic.Clone());
        }

        /// <summary>
        /// status of whether or not the output is pulsed.
        /// </summary>
        public override bool Pulsed {
            get { return intrinsic is SmuIPulseBiasIntrinsic; }
            set { SetPulsed(value); }
        }

        /// <summary>
        /// Gets the name of the Datum
        /// </summary>
        public override string DatumName {
            get { return SmuDscr.IName; }
        }

        /// <summary>
        /// Gets or sets the Start setting.
        /// </summary>
        public override IQualifiedDouble Start {
            get { return GetStart(); }
            set { SetStart(value); }
        }

        /// <summary>
        /// Gets the typical Start settings.
        /// </summary>
        public override IQualifiedDouble[] Starts {
            get {
                return intrinsic.Smu.Traits.GetTypicalISources();
            }
        }

        /// <summary>
        /// Gets the Stop setting.
        /// </summary>
        public override IQualifiedDouble Stop {
            get { return GetStop(); }
        }

        /// <summary>
        /// Gets or sets the StepWidth setting.
        /// </summary>
        public override IQualifiedDouble StepWidth {
            get { return GetStepWidth(); }
            set { SetStepWidth(value); }
        }

        /// <summary>
        /// Gets the typical StepWidth settings.
        /// </summary>
        public override IQualifiedDouble[] StepWidths {
            get { return typicalStepWidths; }
        }

        /// <summary>
        /// Gets or sets the Count setting.
        /// </summary>
        public override int Count {
            get { return count; }
            set { SetCount(value); }
        }

        /// <summary>
        /// Gets or sets the Compliance setting.
        /// </summary>
        public override IQualifiedDouble Compliance {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        /// <summary>
        /// Gets the typical Compliance settings.
        /// </summary>
        public override IQualifiedDouble[] Compliances {
            get { return intrinsic.Smu.Traits.GetTypicalVCompliances(); }
        }

        /// <summary>
        /// Gets or sets the PowerCompliance setting.
        /// </summary>
        public override IQualifiedDouble PowerCompliance {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value); }
        }

        /// <summary>
        /// Gets the typical PowerCompliance settings.
        /// </summary>
        public override IQualifiedDouble[] PowerCompliances {
            get { return intrinsic.Smu.Traits.GetTypicalPowerCompliances(); }
        }

        /// <summary>
        /// Deep copies the current object and returns it to the caller.
        /// </summary>
        /// <returns>a cloned object</returns>
        public override object Clone() {
            return new SmuSecondaryISweepSetup(this);
        }

        /// <summary>
        /// reports the validity of the SMU, the range and compliance.
        /// </summary>
        /// <exception cref="SetupException">Thrown when the setup state is determined invalid</exception>
        public override void Inspect() {
            InspectIntrinsic();
        }

        /// <summary>
        /// Associates the bias. This method is called when the bias is associated with the sweep as its primary source.
        /// </summary>
        /// <param name="setup">a <see cref="SmuIPulseSetup"/> object</param>
        public bool Associate(SmuIPulseSetup setup) {
            Throw.ForNull(setup);
            ISmuIPulseIntrinsic pulse = intrinsic as ISmuIPulseIntrinsic;
            if ((pulse == null) || !setup.SmuDscr.Equals(this.smuDscr)) {
                return false;
            }
            setup.Associate(pulse);
            return true;
        }

        /// <summary>
        /// Registers the data to be collected. Note that there can be only one instance of the datum for each internal resource.
        /// </summary>
        /// <param name="collection">a <see cref="DatumDescriptorSet"/> object</param>
        public override void CollectData(DatumDescriptorSet collection) {
            Throw.ForNull(collection);

            // registers the sweeping SMU current.
            DatumDescriptor iSrc = CreateISrcDatum();
            if (collection.IndexOf(iSrc) >= 0) {
                throw new Spps::DuplicateDataNameException(iSrc.Name);
            }
            collection.Add(iSrc);

            // registers the actual compliance status of the SMU.
            DatumDescriptor vCmp = CreateVCmpDatum();
            if (collection.IndexOf(vCmp) >= 0) {
                throw new Spps::DuplicateDataNameException(vCmp.Name);
            }
            collection.Add(vCmp);
        }

        /// <summary>
        /// Opens the data generator for the datum in the selection.
        /// </summary>
        /// <param name="selection">a <see cref="DatumDescriptorSet"/> object</param>
        /// <param name="sampleCountPerStep">the number of the samples per step</param>
        /// <returns>the <see cref="SmuSourceDataGenerator"/>; null if the datum is not in the selection.</returns>
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection,
            int sampleCountPerStep) {
            Throw.ForNull(selection);

            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            return (index >= 0) ? CreateDataGenerator(selection[index], sampleCountPerStep) : null;
        }

        /// <summary>
        /// Sets up the setting.
        /// </summary>
        /// <param name="context">an <see cref="ISetupContext"/> object</param>
        /// <exception cref="SetupException">Thrown when the setup is determined invalid</exception>
        public override void Preset(ISetupContext context) {
            base.Preset(context);
            Preset();
        }

        /// <summary>
        /// Sets up the setting.
        /// </summary>
        public override void SetUp() {
            InspectIntrinsic();
            FixUpBias();
        }

        /// <summary>
        /// Steps to the new setting specified by the index.
        /// </summary>
        /// <param name="index">the step index, starting from 0.</param>
        public override void Step(int index) {
            if ((index < 0) || (count <= index)) {
                throw new ArgumentOutOfRangeException();
            }
            // Note that we selected the SMU, resulting the reset of all the SMU parameter settings.
            //  Therefore, it's not necessary to issue the commands associated with non-changing setings.
            IQualifiedDouble source = (IQualifiedDouble)(intrinsic.Source.Clone());
            source.Value = (GetStart().Value + (index * GetStepWidth().Value));
            intrinsic.Source = source;
            AdjustIntrinsicCompliance();

            ICommand[] commands = intrinsic.ToCommands();
            foreach (ICommand c in commands) {
                Context.Cuio.Enqueue(c);
            }
        }

        /// <summary>
        /// Associates the specified bias <see cref="SmuIBiasSetup"/> object with the blocking voltage sweep.
        /// </summary>
        /// <remarks>
        /// This method is called when the blocking voltage sweep is associated by a current sweep with pulsed sampling as its primary trigger source.
        /// </remarks>
        /// <param name="bias">a <see cref="SmuIBiasSetup"/> object</param>
        public new void Associate(SmuIBiasSetup bias) {
            base.Associate(bias);
        }

        /// <summary>
        /// Gets the Smu descriptor
        /// </summary>
        /// <returns>an <see cref="SmuDescriptor"/> object </returns>
        protected override SmuDescriptor GetSmuDscr() { return smuDscr; }

        /// <summary>
        /// Sets the Smu descriptor
        /// </summary>
        /// <returns>an <see cref="SmuDescriptor"/> object </returns>
        /// <exception cref="SetupException">Thrown when the setup state is determined invalid</exception>
        protected override void SetSmuDscr(SmuDescriptor value) {
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }

        /// <summary>
        /// Configures the sweep setup.
        /// </summary>
        /// <param name="width">a <see cref="IQualifiedDouble"/> object</param>
        /// <param name="count">a <see cref="IQualifiedDouble"/> object</param>
        protected void SetStep(IQualifiedDouble width, IQualifiedDouble count) {
            double w = width.Value;
            int c = ClipCount((int)Math.Round(count.Value));
            IQualifiedDouble source = (IQualifiedDouble)(intrinsic.Source.Clone());
            source.Value = CalcStop(start, w, c);
            intrinsic.Source = source;
            this.stepWidth = w;
            this.count = c;

            MaximizeIntrinsicSource();
        }

        /// <summary>
        /// Returns the hold bias.
        /// </summary>
        /// <returns>an <see cref ="IQualifiedDouble"/> object </returns>
        protected override IQualifiedDouble GetHoldBias() {
            return (intrinsic is SmuIPulseBiasIntrinsic)
                ? ((SmuIPulseBiasIntrinsic)intrinsic).PulseBase
                : GetStart();
        }

        private void Preset() {
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        private void MaximizeIntrinsicSource() {
            try {
                double stop = CalcStop();
                IQualifiedDouble source = (IQualifiedDouble)(intrinsic.Source.Clone());
                source.Value = (Math.Abs(start) > Math.Abs(stop)) ? start : stop;
                intrinsic.Source = source;
            } catch (Spps::SetupException) {
            }
        }

        private void SetPulsed(bool pulsed) {
            if (pulsed) {
                if (!(intrinsic is SmuIPulseBiasIntrinsic)) {
                    intrinsic = new SmuIPulseBiasIntrinsic(intrinsic);
                }
            } else {
                if (intrinsic is SmuIPulseBiasIntrinsic) {
                    intrinsic = new SmuIStepBiasIntrinsic(intrinsic);
                }
            }
        }

        private IQualifiedDouble GetStart() {
            IQualifiedDouble start = (IQualifiedDouble)(intrinsic.Source.Clone());
            start.Value = this.start;
            return start;
        }

        private void SetStart(IQualifiedDouble value) {
            var current = (IQualifiedDouble)(intrinsic.Source.Clone());
            current.Value = (value == null) ? Default.Start : value.Value;
            intrinsic.Source = current;
            this.start = intrinsic.Source.Value;

            MaximizeIntrinsicSource();
        }

        private double CalcStop() {
            return CalcStop(start, stepWidth, count);
        }

        private IQualifiedDouble GetStop() {
            IQualifiedDouble stop = (IQualifiedDouble)(intrinsic.Source.Clone());
            stop.Value = CalcStop();
            return stop;
        }

        private IQualifiedDouble GetStepWidth() {
            IQualifiedDouble fullScaleCurrent = (IQualifiedDouble)(intrinsic.Source.Clone());
            fullScaleCurrent.Value = Math.Max(Math.Abs(start), Math.Abs(CalcStop()));
            return new QualifiedDouble(this.stepWidth, fullScaleCurrent.SignificantDigits,
                fullScaleCurrent.Resolution, new ValidValidityQualifier());
        }

        private void SetStepWidth(IQualifiedDouble value) {
            double width = (value == null) ? Default.StepWidth : value.Value;
            IQualifiedDouble source = (IQualifiedDouble)(intrinsic.Source.Clone());
            source.Value =  CalcStop(start, width, count);
            intrinsic.Source = source;

            source.Value = Math.Max(Math.Abs(start), Math.Abs(source.Value));
            this.stepWidth = new QualifiedDouble(width, source.SignificantDigits,
                source.Resolution, new ValidValidityQualifier()).Value;

            MaximizeIntrinsicSource();
        }

        private void SetCount(int value) {
            value = ClipCount(value);
            IQualifiedDouble source = (IQualifiedDouble)(intrinsic.Source.Clone());
            source.Value = CalcStop(start, stepWidth, value);
            intrinsic.Source = source;
            this.count = value;

            MaximizeIntrinsicSource();
        }

        private IQualifiedDouble GetCompliance() {
            IQualifiedDouble cmp = (IQualifiedDouble)(intrinsic.Compliance.Clone());
            cmp.Value = compliance;
            return cmp;
        }

        private void SetCompliance(IQualifiedDouble value) {
            compliance = (intrinsic.Compliance = value).Value;
        }

        private IQualifiedDouble GetPowerCompliance() {
            return SetupIntrinsic.CreatePwrCmp(intrinsic.Smu, this.powerCompliance);
        }

        private void SetPowerCompliance(IQualifiedDouble value) {
            if ((value == null) || Double.IsNaN(value.Value)) {
                this.powerCompliance = Default.PowerCompliance;
                return;
            }
            SmuTraits traits = intrinsic.Smu.Traits;
            double max = traits.MaxPower;
            double unsignedValue = Math.Abs(value.Value);
            if (unsignedValue > max) {
                throw new Spps::SmuPwrCmpOutOfRangeException(traits.Qualifier.Name, max);
            }
            this.powerCompliance = unsignedValue;
        }

        private DatumDescriptor CreateISrcDatum() {
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            range.MinValue.Value = GetStart().Value;
            range.MaxValue.Value = GetStop().Value;
            return new Agilent.B1500.DataModels.DatumDescriptor(DatumName,
                null, PhysicalUnit.Current, range);
        }

        private DatumDescriptor CreateVCmpDatum() {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            double compliance = Math.Abs(this.compliance);
            range.MinValue.Value = -1.0 * compliance;
            range.MaxValue.Value = compliance;
            return new Agilent.B1500.DataModels.DatumDescriptor(SmuDscr.VName,
                null, PhysicalUnit.Voltage, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep) {
            return (count == 1)
                ? (SmuSourceDataGenerator)(new SmuIBiasDataGenerator(
                    datum, intrinsic.Smu.Traits, intrinsic.Ranging, GetStart().Value))
                : new SmuIStepDataGenerator(datum, intrinsic.Smu.Traits, intrinsic.Ranging,
                    GetStart().Value, GetStop().Value, count, sampleCountPerStep);
        }

        private void InspectIntrinsic() {
            this.intrinsic.Source = GetStart();
            AdjustIntrinsicCompliance();
            this.intrinsic.Inspect();

            this.intrinsic.Source = GetStop();
            AdjustIntrinsicCompliance();
            this.intrinsic.Inspect();
        }

        private void AdjustIntrinsicCompliance() {
            IQualifiedDouble c = (IQualifiedDouble)(intrinsic.Compliance.Clone());
            // The difference between voltage compliance setting and power compliance setting shows on smaller one.
            if (this.powerCompliance > 0) {
                c.Value = Math.Min(
                    Math.Abs(this.powerCompliance / this.intrinsic.Source.Value),
                    Math.Abs(this.compliance));
            } else {
                c.Value = this.compliance;
            }
            intrinsic.Compliance = c;
        }
    }
}
