namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
	// A port of the 16440A SMU/PGU selector (1-4); Null = no selector.
	public class SelectorChannel
	{
		public static readonly SelectorChannel Null = new SelectorChannel(0);
		public static readonly SelectorChannel Ch1 = new SelectorChannel(1);
		public static readonly SelectorChannel Ch2 = new SelectorChannel(2);
		public static readonly SelectorChannel Ch3 = new SelectorChannel(3);
		public static readonly SelectorChannel Ch4 = new SelectorChannel(4);

		private readonly int number;

		private SelectorChannel(int number)
		{
			this.number = number;
		}

		internal int Number
		{
			get { return this.number; }
		}
	}

	public enum SelectorStatus
	{
		Disconnected,
		SmuConnected,
		AuxConnected,
		AuxDisconnected
	}
}
