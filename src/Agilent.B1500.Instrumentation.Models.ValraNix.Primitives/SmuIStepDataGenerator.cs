/*
 * Generates a staircase of current values from LinearSeries between start and stop over count
 * points. Each point is returned for sampleCountPerStep consecutive calls before the generator
 * moves on. The point index is passed through CirculateIndex with count.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuIStepDataGenerator : SmuIsDataGenerator
    {
        private readonly double start;
        private readonly double stop;
        private readonly int count;
        private int index;
        private readonly int sampleCountPerStep;
        private int sampleIndex;

        public SmuIStepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, double start, double stop, int count, int sampleCountPerStep)
            : base(datumDscr, traits, ranging)
        {
            // Fewer than two points is rejected. Zero samples per step is also rejected, because
            // the modulus below would then divide by zero.
            if (count < 2 || sampleCountPerStep < 1) throw new System.ArgumentException();
            this.start = start;
            this.stop = stop;
            this.count = count;
            index = 0;
            this.sampleCountPerStep = sampleCountPerStep;
            sampleIndex = 0;
        }

        public override IQualifiedDouble Generate()
        {
            var ret = CreateIsValue(LinearSeries.Sample(start, stop, count, CirculateIndex(index, count)));
            // With sampleCountPerStep 2, successive calls use point indexes 0, 0, 1, 1, 2, 2.
            if (++sampleIndex % sampleCountPerStep == 0)
            {
                index++;
            }
            return ret;
        }
    }
}
