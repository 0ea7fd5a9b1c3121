/*
 * Creates channel unit ports: standby-on ports from either step-bias intrinsic type, a standby-off
 * port from a unit, and non-standby ports from a unit with its current port.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public interface ISmuPortProvider {
		ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic);
		ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic);
		ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort);
		ChannelUnitPort CreateStandbyOff(ChannelUnit unit);
		ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort);
	}
}
