using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Voltage measurement ranging (RV): FLEX code 0 auto, +range code limited auto, -range code fixed.
	public class SmuVmRanging : MbrDescriptor, ISmuVmRanging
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

		private readonly IDescriptor mode;
		private readonly IDescriptor boundary;
		private readonly int code;

		private SmuVmRanging(string boundary, IDescriptor mode, int code)
			: base(boundary.Length == 0 ? mode.Name : boundary + " " + mode.Name)
		{
			this.mode = mode;
			this.boundary = boundary.Length == 0 ? SmuRanging.VBoundary.None : SmuRanging.VBoundary.FindInSet(boundary);
			this.code = code;
			all.Add(this);
		}

		public IDescriptor Mode
		{
			get { return this.mode; }
		}

		public IDescriptor Boundary
		{
			get { return this.boundary; }
		}

		internal int Code
		{
			get { return this.code; }
		}

		public static SmuVmRanging Resolve(IDescriptor mode, IDescriptor boundary)
		{
			if (SmuRanging.Mode.Auto.Equals(mode))
			{
				return VmAuto;
			}
			// Leaving auto, which has no boundary: take the lowest range all units have.
			if (SmuRanging.VBoundary.None.Equals(boundary))
			{
				boundary = Vm2VFixed.Boundary;
			}
			foreach (SmuVmRanging ranging in all)
			{
				if (ranging.mode.Equals(mode) && ranging.boundary.Equals(boundary))
				{
					return ranging;
				}
			}
			throw new ArgumentException();
		}
	}
}
