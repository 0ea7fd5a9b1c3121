/*
 * Generates current sweep values. The constructor fixes a sampling delegate (ExponentialSeries or
 * LinearSeries) and an indexing delegate (OscillateIndex or CirculateIndex). Each Generate call
 * then feeds a running counter through both and qualifies the result as a current.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuISweepDataGenerator : SmuIsDataGenerator
    {
        private readonly double start;
        private readonly double stop;
        private readonly int count;
        private int index;
        private SmuSourceDataGenerator.SamplingMethod sampling;
        private SmuSourceDataGenerator.IndexingMethod indexing;

        public SmuISweepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, bool exponential, bool oscillatory, double start, double stop, int count)
            : base(datumDscr, traits, ranging)
        {
            // At least two points are needed between start and stop.
            if (count < 2) throw new System.ArgumentOutOfRangeException();
            this.start = start;
            this.stop = stop;
            this.count = count;
            index = 0;
            sampling = exponential ?
                new SmuSourceDataGenerator.SamplingMethod(ExponentialSeries.Sample) :
                new SmuSourceDataGenerator.SamplingMethod(LinearSeries.Sample);
            indexing = oscillatory ?
                new SmuSourceDataGenerator.IndexingMethod(OscillateIndex) :
                new SmuSourceDataGenerator.IndexingMethod(CirculateIndex);
        }

        /// <summary>
        /// The post-increment makes the first call use index 0. The counter only grows; the
        /// indexing delegate turns it into the index given to the sampler.
        /// </summary>
        public override IQualifiedDouble Generate() => CreateIsValue(sampling(start, stop, count, indexing(index++, count)));
    }
}
