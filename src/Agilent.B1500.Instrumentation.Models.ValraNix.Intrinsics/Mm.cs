namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Measurement mode and measured channels: "MM mode,c1[,c2...]".
	public abstract class Mm : Command
	{
		public enum Modes
		{
			Staircase = 2,
			PulsedSweep = 4,
			StaircasePulsedBias = 5,
			Sampling = 10
		}

		protected Mm()
		{
			this.Channels = new ChannelCollection();
		}

		public abstract Modes Mode { get; }

		public ChannelCollection Channels { get; set; }

		public override string ToCommandString()
		{
			return Compose("MM", Append(this.Channels, (int)this.Mode));
		}
	}

	public class Mm2 : Mm
	{
		public override Modes Mode
		{
			get { return Modes.Staircase; }
		}
	}

	public class Mm10 : Mm
	{
		public override Modes Mode
		{
			get { return Modes.Sampling; }
		}
	}

	// Pulsed sweep: one measured channel.
	public class Mm4 : Mm
	{
		public override Modes Mode
		{
			get { return Modes.PulsedSweep; }
		}

		public Channel Channel
		{
			get { return this.Channels.Count == 0 ? Channel.Null : this.Channels[0]; }
			set { this.Channels = new ChannelCollection(value); }
		}
	}

	// Staircase sweep with pulsed bias: one measured channel.
	public class Mm5 : Mm
	{
		public override Modes Mode
		{
			get { return Modes.StaircasePulsedBias; }
		}

		public Channel Channel
		{
			get { return this.Channels.Count == 0 ? Channel.Null : this.Channels[0]; }
			set { this.Channels = new ChannelCollection(value); }
		}
	}
}
