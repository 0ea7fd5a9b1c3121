/*
 * Generates a stepped linear voltage sequence in which each level is repeated a fixed number of
 * times before the next one. The level comes from LinearSeries.Sample over start to stop with
 * count points, using the step index after SmuSourceDataGenerator.CirculateIndex has processed it.
 */
using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using DatumDescriptor = Agilent.B1500.DataModels.DatumDescriptor;
using LinearSeries = Agilent.B1500.Instrumentation.Models.Spa.Primitives.LinearSeries;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SmuVStepDataGenerator : SmuVsDataGenerator {
		readonly double start;
		readonly double stop;
		readonly int count;
		int index;
		readonly int sampleCountPerStep;
		int sampleIndex;

		public SmuVStepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging, double start, double stop, int count, int sampleCountPerStep) : base(datumDscr, traits, ranging) {
			// At least two points and at least one sample per step are required.
			if(count < 2 || sampleCountPerStep < 1) {
				throw new ArgumentException();
			}

			this.start = start;
			this.stop = stop;
			this.count = count;
			this.index = 0;

			this.sampleCountPerStep = sampleCountPerStep;
			this.sampleIndex = 0;
		}

		public override IQualifiedDouble Generate() {
			IQualifiedDouble sample = this.CreateVsValue(LinearSeries.Sample(this.start, this.stop, this.count, SmuSourceDataGenerator.CirculateIndex(this.index, this.count)));
			// The step index moves on only after every sampleCountPerStep calls. Example: with
			// count 3 and 2 samples per step, the indices passed in are 0, 0, 1, 1, 2, 2.
			if((++this.sampleIndex) % this.sampleCountPerStep == 0) {
				this.index++;
			}
			return sample;
		}
	}
}
