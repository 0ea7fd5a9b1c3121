using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// WM abort parameter.
	public class AutoSweepAbortSwitch : MbrDescriptor
	{
		public static readonly AutoSweepAbortSwitch Off = new AutoSweepAbortSwitch("OFF", 1);
		public static readonly AutoSweepAbortSwitch On = new AutoSweepAbortSwitch("ON", 2);

		private readonly int code;

		private AutoSweepAbortSwitch(string name, int code)
			: base(name)
		{
			this.code = code;
		}

		internal int Code
		{
			get { return this.code; }
		}
	}

	// WM post parameter: the output after the sweep.
	public class PostSweepOutput : MbrDescriptor
	{
		public static readonly PostSweepOutput StartValue = new PostSweepOutput("START", 1);
		public static readonly PostSweepOutput StopValue = new PostSweepOutput("STOP", 2);
		public static readonly MbrDescriptorSet<PostSweepOutput> Set = new MbrDescriptorSet<PostSweepOutput>(StartValue, StopValue);

		private readonly int code;

		private PostSweepOutput(string name, int code)
			: base(name)
		{
			this.code = code;
		}

		internal int Code
		{
			get { return this.code; }
		}
	}
}
