/*
 * Forms the abstract base for voltage bias setups on one SMU. The public properties forward to
 * abstract accessors that subclasses implement. The shared checks reject a source or compliance
 * whose magnitude exceeds the SMU's limits, and AssertPowerInRange checks compliance against the
 * current limit at a given source voltage.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;

    using global::Agilent.B1500.DataModels;
    using global::Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using global::Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    public abstract class SmuVBiasIntrinsic : SetupIntrinsic, ISmuVBiasIntrinsic {
        private Smu smu;

        /// <summary>
        /// The SMU is required: null is rejected here, and the Smu setter checks for null as well.
        /// </summary>
        protected SmuVBiasIntrinsic(Smu smu) {
            Throw.ForNull(smu);
            this.smu = smu;
        }

        /// <summary>
        /// The copy shares the same SMU reference instead of cloning it.
        /// </summary>
        protected SmuVBiasIntrinsic(SmuVBiasIntrinsic x) : base(x) {
            this.smu = x.smu;
        }

        public Smu Smu {
            get { return this.smu; }
            set { this.smu = Verify.NotNull(value); }
        }

        public SmuVsRanging Ranging {
            get { return this.GetRanging(); }
            set { this.SetRanging(value); }
        }

        public SmuVsRangingSet Rangings {
            get { return this.GetRangings(); }
        }

        public IQualifiedDouble Source {
            get { return this.GetSource(); }
            set { this.SetSource(value); }
        }

        public IQualifiedDouble Compliance {
            get { return this.GetCompliance(); }
            set { this.SetCompliance(value); }
        }

        protected Double VerifySource(Double value) {
            Double max = this.smu.Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuVSrcOutOfRangeException(this.smu.Traits.Qualifier.Name, max);
            return value;
        }

        /// <summary>
        /// A VsuSmu first applies its own current compliance check, and then the general limit at
        /// zero volts is applied.
        /// </summary>
        protected Double VerifyCompliance(Double value) {
            this.VerifyComplianceForVsu(value);
            Double max = this.smu.Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max)
                throw new SmuICmpOutOfRangeException(this.smu.Traits.Qualifier.Name, max);
            return value;
        }

        private void VerifyComplianceForVsu(Double value) {
            if (this.smu is VsuSmu)
                ((VsuSmu) this.smu).VerifyICompliance(value);
        }

        /// <summary>
        /// Example: if the traits allow at most 0.1 at the given source voltage, a compliance of
        /// -0.2 fails because its magnitude is compared.
        /// </summary>
        protected void AssertPowerInRange(Double source, Double compliance) {
            Double maxAbsIS = this.smu.Traits.GetMaxIsFor(source);
            if (Math.Abs(compliance) > maxAbsIS)
                throw new SmuICmpOutOfPowerRangeException(this.smu.Traits.Qualifier.Name, maxAbsIS);
        }

        public abstract SmuVBiasIntrinsic Inspect();

        public abstract SmuVBiasIntrinsic CreateLeadBias();

        public abstract ICommand[] ToCommands();

        protected abstract SmuVsRanging GetRanging();

        protected abstract void SetRanging(SmuVsRanging value);

        protected abstract SmuVsRangingSet GetRangings();

        protected abstract IQualifiedDouble GetSource();

        protected abstract void SetSource(IQualifiedDouble value);

        protected abstract IQualifiedDouble GetCompliance();

        protected abstract void SetCompliance(IQualifiedDouble value);
    }
}
