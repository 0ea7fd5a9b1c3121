/*
 * Base class for per-unit SMU characteristics: subclasses supply the ranging sets, limits and
 * typical values, and reuse the static helpers here to pick source ranges and power limits. Range
 * selection starts at the table entry for the requested ranging. For auto ranging it starts at the
 * lowest entry whose ranging the unit supports, then climbs the ordered table until a range covers
 * the source magnitude. Voltage ranges come from one shared table, while subclasses pass in their
 * own current-range tables as IsPair arrays.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	using Double = System.Double;

	public abstract class SmuTraits
	{
		/// <summary>
		/// One voltage and current limit pair; SearchMaxVs and SearchMaxIs expect arrays of these
		/// in ascending voltage order.
		/// </summary>
		protected internal class PowerRange
		{
			public readonly double Voltage, Current;
			public PowerRange(double voltage, double current)
			{
				Voltage = voltage;
				Current = current;
			}
		}

		/// <summary>
		/// Protected so subclasses can build their own current-range tables for SearchIsRange.
		/// </summary>
		protected class IsPair
		{
			public readonly SmuIsRanging Ranging;
			public readonly SmuIsRange Range;
			public IsPair(SmuIsRanging ranging, SmuIsRange range)
			{
				Ranging = ranging;
				Range = range;
			}
		}
		
		private class VsPair
		{
			public readonly SmuVsRanging Ranging;
			public readonly SmuVsRange Range;
			public VsPair(SmuVsRanging ranging, SmuVsRange range)
			{
				Ranging = ranging;
				Range = range;
			}
		}
		
		/// <summary>
		/// The searches climb this table from a start index upward, so entries must stay in
		/// ascending range order.
		/// </summary>
		private static readonly VsPair[] vsRangeMap = new VsPair[] {
			new VsPair(SmuVsRanging.Vs2VLimitedAuto,   SmuVsRange.Vs2V),
			new VsPair(SmuVsRanging.Vs20VLimitedAuto,  SmuVsRange.Vs20V),
			new VsPair(SmuVsRanging.Vs40VLimitedAuto,  SmuVsRange.Vs40V),
			new VsPair(SmuVsRanging.Vs100VLimitedAuto, SmuVsRange.Vs100V),
			new VsPair(SmuVsRanging.Vs200VLimitedAuto, SmuVsRange.Vs200V),
		};

		public abstract SmuQualifier Qualifier { get; }

		public abstract SmuIsRangingSet IsRangings { get; }

		public abstract SmuIsRangingSet PulsedIsRangings { get; }

		public abstract SmuVsRangingSet VsRangings { get; }

		public abstract SmuImRangingSet ImRangings { get; }

		public abstract SmuVmRangingSet VmRangings { get; }

		public abstract double MaxPower { get; }

		public abstract double PowerResolution { get; }

		public abstract SmuIsRange GetIsRange(SmuIsRanging ranging, double source);

		public abstract SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source);

		public abstract SmuVsRange GetVsRange(SmuVsRanging ranging, double source);

		public abstract double GetMaxVsFor(double isrc);

		public abstract double GetMaxIsFor(double vsrc);

		public abstract IQualifiedDouble CreateAutoRangingIsValue(double value);
		
		public abstract IQualifiedDouble CreateAutoRangingPulsedIsValue(double value);
		
		public abstract IQualifiedDouble CreateAutoRangingVsValue(double value);

		public abstract IQualifiedDouble[] GetTypicalISources();
		
		public abstract IQualifiedDouble[] GetTypicalVCompliances();

		public abstract IQualifiedDouble[] GetTypicalVSources();
		
		public abstract IQualifiedDouble[] GetTypicalICompliances();

		public abstract IQualifiedDouble[] GetTypicalPowerCompliances();
		
		/// <summary>
		/// Limited-auto and fixed rangings are clipped against the compliance range using this
		/// unit's ImRangings; any other ranging is returned unchanged.
		/// </summary>
		public SmuImRanging ClipImRanging(SmuImRanging ranging, SmuIsRange iCmpRange)
		{
			var limitedAuto = ranging as SmuImLimitedAutoRanging;
			if (limitedAuto != null)
			{
				return SmuImLimitedAutoRanging.Clip(limitedAuto, iCmpRange, ImRangings);
			}
			var fixedRanging = ranging as SmuImFixedRanging;
			if (fixedRanging != null)
			{
				return SmuImFixedRanging.Clip(fixedRanging, iCmpRange, ImRangings);
			}
			return ranging;
		}

		protected static SmuIsRange SearchIsRange(SmuIsRangingSet rangings, SmuIsRanging ranging, double source, IsPair[] isRangeMap)
		{
			Verify.ContainedIn(rangings, ranging);
			source = Math.Abs(source);
			// The ranging must appear in isRangeMap, or for auto ranging the set must hold a
			// mapped ranging, because k indexes the table directly.
			int k = Equals(ranging, SmuIsRanging.IsAuto) ? MinIndexOf(rangings, isRangeMap) : IndexOf(ranging, isRangeMap);
			// A range accepts magnitudes below its maximum plus one resolution step: with maximum
			// 1.0 and resolution 0.001, 1.0005 fits and 1.001 does not.
			if (source < isRangeMap[k].Range.AbsMaxValue + isRangeMap[k].Range.Resolution)
			{
				return isRangeMap[k].Range;
			}
			// Scans upward from k for the first range that covers the source and whose ranging the
			// unit supports, and throws when none does.
			for (int i = k; i < isRangeMap.Length; i++)
			{
				if (source < isRangeMap[i].Range.AbsMaxValue + isRangeMap[i].Range.Resolution && rangings.IndexOf(isRangeMap[i].Ranging) >= 0)
				{
					return isRangeMap[i].Range;
				}
			}
			throw new ArgumentOutOfRangeException();
		}
		
		protected static SmuVsRange SearchVsRange(SmuVsRangingSet rangings, SmuVsRanging ranging, double source)
		{
			Verify.ContainedIn(rangings, ranging);
			source = Math.Abs(source);
			// Same search as SearchIsRange but on the shared voltage table, accepting magnitudes
			// up to and including AbsMaxValue with no resolution margin.
			int k = Equals(ranging, SmuVsRanging.VsAuto) ? MinIndexOf(rangings) : IndexOf(ranging);
			if (source <= vsRangeMap[k].Range.AbsMaxValue)
			{
				return vsRangeMap[k].Range;
			}
			for (int i = k; i < vsRangeMap.Length; i++)
			{
				if (!(vsRangeMap[i].Range.AbsMaxValue < source) && rangings.IndexOf(vsRangeMap[i].Ranging) >= 0)
				{
					return vsRangeMap[i].Range;
				}
			}
			throw new ArgumentOutOfRangeException();
		}

		private static int IndexOf(SmuIsRanging ranging, IsPair[] isRangeMap)
		{
			for (int i = 0; i < isRangeMap.Length; i++)
			{
				if (Equals(isRangeMap[i].Ranging, ranging))
				{
					return i;
				}
			}
			return -1;
		}
		
		private static int IndexOf(SmuVsRanging ranging)
		{
			for (int i = 0; i < vsRangeMap.Length; i++)
			{
				if (Equals(vsRangeMap[i].Ranging, ranging))
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Index of the first table entry the set supports, or -1 when there is none.
		/// </summary>
		private static int MinIndexOf(SmuIsRangingSet rangings, IsPair[] isRangeMap)
		{
			for (int i = 0; i < isRangeMap.Length; i++)
			{
				if (rangings.IndexOf(isRangeMap[i].Ranging) >= 0)
				{
					return i;
				}
			}
			return -1;
		}
		
		private static int MinIndexOf(SmuVsRangingSet rangings)
		{
			for (int i = 0; i < vsRangeMap.Length; i++)
			{
				if (rangings.IndexOf(vsRangeMap[i].Ranging) >= 0)
				{
					return i;
				}
			}
			return -1;
		}

		protected static double SearchMaxVs(PowerRange[] sortedByVoltage, double isrc)
		{
			isrc = Math.Abs(isrc);
			// Walks down from the highest-voltage entry and returns the voltage of the first entry
			// whose current covers the magnitude of isrc: with (20, 0.1) and (40, 0.05), 0.08
			// yields 20.
			for (int i = sortedByVoltage.Length; 0 < i;)
			{
				if (isrc <= sortedByVoltage[--i].Current)
				{
					return sortedByVoltage[i].Voltage;
				}
			}
			throw new ArgumentOutOfRangeException();
		}

		protected static double SearchMaxIs(PowerRange[] sortedByVoltage, double vsrc)
		{
			vsrc = Math.Abs(vsrc);
			// Returns the current of the lowest-voltage entry covering the magnitude of vsrc: with
			// the same pairs, 30 yields 0.05, and anything above every voltage throws.
			for (int i = 0; i < sortedByVoltage.Length; i++)
			{
				if (vsrc <= sortedByVoltage[i].Voltage)
				{
					return sortedByVoltage[i].Current;
				}
			}
			throw new ArgumentOutOfRangeException();
		}
		
		/// <summary>
		/// Builds a valid qualified value carrying the alias OFF.
		/// </summary>
		protected static IQualifiedDouble CreatePowerComplianceOff()
		{
		    return new QualifiedDoubleWithAlias(0, int.MaxValue, 0, new ValidValidityQualifier(), "OFF");
		}
	}
}
