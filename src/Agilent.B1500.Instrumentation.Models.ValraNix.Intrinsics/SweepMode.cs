using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// WV/WI mode: 1 linear single, 2 log single, 3 linear double, 4 log double.
	public abstract class SweepMode : MbrDescriptor
	{
		public static readonly IDescriptor SingleLocus = new Descriptor("SINGLE");
		public static readonly IDescriptor DoubleLocus = new Descriptor("DOUBLE");
		public static readonly IDescriptor LinearScale = new Descriptor("LINEAR");
		public static readonly IDescriptorSet Loci = new MbrDescriptorSet(SingleLocus, DoubleLocus);

		private readonly int code;

		protected SweepMode(string name, int code)
			: base(name)
		{
			this.code = code;
		}

		// A property, not a field: a field would close a static initialisation cycle with LinearSweepMode.
		public static SweepMode LinearSingle
		{
			get { return LinearSweepMode.Single; }
		}

		internal int Code
		{
			get { return this.code; }
		}

		public virtual IDescriptor Locus
		{
			get { return SingleLocus; }
		}

		// Points per step: a double sweep goes there and back.
		public int SampleCountCoeff
		{
			get { return this.Locus == DoubleLocus ? 2 : 1; }
		}
	}

	public class LinearSweepMode : SweepMode
	{
		public static readonly LinearSweepMode Single = new LinearSweepMode("LINEAR SINGLE", 1);
		public static readonly LinearSweepMode Double = new LinearDoubleSweepMode();

		internal LinearSweepMode(string name, int code)
			: base(name, code)
		{
		}
	}

	public class LinearDoubleSweepMode : LinearSweepMode
	{
		internal LinearDoubleSweepMode()
			: base("LINEAR DOUBLE", 3)
		{
		}

		public override IDescriptor Locus
		{
			get { return DoubleLocus; }
		}
	}

	public class LogSweepMode : SweepMode
	{
		public static readonly LogSweepMode Single = new LogSweepMode("LOG SINGLE", 2);
		public static readonly LogSweepMode Double = new LogDoubleSweepMode();

		internal LogSweepMode(string name, int code)
			: base(name, code)
		{
		}
	}

	public class LogDoubleSweepMode : LogSweepMode
	{
		internal LogDoubleSweepMode()
			: base("LOG DOUBLE", 4)
		{
		}

		public override IDescriptor Locus
		{
			get { return DoubleLocus; }
		}
	}
}
