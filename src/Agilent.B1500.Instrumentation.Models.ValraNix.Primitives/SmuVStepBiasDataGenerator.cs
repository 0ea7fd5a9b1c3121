/*
 * Generates a voltage step trace: each Generate call returns the base value until a step index is
 * reached, then returns the peak value. The step index is obtained lazily from a query delegate on
 * the first call, with a fallback of 0 when no delegate is given. Both levels are built once
 * through CreateVsValue in the constructor.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using DatumDescriptor = Agilent.B1500.DataModels.DatumDescriptor;
using QualifiedDouble = Agilent.B1500.DataModels.QualifiedDouble;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using IndexQuery = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGenerator.IndexQuery;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SmuVStepBiasDataGenerator : SmuVsDataGenerator {
		readonly QualifiedDouble stepBase;
		readonly QualifiedDouble stepPeak;
		readonly IndexQuery stepIndexQuery;
		/// <summary>
		/// -1 marks that the step index has not yet been queried.
		/// </summary>
		int stepIndex;
		int index;

		public SmuVStepBiasDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging, double stepBase, double stepPeak, IndexQuery stepIndexQuery) : base(datumDscr, traits, ranging) {
			this.stepBase = CreateVsValue(stepBase);
			this.stepPeak = CreateVsValue(stepPeak);
			this.stepIndexQuery = stepIndexQuery == null? new IndexQuery(Fallback) : stepIndexQuery;
			this.stepIndex = -1;
			this.index = 0;
		}
		
		public override IQualifiedDouble Generate() {
			// The query runs only while stepIndex is negative, and its result is cached after
			// that. Example: the query returns 3, so calls 0, 1 and 2 give stepBase and call 3
			// onward gives stepPeak. A negative result is queried again on the next call.
			return (this.index++ >= (this.stepIndex >= 0 ? this.stepIndex : this.stepIndex = this.stepIndexQuery())) ? this.stepPeak : this.stepBase;
		}

		static int Fallback() {
			// With index 0, every call, including the first, returns stepPeak.
			return 0;
		}
	}
}
