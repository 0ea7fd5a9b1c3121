/*
 * Matches the SmuIs primary sweep contract member for member, except that its Ranging pair uses
 * SmuVsRanging and SmuVsRangingSet.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

	public interface ISmuPrimVSweepIntrinsic {
		SweepMode Mode { get; }
		IDescriptor Locus { get; set; }
		IDescriptorSet Loci { get; }
		Series Scale { get; set; }
		SeriesSet Scales { get; }
		SmuVsRanging Ranging { get; set; }
		SmuVsRangingSet Rangings { get; }
		IQualifiedDouble Start { get; set; }
		IQualifiedDouble Stop { get; set; }
		/// <summary>
		/// Step is a plain int, unlike the qualified double members around it.
		/// </summary>
		int Step { get; set; }
		IQualifiedDouble Compliance { get; set; }
		IQualifiedDouble PowerCompliance { get; set; }
	}
}
