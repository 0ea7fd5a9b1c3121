namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using System;

    using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// Represents an I-Pulse-Bias.
    /// </summary>
    public class SmuIPulseBiasIntrinsic : SmuIBiasIntrinsic, ISmuIPulseIntrinsic
    {
        #region [Default related]

        public struct Default
        {
            #region [Pi related]

            public const double PulseBase = 0.0;
            public const double PulsePeak = 0.0001;
            public const double Compliance = 0.1;

            #endregion [Pi related]

            #region [Common]

            /// <summary>
            /// SmuIsRanging.IsAuto
            /// </summary>
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;

            #endregion [Common]
        }

        #endregion [Default related]

        #region [Constructors]

        private Pi pi;

        /// <summary>
        /// Constructs a SmuIPulseBiasIntrinsic.
        /// </summary>
        public SmuIPulseBiasIntrinsic()
            : this(new VirtualSmu())
        {
        }

        /// <summary>
        /// Constructs a SmuIPulseBiasIntrinsic.
        /// </summary>
        /// <param name="smu">the Smu associated with this intrinsic.</param>
        public SmuIPulseBiasIntrinsic(Smu smu)
            : base(smu)
        {
            this.pi = new Pi();
            this.pi.Ranging = Default.Ranging;
            this.pi.PulseBase = Default.PulseBase;
            this.pi.PulsePeak = Default.PulsePeak;
            this.pi.Compliance = Default.Compliance;
        }

        /// <summary>
        /// Constructs a SmuIPulseBiasIntrinsic.
        /// </summary>
        /// <param name="x">a SmuIBiasIntrinsic.</param>
        public SmuIPulseBiasIntrinsic(SmuIBiasIntrinsic x)
            : base(x)
        {
            this.pi = new Pi();
            try {
                this.SetRanging(x.Ranging);
            }
            catch {
                this.pi.Ranging = Default.Ranging;
            }
            this.pi.PulseBase = Default.PulseBase;
            try {
                this.SetSource(x.Source);
            }
            catch {
                this.pi.PulsePeak = Default.PulsePeak;
            }
            try {
                this.SetCompliance(x.Compliance);
            }
            catch {
                this.pi.Compliance = Default.Compliance;
            }
        }

        /// <summary>
        /// Constructs a SmuIPulseBiasIntrinsic.
        /// </summary>
        /// <param name="x">the SmuIPulseBiasIntrinsic to clone.</param>
        protected SmuIPulseBiasIntrinsic(SmuIPulseBiasIntrinsic x)
            : base(x)
        {
            this.pi = (Pi) x.pi.Clone();
        }

        #endregion [Constructors]

        #region [Properties]

        public IQualifiedDouble PulseBase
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

        #endregion [Properties]

        #region [SmuBiasIntrinsic related]

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new SmuIPulseBiasIntrinsic(this);
        }

        /// <summary>
        /// Verifies the parameters of the bias source.
        /// </summary>
        /// <returns>this, so that methods can be chained.</returns>
        public override SmuIBiasIntrinsic Inspect()
        {
            VerifySource(this.pi.PulseBase = this.GetPulseBase().Value);
            VerifySource(this.pi.PulsePeak = this.GetSource().Value);
            VerifyCompliance(this.pi.Compliance = this.GetCompliance().Value);
            AssertIPulsePolarityConsistency();
            AssertPowerInRange(this.pi.PulseBase, this.pi.Compliance);
            AssertPowerInRange(this.pi.PulsePeak, this.pi.Compliance);
            return this;
        }

        /// <summary>
        /// Creates the lead bias that precedes this bias.
        /// </summary>
        /// <returns>SmuIStepBiasIntrinsic</returns>
        public override SmuIBiasIntrinsic CreateLeadBias()
        {
            SmuIStepBiasIntrinsic result = new SmuIStepBiasIntrinsic(this);
            result.Source = this.PulseBase;
            return result;
        }

        /// <summary>
        /// Creates a series of commands that instructs B1500 to execute this bias.
        /// <para>CommandList: Pi</para>
        /// </summary>
        /// <returns>command sequence</returns>
        public override ICommand[] ToCommands()
        {
            SetupIntrinsic.AssertVCmpInRange(pi);

            // Set channel
            pi.Channel = Smu.Channel;

            Fl offCommand = new Fl(Switch.Off);
            offCommand.Channels = new ChannelCollection(new Channel[] { pi.Channel });

            return new ICommand[] {
                pi,
                offCommand
            };
        }

        /// <summary>
        /// Gets the current ranging of the SMU.
        /// </summary>
        /// <returns>SmuIsRanging.</returns>
        protected override SmuIsRanging GetRanging()
        {
            return this.pi.Ranging;
        }

        /// <summary>
        /// Sets the current ranging of the SMU.
        /// </summary>
        /// <param name="value">the SmuIsRanging to set.</param>
        protected override void SetRanging(SmuIsRanging value)
        {
            this.pi.Ranging = value;
        }

        /// <summary>
        /// Gets the current rangings that are set to an SMU as a SmuIsRangingSet when this intrinsic is created by SmuSetup class and Smu is defined as Enabled.
        /// </summary>
        /// <returns>SmuIsRangingSet that will be associated.</returns>
        protected override SmuIsRangingSet GetRangings()
        {
            return this.Smu.Traits.PulsedIsRangings;
        }

        /// <summary>
        /// Gets the peak value of the pulse source.
        /// <para>PulsePeak: In A, pulsed I source current value; peak value for the source pulse.</para>
        /// </summary>
        /// <returns>IQualifiedDouble.</returns>
        protected override IQualifiedDouble GetSource()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                this.pi.PulsePeak,
                this.GetSourceRange().Resolution);
        }

        /// <summary>
        /// Sets the peak value of the pulse source.
        /// <para>PulsePeak: In A, pulsed I source current value; peak value for the source pulse.</para>
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        protected override void SetSource(IQualifiedDouble value)
        {
            this.pi.PulsePeak = this.VerifySource(
                null == value ?
                Default.PulsePeak :
                value.Value);
        }

        /// <summary>
        /// Gets the current compliance of the SMU.
        /// </summary>
        /// <returns>IQualifiedDouble.</returns>
        protected override IQualifiedDouble GetCompliance()
        {
            return this.Smu.Traits.CreateAutoRangingVsValue(this.pi.Compliance);
        }

        /// <summary>
        /// Sets the current compliance of the SMU.
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        protected override void SetCompliance(IQualifiedDouble value)
        {
            this.pi.Compliance = this.VerifyCompliance(
                null == value ?
                Default.Compliance :
                value.Value);
        }

        #endregion [SmuBiasIntrinsic related]

        #region [SmuIPulseBiasIntrinsic related]

        /// <summary>
        /// Gets the base (offset) value of the pulse current source.
        /// <para>PulseBase: In A, pulsed I source bias current value; base value for the pulse source.</para>
        /// </summary>
        /// <returns>IQualifiedDouble.</returns>
        private IQualifiedDouble GetPulseBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                this.pi.PulseBase,
                this.GetSourceRange().Resolution);
        }

        /// <summary>
        /// Sets the base (offset) value of the pulse current source.
        /// <para>PulseBase: In A, pulsed I source bias current value; base value for the pulse source.</para>
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        private void SetPulseBase(IQualifiedDouble value)
        {
            this.pi.PulseBase = this.VerifySource(
                null == value ?
                Default.PulseBase :
                value.Value);
        }

        /// <summary>
        /// When the Ranging is not specified to a certain value, Base and Peak impart an effective source range.
        /// </summary>
        private SmuIsRange GetSourceRange()
        {
            try
            {
                return this.Smu.Traits.GetPulsedIsRange(
                            this.pi.Ranging,
                            Math.Max(Math.Abs(this.pi.PulsePeak), Math.Abs(this.pi.PulseBase)));
            }
            catch
            {
                return this.Smu.Traits.GetPulsedIsRange(
                            SmuIsRanging.IsAuto,
                            this.Smu.Traits.GetMaxIsFor(0.0));
            }
        }

        /// <summary>
        /// Asserts that the pulse base and the pulse peak have the same polarity.
        /// </summary>
        private void AssertIPulsePolarityConsistency()
        {
            if (pi.PulseBase * pi.PulsePeak < 0.0)
            {
                throw new SmuPulsedISrcPolarityException();
            }
        }

        #endregion [SmuIPulseBiasIntrinsic related]
    }
}
