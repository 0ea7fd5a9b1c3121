/*
 * Binds a port to the channel of an HrSmu, MpSmu or HpSmu unit, rejecting null units, and idles
 * that channel through the control unit.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuPort : ChannelUnitPort
	{
		public SmuPort()
		{
		}

		public SmuPort(HrSmu unit)
			: base(Verify.NotNull(unit).Channel)
		{
		}

		public SmuPort(MpSmu unit)
			: base(Verify.NotNull(unit).Channel)
		{
		}

		public SmuPort(HpSmu unit)
			: base(Verify.NotNull(unit).Channel)
		{
		}

		/// <summary>
		/// Writes Cn, then In, then Fl with Switch.Off, all for this port's channel and in that
		/// order.
		/// </summary>
		protected override void IdleChannel(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);
			cuio.Write(new Cn(channel));
			cuio.Write(new In(channel));
			cuio.Write(new Fl(Switch.Off, channel));
		}
	}
}
