/*
 * Describes the ranges, resolutions, power limits and preset values of a virtual SMU, all built
 * once in the static constructor and shared by every instance. The ranging sets define which modes
 * a caller may pick, the resolution tables hold each range's maximum and step, and the pair and
 * power tables feed the inherited search helpers. Each property and Get method returns one of
 * these static objects; the range and limit lookups pass the matching table to SearchIsRange,
 * SearchVsRange, SearchMaxVs or SearchMaxIs.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
public class VirtualSmuTraits : SmuTraits
{
	#region Overrides of SmuTraits

	/// <summary>
	/// Runs once, before the first use of the type, so every static readonly field below is
	/// assigned here and nowhere else. The power compliance presets call CreatePowerComplianceOff,
	/// so that method must not depend on instance state.
	/// </summary>
	static VirtualSmuTraits()
	{
		qualifier = new VirtualSmuQualifier();
		// Set up definition for IsRanging
		isRangings = new SmuIsRangingSet(new SmuIsRanging[] {SmuIsRanging.IsAuto, SmuIsRanging.Is10pALimitedAuto,
				SmuIsRanging.Is100pALimitedAuto, SmuIsRanging.Is1nALimitedAuto, SmuIsRanging.Is10nALimitedAuto,
				SmuIsRanging.Is100nALimitedAuto, SmuIsRanging.Is1uALimitedAuto, SmuIsRanging.Is10uALimitedAuto,
				SmuIsRanging.Is100uALimitedAuto, SmuIsRanging.Is1mALimitedAuto, SmuIsRanging.Is10mALimitedAuto,
				SmuIsRanging.Is100mALimitedAuto, SmuIsRanging.Is1ALimitedAuto});
		// Set up definition for IsRange with its absolute max value and resolution
		isResolutionTable = new ResolutionTable(new double[][] {
			new double [] { SmuIsRange.Is10pA.AbsMaxValue, SmuIsRange.Is10pA.Resolution},
			new double [] { SmuIsRange.Is100pA.AbsMaxValue, SmuIsRange.Is100pA.Resolution},
			new double [] { SmuIsRange.Is1nA.AbsMaxValue, SmuIsRange.Is1nA.Resolution},
			new double [] { SmuIsRange.Is10nA.AbsMaxValue, SmuIsRange.Is10nA.Resolution},
			new double [] { SmuIsRange.Is100nA.AbsMaxValue, SmuIsRange.Is100nA.Resolution},
			new double [] { SmuIsRange.Is1uA.AbsMaxValue, SmuIsRange.Is1uA.Resolution},
			new double [] { SmuIsRange.Is10uA.AbsMaxValue, SmuIsRange.Is10uA.Resolution},
			new double [] { SmuIsRange.Is100uA.AbsMaxValue, SmuIsRange.Is100uA.Resolution},
			new double [] { SmuIsRange.Is1mA.AbsMaxValue, SmuIsRange.Is1mA.Resolution},
			new double [] { SmuIsRange.Is10mA.AbsMaxValue, SmuIsRange.Is10mA.Resolution},
			new double [] { SmuIsRange.Is100mA.AbsMaxValue, SmuIsRange.Is100mA.Resolution},
			new double [] { SmuIsRange.Is1AMax.AbsMaxValue, SmuIsRange.Is1AMax.Resolution} } );

		// Set up definition for Pulsed IsRanging
		pulsedIsRangings = new SmuIsRangingSet(new SmuIsRanging[] {SmuIsRanging.IsAuto, SmuIsRanging.Is10nALimitedAuto,
				SmuIsRanging.Is100nALimitedAuto, SmuIsRanging.Is1uALimitedAuto, SmuIsRanging.Is10uALimitedAuto,
				SmuIsRanging.Is100uALimitedAuto, SmuIsRanging.Is1mALimitedAuto, SmuIsRanging.Is10mALimitedAuto,
				SmuIsRanging.Is100mALimitedAuto, SmuIsRanging.Is1ALimitedAuto});
		// Set up definition for IsRange with its absolute max value and resolution
		pulsedIsResolutionTable = new ResolutionTable(new double[][] {
			new double [] { SmuIsRange.Is10nA.AbsMaxValue, SmuIsRange.Is10nA.Resolution},
			new double [] { SmuIsRange.Is100nA.AbsMaxValue, SmuIsRange.Is100nA.Resolution},
			new double [] { SmuIsRange.Is1uA.AbsMaxValue, SmuIsRange.Is1uA.Resolution},
			new double [] { SmuIsRange.Is10uA.AbsMaxValue, SmuIsRange.Is10uA.Resolution},
			new double [] { SmuIsRange.Is100uA.AbsMaxValue, SmuIsRange.Is100uA.Resolution},
			new double [] { SmuIsRange.Is1mA.AbsMaxValue, SmuIsRange.Is1mA.Resolution},
			new double [] { SmuIsRange.Is10mA.AbsMaxValue, SmuIsRange.Is10mA.Resolution},
			new double [] { SmuIsRange.Is100mAMax.AbsMaxValue, SmuIsRange.Is100mAMax.Resolution} } );
		

		// Set up definition for VsRanging
		vsRangings = new SmuVsRangingSet(new SmuVsRanging[]{ SmuVsRanging.VsAuto, SmuVsRanging.Vs2VLimitedAuto,
				SmuVsRanging.Vs20VLimitedAuto, SmuVsRanging.Vs40VLimitedAuto,
				SmuVsRanging.Vs100VLimitedAuto, SmuVsRanging.Vs200VLimitedAuto});
		// Set up definition for VsRange with its absolute max value and resolution
		vsResolutionTable = new ResolutionTable(new double[][] {
			new double [] { SmuVsRange.Vs2V.AbsMaxValue, SmuVsRange.Vs2V.Resolution},
			new double [] { SmuVsRange.Vs20V.AbsMaxValue, SmuVsRange.Vs20V.Resolution},
			new double [] { SmuVsRange.Vs40V.AbsMaxValue, SmuVsRange.Vs40V.Resolution} ,
			new double [] { SmuVsRange.Vs100V.AbsMaxValue, SmuVsRange.Vs100V.Resolution} ,
			new double [] { SmuVsRange.Vs200V.AbsMaxValue, SmuVsRange.Vs200V.Resolution}} );
		// Set up definition for ImRanging
		imRangings = new SmuImRangingSet(new SmuImRanging[] { SmuImRanging.ImAuto,
				SmuImRanging.Im10pALimitedAuto, SmuImRanging.Im100pALimitedAuto,
				SmuImRanging.Im1nALimitedAuto, SmuImRanging.Im10nALimitedAuto,
				SmuImRanging.Im100nALimitedAuto, SmuImRanging.Im1uALimitedAuto,
				SmuImRanging.Im10uALimitedAuto, SmuImRanging.Im100uALimitedAuto,
				SmuImRanging.Im1mALimitedAuto, SmuImRanging.Im10mALimitedAuto,
				SmuImRanging.Im100mALimitedAuto, SmuImRanging.Im1ALimitedAuto,
				SmuImRanging.Im10pAFixed, SmuImRanging.Im100pAFixed,
				SmuImRanging.Im1nAFixed, SmuImRanging.Im10nAFixed,
				SmuImRanging.Im100nAFixed, SmuImRanging.Im1uAFixed,
				SmuImRanging.Im10uAFixed, SmuImRanging.Im100uAFixed,
				SmuImRanging.Im1mAFixed, SmuImRanging.Im10mAFixed,
				SmuImRanging.Im100mAFixed, SmuImRanging.Im1AFixed});
		// Set up definition for VmRanging
			vmRangings = new SmuVmRangingSet(new SmuVmRanging[] { SmuVmRanging.VmAuto,
					SmuVmRanging.Vm2VLimitedAuto, SmuVmRanging.Vm20VLimitedAuto,
					SmuVmRanging.Vm40VLimitedAuto, SmuVmRanging.Vm100VLimitedAuto,
					SmuVmRanging.Vm200VLimitedAuto, SmuVmRanging.Vm2VFixed,
					SmuVmRanging.Vm20VFixed, SmuVmRanging.Vm40VFixed,
					SmuVmRanging.Vm100VFixed, SmuVmRanging.Vm200VFixed});
		// Maps each limited-auto current mode to its range, with one pair for each of the twelve
		// limited modes and none for IsAuto. GetIsRange and GetPulsedIsRange share this map and
		// differ only in the ranging set they pass.
		isRangeMap = new IsPair []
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
			new IsPair(SmuIsRanging.Is1ALimitedAuto, SmuIsRange.Is1AMax)
		};

		// Pairs are in ascending order of the first argument and descending order of the second.
		// The first values 20, 40, 100 and 200 match the upper Vs range limits. GetMaxVsFor and
		// GetMaxIsFor both search this one array.
		powerRanges = new PowerRange[]
		{
			new PowerRange(20d, 1d),
			new PowerRange(40d, 0.5d),
			new PowerRange(100d, 0.125d),
			new PowerRange(200d, 0.05d)
		};

		// Current presets are symmetric about zero: 0 plus ±100 nA, ±1 µA, ±10 µA, ±100 µA, ±1 mA,
		// ±10 mA, ±100 mA and ±1 A, seventeen in total, ordered from -1 A to +1 A.
		typicalISources = new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(-1d),
				new FullScaleQualifiedDouble(-100e-3),
				new FullScaleQualifiedDouble(-10e-3),
				new FullScaleQualifiedDouble(-1e-3),
				new FullScaleQualifiedDouble(-100e-6),
				new FullScaleQualifiedDouble(-10e-6),
				new FullScaleQualifiedDouble(-1e-6),
				new FullScaleQualifiedDouble(-100e-9),
				new FullScaleQualifiedDouble(0d),
				new FullScaleQualifiedDouble(100e-9),
				new FullScaleQualifiedDouble(1e-6),
				new FullScaleQualifiedDouble(10e-6),
				new FullScaleQualifiedDouble(100e-6),
				new FullScaleQualifiedDouble(1e-3),
				new FullScaleQualifiedDouble(10e-3),
				new FullScaleQualifiedDouble(100e-3),
				new FullScaleQualifiedDouble(1d)
			};
		// Eleven voltage presets from -200 V to +200 V. The ±200 V ends equal the Vs200V range.
		typicalVSources = new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(-200d),
				new FullScaleQualifiedDouble(-100d),
				new FullScaleQualifiedDouble(-10d),
				new FullScaleQualifiedDouble(-1d),
				new FullScaleQualifiedDouble(-100e-3),
				new FullScaleQualifiedDouble(0d),
				new FullScaleQualifiedDouble(100e-3),
				new FullScaleQualifiedDouble(1d),
				new FullScaleQualifiedDouble(10d),
				new FullScaleQualifiedDouble(100d),
				new FullScaleQualifiedDouble(200d)
			};
		// Compliance presets are non-negative only, starting at 0 and rising by decades from 100
		// nA to 1 A.
		typicalICompliances = new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(0d),
				new FullScaleQualifiedDouble(100e-9),
				new FullScaleQualifiedDouble(1e-6),
				new FullScaleQualifiedDouble(10e-6),
				new FullScaleQualifiedDouble(100e-6),
				new FullScaleQualifiedDouble(1e-3),
				new FullScaleQualifiedDouble(10e-3),
				new FullScaleQualifiedDouble(100e-3),
				new FullScaleQualifiedDouble(1d)
			};
		// Voltage compliance presets run from 0 to 200 V, and the top value matches the largest Vs
		// range.
		typicalVCompliances = new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(0d),
				new FullScaleQualifiedDouble(100e-3),
				new FullScaleQualifiedDouble(1d),
				new FullScaleQualifiedDouble(10d),
				new FullScaleQualifiedDouble(100d),
				new FullScaleQualifiedDouble(200d)
			};
		// The first entry comes from CreatePowerComplianceOff rather than a number. The last
		// entry, 14, equals MaxPower, and the first numeric entry, 1e-3, equals PowerResolution.
		typicalPowerCompliances = new IQualifiedDouble[]
			{
				CreatePowerComplianceOff(),
				new FullScaleQualifiedDouble(1e-3),
				new FullScaleQualifiedDouble(10e-3),
				new FullScaleQualifiedDouble(100e-3),
				new FullScaleQualifiedDouble(1d),
				new FullScaleQualifiedDouble(4d),
				new FullScaleQualifiedDouble(10d),
				new FullScaleQualifiedDouble(14d)
			};
	}

	/// <summary>
	/// Returns the one VirtualSmuQualifier made in the static constructor, so all instances share
	/// it.
	/// </summary>
	public override SmuQualifier Qualifier
	{
		get { return qualifier; }
	}
	public override SmuIsRangingSet IsRangings
	{
		get
		{
			return isRangings;
		}
	}
	public override SmuIsRangingSet PulsedIsRangings
	{
		get
		{
			return pulsedIsRangings;
		}
	}
	public override SmuVsRangingSet VsRangings
	{
		get
		{
			return vsRangings;
		}
	}
	public override SmuImRangingSet ImRangings
	{
		get
		{
			return imRangings;
		}
	}
	public override SmuVmRangingSet VmRangings
	{
		get
		{
			return vmRangings;
		}
	}
	/// <summary>
	/// Fixed at 14; it matches the top typical power compliance.
	/// </summary>
	public override double MaxPower
	{
		get { return 14d; }
	}

	/// <summary>
	/// Fixed at 1e-3, the same as the smallest numeric power compliance preset.
	/// </summary>
	public override double PowerResolution
	{
		get { return 1e-3; }
	}

	/// <summary>
	/// Passes the normal ranging set with the shared pair map. Which ranging values the helper
	/// accepts, and how it uses source, is decided inside SearchIsRange.
	/// </summary>
	public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
	{
		return SearchIsRange(isRangings, ranging, source, isRangeMap);
	}

	/// <summary>
	/// Uses the shorter pulsed ranging set but the same isRangeMap. So Is1ALimitedAuto, which the
	/// pulsed set still lists, maps to Is1AMax here.
	/// </summary>
	public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
	{
		return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
	}

	/// <summary>
	/// Has no pair map, unlike the current lookups; only the ranging set and source reach
	/// SearchVsRange.
	/// </summary>
	public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
	{
		return SearchVsRange(vsRangings, ranging, source);
	}

	/// <summary>
	/// Looks up a voltage limit for the given current in powerRanges.
	/// </summary>
	public override double GetMaxVsFor(double isrc)
	{
		return SearchMaxVs(powerRanges, isrc);
	}

	/// <summary>
	/// The reverse of GetMaxVsFor: it searches the same powerRanges array for a current limit at
	/// the given voltage.
	/// </summary>
	public override double GetMaxIsFor(double vsrc)
	{
		return SearchMaxIs(powerRanges, vsrc);
	}

	/// <summary>
	/// Each call wraps value in a new object tied to the shared normal current table. The table
	/// itself is not copied.
	/// </summary>
	public override IQualifiedDouble CreateAutoRangingIsValue(double value)
	{
		return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
	}

	/// <summary>
	/// Same as CreateAutoRangingIsValue but uses the eight-row pulsed table.
	/// </summary>
	public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
	{
		return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
	}

	public override IQualifiedDouble CreateAutoRangingVsValue(double value)
	{
		// Binds value to the five-row voltage table.
		return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
	}

	/// <summary>
	/// Returns the shared array itself. Writing into its elements changes the presets for every
	/// instance and caller.
	/// </summary>
	public override IQualifiedDouble[] GetTypicalISources()
	{
		return typicalISources;
	}

	/// <summary>
	/// Also returns the shared static array, so callers should treat it as read-only.
	/// </summary>
	public override IQualifiedDouble[] GetTypicalVCompliances()
	{
		return typicalVCompliances;
	}

	public override IQualifiedDouble[] GetTypicalVSources()
	{
		return typicalVSources;
	}

	public override IQualifiedDouble[] GetTypicalICompliances()
	{
		return typicalICompliances;
	}

	public override IQualifiedDouble[] GetTypicalPowerCompliances()
	{
		return typicalPowerCompliances;
	}

	#endregion


	/// <summary>
	/// Every field below is static readonly. The static constructor assigns it once, and all
	/// instances share it.
	/// </summary>
	private static readonly VirtualSmuQualifier qualifier;
	private static readonly SmuIsRangingSet isRangings;
	private static readonly ResolutionTable isResolutionTable;
	private static readonly SmuIsRangingSet pulsedIsRangings;
	private static readonly ResolutionTable pulsedIsResolutionTable;
	private static readonly SmuVsRangingSet vsRangings;
	private static readonly ResolutionTable vsResolutionTable;
	private static readonly SmuImRangingSet imRangings;
	private static readonly SmuVmRangingSet vmRangings;
	/// <summary>
	/// Holds the limited-auto-to-range pairs read by both current range lookups.
	/// </summary>
	private static readonly IsPair[] isRangeMap;
	/// <summary>
	/// Holds the four power entries used by GetMaxVsFor and GetMaxIsFor.
	/// </summary>
	private static readonly PowerRange[] powerRanges;
	private static readonly IQualifiedDouble[] typicalISources;
	private static readonly IQualifiedDouble [] typicalVSources;
	private static readonly IQualifiedDouble[] typicalICompliances;
	private static readonly IQualifiedDouble [] typicalVCompliances;
	/// <summary>
	/// Its first element is whatever CreatePowerComplianceOff returned while the static constructor
	/// ran.
	/// </summary>
	private static readonly IQualifiedDouble[] typicalPowerCompliances;

}

}
