/*
 * Declares, through one read-only flag, whether the implementer can time-stamp.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public interface ICapable {
		bool TimeStampCapable { get; }
	}
}
