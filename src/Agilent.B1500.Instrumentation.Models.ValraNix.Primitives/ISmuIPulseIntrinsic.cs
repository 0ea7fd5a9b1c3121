/*
 * Holds one settable qualified double, the PulseBase value.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;

	public interface ISmuIPulseIntrinsic {
		IQualifiedDouble PulseBase { get; set; }
	}
}
