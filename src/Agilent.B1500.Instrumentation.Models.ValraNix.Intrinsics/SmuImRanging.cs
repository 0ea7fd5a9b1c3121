using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// Current measurement ranging (RI).
	public class SmuImRanging : SmuMeasurementRanging, ISmuImRanging
	{
		// Declared first: the instances below register themselves here.
		private static readonly List<SmuImRanging> all = new List<SmuImRanging>();

		public static readonly SmuImRanging ImAuto = new SmuImRanging(string.Empty, SmuRanging.Mode.Auto, 0);
		public static readonly SmuImRanging Im10pALimitedAuto = new SmuImLimitedAutoRanging("10pA", 9);
		public static readonly SmuImRanging Im100pALimitedAuto = new SmuImLimitedAutoRanging("100pA", 10);
		public static readonly SmuImRanging Im1nALimitedAuto = new SmuImLimitedAutoRanging("1nA", 11);
		public static readonly SmuImRanging Im10nALimitedAuto = new SmuImLimitedAutoRanging("10nA", 12);
		public static readonly SmuImRanging Im100nALimitedAuto = new SmuImLimitedAutoRanging("100nA", 13);
		public static readonly SmuImRanging Im1uALimitedAuto = new SmuImLimitedAutoRanging("1uA", 14);
		public static readonly SmuImRanging Im10uALimitedAuto = new SmuImLimitedAutoRanging("10uA", 15);
		public static readonly SmuImRanging Im100uALimitedAuto = new SmuImLimitedAutoRanging("100uA", 16);
		public static readonly SmuImRanging Im1mALimitedAuto = new SmuImLimitedAutoRanging("1mA", 17);
		public static readonly SmuImRanging Im10mALimitedAuto = new SmuImLimitedAutoRanging("10mA", 18);
		public static readonly SmuImRanging Im100mALimitedAuto = new SmuImLimitedAutoRanging("100mA", 19);
		public static readonly SmuImRanging Im1ALimitedAuto = new SmuImLimitedAutoRanging("1A", 20);
		public static readonly SmuImRanging Im10pAFixed = new SmuImFixedRanging("10pA", 9);
		public static readonly SmuImRanging Im100pAFixed = new SmuImFixedRanging("100pA", 10);
		public static readonly SmuImRanging Im1nAFixed = new SmuImFixedRanging("1nA", 11);
		public static readonly SmuImRanging Im10nAFixed = new SmuImFixedRanging("10nA", 12);
		public static readonly SmuImRanging Im100nAFixed = new SmuImFixedRanging("100nA", 13);
		public static readonly SmuImRanging Im1uAFixed = new SmuImFixedRanging("1uA", 14);
		public static readonly SmuImRanging Im10uAFixed = new SmuImFixedRanging("10uA", 15);
		public static readonly SmuImRanging Im100uAFixed = new SmuImFixedRanging("100uA", 16);
		public static readonly SmuImRanging Im1mAFixed = new SmuImFixedRanging("1mA", 17);
		public static readonly SmuImRanging Im10mAFixed = new SmuImFixedRanging("10mA", 18);
		public static readonly SmuImRanging Im100mAFixed = new SmuImFixedRanging("100mA", 19);
		public static readonly SmuImRanging Im1AFixed = new SmuImFixedRanging("1A", 20);

		internal SmuImRanging(string boundary, IDescriptor mode, int code)
			: base(boundary.Length == 0 ? SmuRanging.IBoundary.None : SmuRanging.IBoundary.FindInSet(boundary), mode, code)
		{
			all.Add(this);
		}

		public static SmuImRanging Resolve(IDescriptor mode, IDescriptor boundary)
		{
			return Find(all, Im1nAFixed, mode, boundary);
		}

		// The member of rangings of the same kind as r whose range is r's, lowered to the compliance range if
		// that is smaller; r itself when rangings has no such member.
		public static SmuImRanging Clip(SmuImRanging r, SmuIsRange iCmpRange, SmuImRangingSet rangings)
		{
			int code = Math.Min(Math.Abs(r.Code), iCmpRange.Code);
			for (int i = 0; i < rangings.Count; i++)
			{
				if (rangings[i].GetType() == r.GetType() && Math.Abs(rangings[i].Code) == code)
				{
					return rangings[i];
				}
			}
			return r;
		}
	}

	public class SmuImLimitedAutoRanging : SmuImRanging
	{
		internal SmuImLimitedAutoRanging(string boundary, int code)
			: base(boundary, SmuRanging.Mode.LimitedAuto, code)
		{
		}
	}

	public class SmuImFixedRanging : SmuImRanging
	{
		internal SmuImFixedRanging(string boundary, int code)
			: base(boundary, SmuRanging.Mode.Fixed, -code)
		{
		}
	}
}
