/*
 * Collection contract that gathers channel units from a Channel and UntQR pair and can hand them
 * back as a ChannelUnit array.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System.Collections;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	public interface IChannelUnitCollectable: ICollection {
		bool Collect(Channel ch, UntQR untQR);
		ChannelUnit[] ToArray();
	}
}
