using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Measurement ranging (RI, RV): FLEX code 0 auto, +range code limited auto, -range code fixed.
	public abstract class SmuMeasurementRanging : MbrDescriptor
	{
		private readonly IDescriptor mode;
		private readonly IDescriptor boundary;
		private readonly int code;

		protected SmuMeasurementRanging(IDescriptor boundary, IDescriptor mode, int code)
			: base(boundary.Name.Length == 0 ? mode.Name : boundary.Name + " " + mode.Name)
		{
			this.mode = mode;
			this.boundary = boundary;
			this.code = code;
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

		// all[0] is the auto ranging.
		protected static T Find<T>(List<T> all, T lowest, IDescriptor mode, IDescriptor boundary)
			where T : SmuMeasurementRanging
		{
			if (SmuRanging.Mode.Auto.Equals(mode))
			{
				return all[0];
			}
			// Leaving auto, which has no boundary: take the lowest range all units have.
			if (all[0].boundary.Equals(boundary))
			{
				boundary = lowest.boundary;
			}
			foreach (T ranging in all)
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
