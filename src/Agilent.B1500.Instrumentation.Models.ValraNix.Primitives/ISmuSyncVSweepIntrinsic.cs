/*
 * Synchronous sweep settings in the SmuVs family: a Ranging with its set, settable Offset and
 * Ratio, read-only Start and Stop, and Compliance and PowerCompliance.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	public interface ISmuSyncVSweepIntrinsic {
		SmuVsRanging Ranging { get; set; }
		SmuVsRangingSet Rangings { get; }
		IQualifiedDouble Offset { get; set; }
		IQualifiedDouble Ratio { get; set; }
		/// <summary>
		/// Start and Stop have no setter here, unlike the primary sweep contract.
		/// </summary>
		IQualifiedDouble Start { get; }
		IQualifiedDouble Stop { get; }
		IQualifiedDouble Compliance { get; set; }
		IQualifiedDouble PowerCompliance { get; set; }
	}
}
