/*
 * Produces a constant voltage bias datum: the value is qualified once, at construction, with the
 * given ranging, and each Generate call returns that same object.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;

    using global::Agilent.B1500.DataModels;
    using global::Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

    public class SmuVBiasDataGenerator : SmuVsDataGenerator {
        private readonly QualifiedDouble source;

        public SmuVBiasDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging,
                                     Double value) : base(datumDscr, traits, ranging) {
            this.source = this.CreateVsValue(value);
        }

        public override IQualifiedDouble Generate() {
            return this.source;
        }
    }
}
