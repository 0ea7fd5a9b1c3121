/*
 * Bias settings in the SmuIs ranging family: a Ranging paired with its Rangings set, plus
 * qualified Source and Compliance values.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	public interface ISmuIBiasIntrinsic {
		SmuIsRanging Ranging { get; set; }
		SmuIsRangingSet Rangings { get; }
		IQualifiedDouble Source { get; set; }
		IQualifiedDouble Compliance { get; set; }
	}
}
