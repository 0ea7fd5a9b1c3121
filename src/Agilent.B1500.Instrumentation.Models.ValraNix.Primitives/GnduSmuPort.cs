/*
 * Channel port for a ground unit: idling writes a Cn command for its channel, while activating,
 * inactivating, damping, stabilizing and resuming do nothing.
 */
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class GnduSmuPort : ChannelUnitPort
	{
		/// <summary>
		/// A null unit fails in Verify.NotNull before its Channel is read.
		/// </summary>
		public GnduSmuPort(GnduSmu unit) : base(Verify.NotNull(unit).Channel)
		{
		}
		
		protected override void IdleChannel(IControlUnitIO cuio)
		{
			cuio.Write(new Cn(channel));
		}
		
		protected override void ActivateChannel(IControlUnitIO cuio)
		{
		}
		
		protected override void InactivateChannel(IControlUnitIO cuio)
		{
		}
		
		protected override void DampChannel(IControlUnitIO cuio)
		{
		}
		
		protected override void StabilizeChannel(IControlUnitIO cuio)
		{
		}
		
		protected override void ResumeChannel(IControlUnitIO cuio)
		{
		}
	}
}
