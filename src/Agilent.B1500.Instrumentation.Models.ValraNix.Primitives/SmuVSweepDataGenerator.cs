/*
 * Generates swept voltage samples. The constructor picks a sampling function, exponential or
 * linear, and an indexing function, oscillating or circulating, from two flags. Each Generate call
 * passes a running index through the indexing function, samples the series from start to stop at
 * that position and wraps the result with CreateVsValue.
 */
using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using DatumDescriptor = Agilent.B1500.DataModels.DatumDescriptor;
using LinearSeries = Agilent.B1500.Instrumentation.Models.Spa.Primitives.LinearSeries;
using ExponentialSeries = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ExponentialSeries;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SmuVSweepDataGenerator : SmuVsDataGenerator {
		readonly double start;
		readonly double stop;
		readonly int count;
		int index;
		SmuSourceDataGenerator.SamplingMethod sampling;
		SmuSourceDataGenerator.IndexingMethod indexing;

		public SmuVSweepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging, bool exponential, bool oscillatory, double start, double stop, int count) : base(datumDscr, traits, ranging) {
			if(count < 2) {
				// Fewer than two points makes the generator throw ArgumentOutOfRangeException.
				throw new ArgumentOutOfRangeException();
			}

			this.start = start;
			this.stop = stop;
			this.count = count;
			this.index = 0;
			this.sampling = exponential ? (SmuSourceDataGenerator.SamplingMethod) ExponentialSeries.Sample : (SmuSourceDataGenerator.SamplingMethod) LinearSeries.Sample;
			this.indexing = oscillatory ? (SmuSourceDataGenerator.IndexingMethod) SmuSourceDataGenerator.OscillateIndex : (SmuSourceDataGenerator.IndexingMethod) SmuSourceDataGenerator.CirculateIndex;
		}

		public override IQualifiedDouble Generate() {
			// The post-increment means the first call uses index 0.
			return this.CreateVsValue(this.sampling(this.start, this.stop, this.count, this.indexing(this.index++, this.count)));
		}
	}
}
