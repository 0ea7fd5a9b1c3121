using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// 16440A selector: "SSP p,s" (p = selector channel 1-4; s = 0 open, 1 SMU, 2 PGU, 3 PGU open).
	public class Ssp : Command
	{
		private readonly SelectorChannel channel;
		private readonly SelectorStatus status;

		public Ssp(SelectorChannel channel, SelectorStatus status)
		{
			this.channel = channel;
			this.status = status;
		}

		public override string ToCommandString()
		{
			// SelectorStatus is declared in the order of these codes.
			return Compose("SSP", this.channel.Number, (int)this.status);
		}
	}
}
