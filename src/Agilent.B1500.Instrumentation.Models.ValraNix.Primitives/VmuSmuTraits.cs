/*
 * Describes one source-monitor unit type to the shared SmuTraits logic: which current and voltage
 * source rangings and measurement rangings it offers, its resolution tables, its power limits and
 * its typical setup values. Every set, table and array is built once in static readonly fields,
 * and the overrides return those instances, so all VmuSmuTraits objects share them. Range lookup
 * and power limits are handed to inherited helpers (SearchIsRange, SearchVsRange, SearchMaxVs,
 * SearchMaxIs), with this class's tables passed as arguments. Current choices span 10 pA to 1 A,
 * and voltage choices are 2 V and 20 V.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// Holds no instance state, so every override reads the static tables below and any two
	/// instances behave the same.
	/// </summary>
	public class VmuSmuTraits : SmuTraits
	{
		/// <summary>
		/// One qualifier instance is shared by every VmuSmuTraits object.
		/// </summary>
		static readonly VmuQualifier qualifier = new VmuQualifier();
		public override SmuQualifier Qualifier
		{
			get { return qualifier; }
		}
		/// <summary>
		/// Auto plus twelve limited-auto choices, one per decade from 10 pA to 1 A; this is the set
		/// GetIsRange passes to SearchIsRange alongside isRangeMap.
		/// </summary>
		static readonly SmuIsRangingSet isRangings = new SmuIsRangingSet(new SmuIsRanging[] { SmuIsRanging.IsAuto,
															  SmuIsRanging.Is10pALimitedAuto,
															  SmuIsRanging.Is100pALimitedAuto,
															  SmuIsRanging.Is1nALimitedAuto,
															  SmuIsRanging.Is10nALimitedAuto,
															  SmuIsRanging.Is100nALimitedAuto,
															  SmuIsRanging.Is1uALimitedAuto,
															  SmuIsRanging.Is10uALimitedAuto,
															  SmuIsRanging.Is100uALimitedAuto,
															  SmuIsRanging.Is1mALimitedAuto,
															  SmuIsRanging.Is10mALimitedAuto,
															  SmuIsRanging.Is100mALimitedAuto,
															  SmuIsRanging.Is1ALimitedAuto, });
		public override SmuIsRangingSet IsRangings
		{
			get { return isRangings; }
		}
		/// <summary>
		/// Each row is {AbsMaxValue, Resolution} for one current range, ordered from the smallest
		/// range to the largest; the top row uses Is1AMax rather than a plain 1 A range. It backs
		/// CreateAutoRangingIsValue.
		/// </summary>
		static readonly ResolutionTable isResolutionTable = new ResolutionTable(new double[][]
		{
			new double[] { SmuIsRange.Is10pA.AbsMaxValue, SmuIsRange.Is10pA.Resolution },
			new double[] { SmuIsRange.Is100pA.AbsMaxValue, SmuIsRange.Is100pA.Resolution },
			new double[] { SmuIsRange.Is1nA.AbsMaxValue, SmuIsRange.Is1nA.Resolution },
			new double[] { SmuIsRange.Is10nA.AbsMaxValue, SmuIsRange.Is10nA.Resolution },
			new double[] { SmuIsRange.Is100nA.AbsMaxValue, SmuIsRange.Is100nA.Resolution },
			new double[] { SmuIsRange.Is1uA.AbsMaxValue, SmuIsRange.Is1uA.Resolution },
			new double[] { SmuIsRange.Is10uA.AbsMaxValue, SmuIsRange.Is10uA.Resolution },
			new double[] { SmuIsRange.Is100uA.AbsMaxValue, SmuIsRange.Is100uA.Resolution },
			new double[] { SmuIsRange.Is1mA.AbsMaxValue, SmuIsRange.Is1mA.Resolution },
			new double[] { SmuIsRange.Is10mA.AbsMaxValue, SmuIsRange.Is10mA.Resolution },
			new double[] { SmuIsRange.Is100mA.AbsMaxValue, SmuIsRange.Is100mA.Resolution },
			new double[] { SmuIsRange.Is1AMax.AbsMaxValue, SmuIsRange.Is1AMax.Resolution },
		});

		/// <summary>
		/// The pulsed set leaves out the 10 pA, 100 pA and 1 nA limited-auto choices, so it holds
		/// auto plus nine choices from 10 nA to 1 A.
		/// </summary>
		static readonly SmuIsRangingSet pulsedIsRangings = new SmuIsRangingSet(new SmuIsRanging[] { SmuIsRanging.IsAuto,
															        SmuIsRanging.Is10nALimitedAuto,
															        SmuIsRanging.Is100nALimitedAuto,
															        SmuIsRanging.Is1uALimitedAuto,
															        SmuIsRanging.Is10uALimitedAuto,
															        SmuIsRanging.Is100uALimitedAuto,
															        SmuIsRanging.Is1mALimitedAuto,
															        SmuIsRanging.Is10mALimitedAuto,
															        SmuIsRanging.Is100mALimitedAuto,
															        SmuIsRanging.Is1ALimitedAuto, });
		public override SmuIsRangingSet PulsedIsRangings
		{
			get { return pulsedIsRangings; }
		}

		/// <summary>
		/// Eight rows from 10 nA up to Is100mAMax in the same {AbsMaxValue, Resolution} layout; it
		/// has no 1 A row, so the highest pulsed resolution entry is the 100 mA range.
		/// </summary>
		static readonly ResolutionTable pulsedIsResolutionTable = new ResolutionTable(new double[][]
		{
			new double[] { SmuIsRange.Is10nA.AbsMaxValue, SmuIsRange.Is10nA.Resolution },
			new double[] { SmuIsRange.Is100nA.AbsMaxValue, SmuIsRange.Is100nA.Resolution },
			new double[] { SmuIsRange.Is1uA.AbsMaxValue, SmuIsRange.Is1uA.Resolution },
			new double[] { SmuIsRange.Is10uA.AbsMaxValue, SmuIsRange.Is10uA.Resolution },
			new double[] { SmuIsRange.Is100uA.AbsMaxValue, SmuIsRange.Is100uA.Resolution },
			new double[] { SmuIsRange.Is1mA.AbsMaxValue, SmuIsRange.Is1mA.Resolution },
			new double[] { SmuIsRange.Is10mA.AbsMaxValue, SmuIsRange.Is10mA.Resolution },
			new double[] { SmuIsRange.Is100mAMax.AbsMaxValue, SmuIsRange.Is100mAMax.Resolution },
		});

		/// <summary>
		/// Voltage sourcing offers auto plus limited auto at 2 V and 20 V, with no fixed choices.
		/// </summary>
		static readonly SmuVsRangingSet vsRangings = new SmuVsRangingSet(new SmuVsRanging[] { SmuVsRanging.VsAuto,
															   SmuVsRanging.Vs2VLimitedAuto,
															   SmuVsRanging.Vs20VLimitedAuto, });
		public override SmuVsRangingSet VsRangings
		{
			get { return vsRangings; }
		}
		/// <summary>
		/// Two rows, 2 V then 20 V, in the same {AbsMaxValue, Resolution} layout as the current
		/// tables; used by CreateAutoRangingVsValue.
		/// </summary>
		static readonly ResolutionTable vsResolutionTable = new ResolutionTable(new double[][]
		{
			new double[] { SmuVsRange.Vs2V.AbsMaxValue, SmuVsRange.Vs2V.Resolution },
			new double[] { SmuVsRange.Vs20V.AbsMaxValue, SmuVsRange.Vs20V.Resolution },
		});

		/// <summary>
		/// Current measurement offers 25 choices: auto, twelve limited-auto choices and twelve
		/// fixed choices, each series running in decades from 10 pA to 1 A.
		/// </summary>
		static readonly SmuImRangingSet imRangings = new SmuImRangingSet(new SmuImRanging [] { SmuImRanging.ImAuto,
																SmuImRanging.Im10pALimitedAuto,
																SmuImRanging.Im100pALimitedAuto,
																SmuImRanging.Im1nALimitedAuto,
																SmuImRanging.Im10nALimitedAuto,
																SmuImRanging.Im100nALimitedAuto,
																SmuImRanging.Im1uALimitedAuto,
																SmuImRanging.Im10uALimitedAuto,
																SmuImRanging.Im100uALimitedAuto,
																SmuImRanging.Im1mALimitedAuto,
																SmuImRanging.Im10mALimitedAuto,
																SmuImRanging.Im100mALimitedAuto,
																SmuImRanging.Im1ALimitedAuto,
																SmuImRanging.Im10pAFixed,
																SmuImRanging.Im100pAFixed,
																SmuImRanging.Im1nAFixed,
																SmuImRanging.Im10nAFixed,
																SmuImRanging.Im100nAFixed,
																SmuImRanging.Im1uAFixed,
																SmuImRanging.Im10uAFixed,
																SmuImRanging.Im100uAFixed,
																SmuImRanging.Im1mAFixed,
																SmuImRanging.Im10mAFixed,
																SmuImRanging.Im100mAFixed,
																SmuImRanging.Im1AFixed, });
		public override SmuImRangingSet ImRangings
		{
			get { return imRangings; }
		}
		/// <summary>
		/// Voltage measurement offers auto, limited auto at 2 V and 20 V, and fixed 2 V and 20 V.
		/// </summary>
		static readonly SmuVmRangingSet vmRangings = new SmuVmRangingSet(new SmuVmRanging[] { SmuVmRanging.VmAuto,
																 SmuVmRanging.Vm2VLimitedAuto,
																 SmuVmRanging.Vm20VLimitedAuto,
																 SmuVmRanging.Vm2VFixed,
																 SmuVmRanging.Vm20VFixed, });
		public override SmuVmRangingSet VmRangings
		{
			get { return vmRangings; }
		}
		/// <summary>
		/// Pairs each limited-auto current ranging with the range of the same decade, with the 1 A
		/// choice mapped to Is1AMax; IsAuto has no entry. GetIsRange and GetPulsedIsRange both pass
		/// this same map.
		/// </summary>
		static readonly IsPair[] isRangeMap =
		{
			new IsPair(SmuIsRanging.Is10pALimitedAuto, SmuIsRange.Is10pA),
			new IsPair(SmuIsRanging.Is100pALimitedAuto, SmuIsRange.Is100pA),
			new IsPair(SmuIsRanging.Is1nALimitedAuto, SmuIsRange.Is1nA),
			new IsPair(SmuIsRanging.Is10nALimitedAuto, SmuIsRange.Is10nA),
			new IsPair(SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
			new IsPair(SmuIsRanging.Is1uALimitedAuto, SmuIsRange.Is1uA),
			new IsPair(SmuIsRanging.Is10uALimitedAuto, SmuIsRange.Is10uA),
			new IsPair(SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
			new IsPair(SmuIsRanging.Is1mALimitedAuto, SmuIsRange.Is1mA),
			new IsPair(SmuIsRanging.Is10mALimitedAuto, SmuIsRange.Is10mA),
			new IsPair(SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mA),
			new IsPair(SmuIsRanging.Is1ALimitedAuto, SmuIsRange.Is1AMax),
		};
		/// <summary>
		/// Delegates to the inherited SearchIsRange with the DC ranging set and isRangeMap; the
		/// choice of range from the source value is made there.
		/// </summary>
		public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
		{
			return SearchIsRange(isRangings, ranging, source, isRangeMap);
		}
		/// <summary>
		/// Uses the same map as the DC lookup, but passes the pulsed ranging set, whose
		/// limited-auto choices start at 10 nA.
		/// </summary>
		public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
		{
			return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
		}
		/// <summary>
		/// No range map is passed for voltage; SearchVsRange receives only vsRangings with the
		/// ranging and source.
		/// </summary>
		public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
		{
			return SearchVsRange(vsRangings, ranging, source);
		}

		/// <summary>
		/// Current magnitude of 100 fA, the same value as the ± entries in typicalISources; it
		/// feeds powerRanges and GetAbsISource.
		/// </summary>
		static readonly double absISource = 100e-15;	// (A)
		/// <summary>
		/// Compliance magnitude of 20 V, equal to the top voltage range and the only typical
		/// voltage compliance.
		/// </summary>
		static readonly double absVCompliance = 20.0;	// (V)
		/// <summary>
		/// A single entry pairing 20 V with 100 fA, so GetMaxVsFor and GetMaxIsFor both search only
		/// this one pair.
		/// </summary>
		static readonly PowerRange[] powerRanges =
		{
			new PowerRange(absVCompliance, absISource),
		};
		/// <summary>
		/// A fixed 14 W, equal to the largest value in typicalPowerCompliances.
		/// </summary>
		public override double MaxPower
		{
			get { return 14.0; }
		}
		/// <summary>
		/// A power step of 1 mW, equal to the smallest typical power compliance after the off
		/// entry.
		/// </summary>
		public override double PowerResolution
		{
			get { return 0.001; }
		}
		/// <summary>
		/// Finds the voltage limit for a given current source by handing powerRanges to the
		/// inherited SearchMaxVs.
		/// </summary>
		public override double GetMaxVsFor(double isrc)
		{
			return SearchMaxVs(powerRanges, isrc);
		}
		/// <summary>
		/// The counterpart of GetMaxVsFor: finds the current limit for a given voltage source from
		/// the same single powerRanges entry.
		/// </summary>
		public override double GetMaxIsFor(double vsrc)
		{
			return SearchMaxIs(powerRanges, vsrc);
		}
		/// <summary>
		/// Wraps the value together with the twelve-row DC current table; the pulsed and voltage
		/// variants below differ only in the table they pass.
		/// </summary>
		public override IQualifiedDouble CreateAutoRangingIsValue(double value)
		{
			return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
		}
		public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
		{
			return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
		}
		public override IQualifiedDouble CreateAutoRangingVsValue(double value)
		{
			return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
		}
		/// <summary>
		/// Holds minus and plus 100 fA; the getter returns this shared array itself, not a copy.
		/// </summary>
		static readonly IQualifiedDouble[] typicalISources = new IQualifiedDouble[] {
			new FullScaleQualifiedDouble(-100e-15),
			new FullScaleQualifiedDouble(100e-15),
		};
		public override IQualifiedDouble[] GetTypicalISources()
		{
			return typicalISources;
		}
		static readonly IQualifiedDouble[] typicalVCompliances = new IQualifiedDouble[] {
			new FullScaleQualifiedDouble(20.0),
		};
		public override IQualifiedDouble[] GetTypicalVCompliances()
		{
			return typicalVCompliances;
		}
		/// <summary>
		/// Eleven values from -200 V to 200 V, symmetric around zero in decade steps from 0.1 V.
		/// </summary>
		static readonly IQualifiedDouble[] typicalVSources = new IQualifiedDouble[] {
			new FullScaleQualifiedDouble(-200.0),
			new FullScaleQualifiedDouble(-100.0),
			new FullScaleQualifiedDouble(-10.0),
			new FullScaleQualifiedDouble(-1.0),
			new FullScaleQualifiedDouble(-0.1),
			new FullScaleQualifiedDouble(0.0),
			new FullScaleQualifiedDouble(0.1),
			new FullScaleQualifiedDouble(1.0),
			new FullScaleQualifiedDouble(10.0),
			new FullScaleQualifiedDouble(100.0),
			new FullScaleQualifiedDouble(200.0),
		};
		public override IQualifiedDouble[] GetTypicalVSources()
		{
			return typicalVSources;
		}
		/// <summary>
		/// Nine values: zero, then 100 nA to 1 A in decade steps.
		/// </summary>
		static readonly IQualifiedDouble[] typicalICompliances = new IQualifiedDouble[] {
			new FullScaleQualifiedDouble(0),
			new FullScaleQualifiedDouble(100e-9),
			new FullScaleQualifiedDouble(1e-6),
			new FullScaleQualifiedDouble(10e-6),
			new FullScaleQualifiedDouble(100e-6),
			new FullScaleQualifiedDouble(1e-3),
			new FullScaleQualifiedDouble(10e-3),
			new FullScaleQualifiedDouble(100e-3),
			new FullScaleQualifiedDouble(1.0),
		};
		public override IQualifiedDouble[] GetTypicalICompliances()
		{
			return typicalICompliances;
		}
		/// <summary>
		/// Starts with the off marker from CreatePowerComplianceOff, then runs from 1 mW to 14 W,
		/// where the last value matches MaxPower.
		/// </summary>
		static readonly IQualifiedDouble[] typicalPowerCompliances = new IQualifiedDouble[] {
			CreatePowerComplianceOff(),
			new FullScaleQualifiedDouble(0.001),
			new FullScaleQualifiedDouble(0.01),
			new FullScaleQualifiedDouble(0.1),
			new FullScaleQualifiedDouble(1),
			new FullScaleQualifiedDouble(4),
			new FullScaleQualifiedDouble(10),
			new FullScaleQualifiedDouble(14),
		};
		public override IQualifiedDouble[] GetTypicalPowerCompliances()
		{
			return typicalPowerCompliances;
		}
		/// <summary>
		/// Public members outside the overridden set; they expose the two constants used to build
		/// powerRanges.
		/// </summary>
		public double GetAbsISource()
		{
			return absISource;
		}
		public double GetAbsVCompliance()
		{
			return absVCompliance;
		}
	}
}
