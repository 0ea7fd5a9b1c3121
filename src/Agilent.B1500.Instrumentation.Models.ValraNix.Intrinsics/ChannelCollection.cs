namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class ChannelCollection
	{
		private readonly Channel[] channels;

		public ChannelCollection(params Channel[] channels)
		{
			this.channels = (Channel[])channels.Clone();
		}

		public int Count
		{
			get { return this.channels.Length; }
		}

		public Channel this[int index]
		{
			get { return this.channels[index]; }
		}
	}
}
