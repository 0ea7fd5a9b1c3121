/*
 * Keeps the settings of a step current bias in a Di object and serves them through the
 * SmuIBiasIntrinsic get and set hooks. Constructors fill Di from Default, from a clone of a given
 * Di, or from another bias intrinsic. Inspect writes the qualified source and compliance back into
 * Di and checks them. ToCommands then sends Di, with the SMU channel filled in, as the single
 * command.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuIStepBiasIntrinsic : SmuIBiasIntrinsic
    {
        /// <summary>
        /// Holds all settings; Intrinsic and Clone hand out clones of it rather than this instance.
        /// </summary>
        private Intrinsics.Di di;

        public SmuIStepBiasIntrinsic() :
            this(new VirtualSmu())
        {
        }

        public SmuIStepBiasIntrinsic(Smu smu) :
            base(smu)
        {
            di = new Intrinsics.Di();
            di.Ranging = Default.Ranging;
            di.Source = Default.Source;
            di.Compliance = Default.Compliance;
        }

        public SmuIStepBiasIntrinsic(Intrinsics.Di di) :
            base(new VirtualSmu())
        {
            Throw.ForNull(di);
            this.di = (Intrinsics.Di)di.Clone();
        }

        public SmuIStepBiasIntrinsic(SmuIBiasIntrinsic x) :
            base(x)
        {
            di = new Intrinsics.Di();
            // Each value goes through its verifying setter. If that throws, only that value takes
            // its default, and the remaining values are still copied.
            try { SetRanging(x.Ranging); } catch { di.Ranging = Default.Ranging; }
            try { SetSource(x.Source); } catch { di.Source = Default.Source; }
            try { SetCompliance(x.Compliance); } catch { di.Compliance = Default.Compliance; }
        }

        protected SmuIStepBiasIntrinsic(SmuIStepBiasIntrinsic x)
            : base(x)
        {
            di = (Intrinsics.Di)x.di.Clone();
        }

        public Intrinsics.Di Intrinsic => (Intrinsics.Di)di.Clone();

        public override object Clone() => new SmuIStepBiasIntrinsic(this);

        public override SmuIBiasIntrinsic Inspect()
        {
            // Source and compliance are replaced by their qualified values before verification, so
            // Di holds exactly what GetSource and GetCompliance report.
            VerifySource(di.Source = GetSource().Value);
            VerifyCompliance(di.Compliance = GetCompliance().Value);
            AssertPowerInRange(di.Source, di.Compliance);
            return this;
        }

        public override SmuIBiasIntrinsic CreateLeadBias() => new SmuIStepBiasIntrinsic(this);

        public override ICommand[] ToCommands()
        {
            // The channel is read from Smu here, when the command is built.
            di.Channel = Smu.Channel;
            return new ICommand[] { di };
        }

        /// <summary>
        /// Used by the new-Di constructors, by copied values that fail verification, and by the
        /// setters when given null.
        /// </summary>
        public struct Default
        {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public const double Source = 0.0001;
            public const double Compliance = 0.1;
        }

        // - ISmuBias I/F
        protected override SmuIsRanging GetRanging() => di.Ranging;
        protected override void SetRanging(SmuIsRanging value) => di.Ranging = value;
        protected override SmuIsRangingSet GetRangings() => Smu.Traits.IsRangings;
        /// <summary>
        /// Under auto ranging the traits qualify the value; otherwise it is rounded to the
        /// resolution of the range found for the source.
        /// </summary>
        protected override IQualifiedDouble GetSource() => di.Ranging is SmuIsAutoRanging ?
            Smu.Traits.CreateAutoRangingIsValue(di.Source) :
            SetupIntrinsic.CreateQualifiedDouble(di.Source, GetSourceRange().Resolution);
        protected override void SetSource(IQualifiedDouble value) => di.Source = VerifySource(value == null ? Default.Source : value.Value);
        protected override IQualifiedDouble GetCompliance() => Smu.Traits.CreateAutoRangingVsValue(di.Compliance);
        protected override void SetCompliance(IQualifiedDouble value) => di.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value);

        private SmuIsRange GetSourceRange()
        {
            try
            {
                return Smu.Traits.GetIsRange(di.Ranging, di.Source);
            }
            catch
            {
                // If no range fits the ranging and source, the auto range for GetMaxIsFor(0) is
                // used, so GetSource still gets a resolution.
                return Smu.Traits.GetIsRange(SmuIsRanging.IsAuto, Smu.Traits.GetMaxIsFor(0));
            }
        }
    }
}
