namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using System;

    using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// Represents an I-Sampling-Bias.
    /// </summary>
    public class SmuISamplingBiasIntrinsic : SmuIBiasIntrinsic
    {
        #region [Default related]

        /// <summary>
        /// Fallbacks used by the constructors and whenever a setter receives null. Source is in A,
        /// so 0.0001 is 100 µA.
        /// </summary>
        public struct Default
        {
            #region [Mi related]

            public const double Base = 0.0;
            public const double Source = 0.0001;
            public const double Compliance = 0.1;

            #endregion [Mi related]

            #region [Common]

            /// <summary>
            /// SmuIsRanging.IsAuto
            /// </summary>
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;

            #endregion [Common]
        }

        #endregion [Default related]

        #region [Constructors]

        /// <summary>
        /// This one command object holds every setting of this bias and is what ToCommands emits.
        /// </summary>
        private Mi mi;

        /// <summary>
        /// Constructs a SmuISamplingBiasIntrinsic.
        /// </summary>
        public SmuISamplingBiasIntrinsic()
            : this(new VirtualSmu())
        {
        }

        /// <summary>
        /// Constructs a SmuISamplingBiasIntrinsic.
        /// </summary>
        /// <param name="smu">the Smu associated with this intrinsic.</param>
        public SmuISamplingBiasIntrinsic(Smu smu)
            : base(smu)
        {
            this.mi = new Mi();
            this.mi.Ranging = Default.Ranging;
            this.mi.StepBase = Default.Base;
            this.mi.StepPeak = Default.Source;
            this.mi.Compliance = Default.Compliance;
        }

        /// <summary>
        /// Constructs a SmuISamplingBiasIntrinsic.
        /// </summary>
        /// <param name="x">a SmuIBiasIntrinsic.</param>
        public SmuISamplingBiasIntrinsic(SmuIBiasIntrinsic x)
            : base(x)
        {
            // Each setting is copied separately. A value the setter rejects falls back to its
            // default instead of failing the whole conversion.
            this.mi = new Mi();
            try {
                this.SetRanging(x.Ranging);
            }
            catch {
                this.mi.Ranging = Default.Ranging;
            }
            // The source bias has no base value, so the base always starts at the default.
            this.mi.StepBase = Default.Base;
            try {
                this.SetSource(x.Source);
            }
            catch {
                this.mi.StepPeak = Default.Source;
            }
            try {
                this.SetCompliance(x.Compliance);
            }
            catch {
                this.mi.Compliance = Default.Compliance;
            }
        }

        /// <summary>
        /// Constructs a SmuISamplingBiasIntrinsic.
        /// </summary>
        /// <param name="x">the SmuISamplingBiasIntrinsic to clone.</param>
        protected SmuISamplingBiasIntrinsic(SmuISamplingBiasIntrinsic x)
            : base (x)
        {
            // The command is cloned so the copy and the original do not share settings.
            this.mi = (Mi) x.mi.Clone();
        }

        #endregion [Constructors]

        #region [Properties]

        public IQualifiedDouble Base
        {
            get
            {
                return this.GetBase();
            }
            set
            {
                this.SetBase(value);
            }
        }

        #endregion [Properties]

        #region [SmuBiasIntrinsic related]

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new SmuISamplingBiasIntrinsic(this);
        }

        /// <summary>
        /// Verifies the parameters of the bias source.
        /// </summary>
        /// <returns>this, so that methods can be chained.</returns>
        public override SmuIBiasIntrinsic Inspect()
        {
            // Each value read through the qualified getter is written back into mi and then
            // verified. Assignment order matters because VerifyPolarity and AssertPowerInRange
            // read the stored fields.
            VerifySource(this.mi.StepBase = this.GetBase().Value);
            VerifySource(this.mi.StepPeak = this.GetSource().Value);
            // Base and peak must not have opposite signs. Zero on either side passes: base 0 with
            // peak 1e-4 is accepted, base -1e-4 with peak 1e-4 throws.
            VerifyPolarity(mi);
            VerifyCompliance(this.mi.Compliance = this.GetCompliance().Value);
            // Power is checked for both base and peak, since either may have the larger magnitude.
            AssertPowerInRange(this.mi.StepBase, this.mi.Compliance);
            AssertPowerInRange(this.mi.StepPeak, this.mi.Compliance);
            return this;
        }

        /// <summary>
        /// Creates the lead bias that precedes this bias.
        /// </summary>
        /// <returns>SmuIStepBiasIntrinsic</returns>
        public override SmuIBiasIntrinsic CreateLeadBias()
        {
            // The lead bias is a step bias built from this sampling bias.
            return new SmuIStepBiasIntrinsic(this);
        }

        /// <summary>
        /// Creates a series of commands that instructs B1500 to execute this bias.
        /// <para>CommandList: Mi</para>
        /// </summary>
        /// <returns>command sequence</returns>
        public override ICommand[] ToCommands()
        {
            // Set channel
            mi.Channel = Smu.Channel;

            // The same mi instance is returned each time, so later changes to this intrinsic also
            // change commands already returned.
            return new ICommand[]
            {
                mi
            };
        }

        /// <summary>
        /// Gets the current ranging of the SMU.
        /// </summary>
        /// <returns>SmuIsRanging.</returns>
        protected override SmuIsRanging GetRanging()
        {
            return this.mi.Ranging;
        }

        /// <summary>
        /// Gets the current rangings that are set to an SMU as a SmuIsRangingSet when this intrinsic is created by SmuSetup class and Smu is defined as Enabled.
        /// </summary>
        /// <returns>SmuIsRangingSet that will be associated.</returns>
        protected override SmuIsRangingSet GetRangings()
        {
            // Comes from the SMU traits, independent of the ranging stored in mi.
            return this.Smu.Traits.IsRangings;
        }

        /// <summary>
        /// Sets the current ranging of the SMU.
        /// </summary>
        /// <param name="value">the SmuIsRanging to set.</param>
        protected override void SetRanging(SmuIsRanging value)
        {
            this.mi.Ranging = value;
        }

        /// <summary>
        /// Gets the peak value of the Sampling source.
        /// <para>StepPeak: In A, Sampling I source current value; peak value for the source Sampling.</para>
        /// </summary>
        /// <returns>IQualifiedDouble.</returns>
        protected override IQualifiedDouble GetSource()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                this.mi.StepPeak,
                this.GetSourceRange().Resolution);
        }

        /// <summary>
        /// Sets the peak value of the Sampling source.
        /// <para>StepPeak: In A, Sampling I source current value; peak value for the source Sampling.</para>
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        protected override void SetSource(IQualifiedDouble value)
        {
            // Null resets to the default. VerifySource may throw; the converting constructor
            // relies on that to fall back.
            this.mi.StepPeak = this.VerifySource(
                null == value ?
                Default.Source :
                value.Value);
        }

        /// <summary>
        /// Gets the current compliance of the SMU.
        /// </summary>
        /// <returns>IQualifiedDouble.</returns>
        protected override IQualifiedDouble GetCompliance()
        {
            // The stored compliance is reported through the traits as an auto-ranging value.
            return this.Smu.Traits.CreateAutoRangingVsValue(this.mi.Compliance);
        }

        /// <summary>
        /// Sets the current compliance of the SMU.
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        protected override void SetCompliance(IQualifiedDouble value)
        {
            this.mi.Compliance = this.VerifyCompliance(
                null == value ?
                Default.Compliance :
                value.Value);
        }

        #endregion [SmuBiasIntrinsic related]

        #region [SmuISamplingBiasIntrinsic related]

        /// <summary>
        /// Gets the base (offset) value of the Sampling current source.
        /// <para>StepBase: In A, Sampling I source bias current value; base value for the Sampling source.</para>
        /// </summary>
        /// <returns>IQualifiedDouble.</returns>
        private IQualifiedDouble GetBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(
                this.mi.StepBase,
                this.GetSourceRange().Resolution);
        }

        /// <summary>
        /// Sets the base (offset) value of the Sampling current source.
        /// <para>StepBase: In A, Sampling I source bias current value; base value for the Sampling source.</para>
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        private void SetBase(IQualifiedDouble value)
        {
            // Null resets the base to Default.Base (0 A).
            this.mi.StepBase = this.VerifySource(
                null == value ?
                Default.Base :
                value.Value);
        }

        /// <summary>
        /// When the Ranging is not specified to a certain value, Base and Peak impart an effective source range.
        /// </summary>
        private SmuIsRange GetSourceRange()
        {
            try
            {
                // The range must hold the larger magnitude of peak and base. For example, peak
                // 1e-4 and base -2e-4 select a range for 2e-4, which sets the resolution used by
                // GetSource and GetBase.
                return this.Smu.Traits.GetIsRange(
                            this.mi.Ranging,
                            Math.Max(Math.Abs(this.mi.StepPeak), Math.Abs(this.mi.StepBase)));
            }
            catch
            {
                // If the lookup throws, an auto range for GetMaxIsFor(0.0) is used, so the getters
                // still return a resolution.
                return this.Smu.Traits.GetIsRange(
                            SmuIsRanging.IsAuto,
                            this.Smu.Traits.GetMaxIsFor(0.0));
            }
        }

        /// <summary>
        /// Verifies that the base value and the peak value have the same polarity.
        /// </summary>
        /// <param name="mi">the Mi command to verify.</param>
        private static void VerifyPolarity(Mi mi)
        {
            // A product below zero means the signs differ; a zero on either side gives 0.0 and
            // passes.
            if (mi.StepBase * mi.StepPeak < 0.0)
            {
                throw new SmuSamplingISrcPolarityException();
            }
        }

        #endregion [SmuISamplingBiasIntrinsic related]
    }
}
