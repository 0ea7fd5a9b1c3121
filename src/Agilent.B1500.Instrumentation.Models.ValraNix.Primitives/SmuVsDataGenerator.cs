/*
 * Base class for voltage-source data generators: it keeps a required ranging and builds qualified
 * voltage values whose resolution comes from that ranging when possible.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;

    using global::Agilent.B1500.DataModels;
    using global::Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

    public abstract class SmuVsDataGenerator : SmuSourceDataGenerator {
        private readonly SmuVsRanging ranging;

        protected SmuVsDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging) :
            base(datumDscr, traits) {
            this.ranging = Verify.NotNull(ranging);
        }

        protected QualifiedDouble CreateVsValue(Double value) {
            // if we can not find VSRange, we are probably not sourcing within range. assume worst case.
            Double resolution = this.traits.CreateAutoRangingVsValue(value).Resolution;
            // Only ArgumentOutOfRangeException is caught here; any other failure from the range
            // lookup propagates to the caller.
            try {
                resolution = this.traits.GetVsRange(this.ranging, value).Resolution;
            } catch (System.ArgumentOutOfRangeException) {
            }
            return new QualifiedDouble(value, Int32.MaxValue, resolution, this.NormalState);
        }
    }
}
