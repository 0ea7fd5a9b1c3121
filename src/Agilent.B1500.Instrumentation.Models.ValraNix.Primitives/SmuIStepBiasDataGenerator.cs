/*
 * Produces a two-level current series for a step bias. Each Generate call returns stepBase until
 * the call count reaches a switch index, then returns stepPeak on every later call. The switch
 * index comes from an IndexQuery delegate that is asked on the first call, not at construction.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using IndexQuery = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGenerator.IndexQuery;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuIStepBiasDataGenerator : SmuIsDataGenerator
    {
        private readonly QualifiedDouble stepBase;
        private readonly QualifiedDouble stepPeak;
        private readonly IndexQuery stepIndexQuery;
        private int stepIndex;
        private int index;

        public SmuIStepBiasDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, double stepBase, double stepPeak, IndexQuery stepIndexQuery)
            : base(datumDscr, traits, ranging)
        {
            this.stepBase = CreateIsValue(stepBase);
            this.stepPeak = CreateIsValue(stepPeak);
            // With no query, Fallback gives 0, so every call returns stepPeak.
            this.stepIndexQuery = stepIndexQuery ?? Fallback;
            stepIndex = -1;
            index = 0;
        }

        public override IQualifiedDouble Generate()
        {
            // stepIndex starts at -1, so the query runs on the first call and is cached once it
            // returns zero or more. With a result of 3, calls 0 to 2 return stepBase and call 3
            // onward returns stepPeak.
            return index++ >= (stepIndex < 0 ? stepIndex = stepIndexQuery() : stepIndex) ? stepPeak : stepBase;
        }

        private static int Fallback() => 0;
    }
}
