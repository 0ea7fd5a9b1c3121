using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Voltage measurement ranging (RV).
	public class SmuVmRanging : SmuMeasurementRanging, ISmuVmRanging
	{
		// Declared first: the instances below register themselves here.
		private static readonly List<SmuVmRanging> all = new List<SmuVmRanging>();

		public static readonly SmuVmRanging VmAuto = new SmuVmRanging(string.Empty, SmuRanging.Mode.Auto, 0);
		public static readonly SmuVmRanging Vm2VLimitedAuto = new SmuVmRanging("2V", SmuRanging.Mode.LimitedAuto, 11);
		public static readonly SmuVmRanging Vm20VLimitedAuto = new SmuVmRanging("20V", SmuRanging.Mode.LimitedAuto, 12);
		public static readonly SmuVmRanging Vm40VLimitedAuto = new SmuVmRanging("40V", SmuRanging.Mode.LimitedAuto, 13);
		public static readonly SmuVmRanging Vm100VLimitedAuto = new SmuVmRanging("100V", SmuRanging.Mode.LimitedAuto, 14);
		public static readonly SmuVmRanging Vm200VLimitedAuto = new SmuVmRanging("200V", SmuRanging.Mode.LimitedAuto, 15);
		public static readonly SmuVmRanging Vm2VFixed = new SmuVmRanging("2V", SmuRanging.Mode.Fixed, -11);
		public static readonly SmuVmRanging Vm20VFixed = new SmuVmRanging("20V", SmuRanging.Mode.Fixed, -12);
		public static readonly SmuVmRanging Vm40VFixed = new SmuVmRanging("40V", SmuRanging.Mode.Fixed, -13);
		public static readonly SmuVmRanging Vm100VFixed = new SmuVmRanging("100V", SmuRanging.Mode.Fixed, -14);
		public static readonly SmuVmRanging Vm200VFixed = new SmuVmRanging("200V", SmuRanging.Mode.Fixed, -15);

		private SmuVmRanging(string boundary, IDescriptor mode, int code)
			: base(boundary.Length == 0 ? SmuRanging.VBoundary.None : SmuRanging.VBoundary.FindInSet(boundary), mode, code)
		{
			all.Add(this);
		}

		public static SmuVmRanging Resolve(IDescriptor mode, IDescriptor boundary)
		{
			return Find(all, Vm2VFixed, mode, boundary);
		}
	}
}
