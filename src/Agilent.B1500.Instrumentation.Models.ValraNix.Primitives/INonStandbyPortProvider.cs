/*
 * Builds non-standby on and off ports for a given channel unit.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public interface INonStandbyPortProvider {
		ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit);
		ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit);
	}
}
