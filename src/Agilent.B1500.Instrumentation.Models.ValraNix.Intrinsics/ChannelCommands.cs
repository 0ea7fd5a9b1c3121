namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Output switch on: "CN[ c1,c2...]" (no channel: all).
	public class Cn : Command
	{
		private readonly ChannelCollection channels;

		public Cn(params Channel[] channels)
		{
			this.channels = new ChannelCollection(channels);
		}

		public override string ToCommandString()
		{
			return Compose("CN", Append(this.channels));
		}
	}

	// Output switch off: "CL[ c1,c2...]" (no channel: all).
	public class Cl : Command
	{
		private readonly ChannelCollection channels;

		public Cl(params Channel[] channels)
		{
			this.channels = new ChannelCollection(channels);
		}

		public override string ToCommandString()
		{
			return Compose("CL", Append(this.channels));
		}
	}

	// Zero output: "IN[ c1,c2...]" (no channel: all).
	public class In : Command
	{
		private readonly ChannelCollection channels;

		public In(params Channel[] channels)
		{
			this.channels = new ChannelCollection(channels);
		}

		public override string ToCommandString()
		{
			return Compose("IN", Append(this.channels));
		}
	}

	// Output filter: "FL 0|1[,c1,c2...]" (no channel: all).
	public class Fl : Command
	{
		public Fl(Switch filter, params Channel[] channels)
		{
			this.Filter = filter;
			this.Channels = new ChannelCollection(channels);
		}

		public Switch Filter { get; set; }

		public ChannelCollection Channels { get; set; }

		public override string ToCommandString()
		{
			return Compose("FL", Append(this.Channels, this.Filter.Code));
		}
	}

	// Measurement mode of an SMU: "CMM c,m" (1: current, 2: voltage).
	public class Cmm : Command
	{
		public enum Modes
		{
			Current = 1,
			Voltage = 2
		}

		public Cmm()
		{
			this.Channel = Channel.Null;
		}

		public Modes Mode { get; set; }

		public Channel Channel { get; set; }

		public override string ToCommandString()
		{
			return Compose("CMM", this.Channel.Number, (int)this.Mode);
		}
	}
}
