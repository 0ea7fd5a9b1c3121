/*
 * Supplies the fixed capability description of one kind of source/measure unit to the shared
 * SmuTraits machinery. It covers which source and measure rangings the unit accepts, the
 * resolution of each current and voltage source range, its power limits, and lists of typical
 * source and compliance values. Every table is a static readonly field built once, when the class
 * is first used, and shared by all instances. The overrides only hand those tables back or pass
 * them to search helpers of the base class. DC and pulsed current-range lookups both use
 * isRangeMap, differing only in which ranging set they search.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class VsuSmuTraits : SmuTraits
	{
		/// <summary>
		/// One qualifier instance shared by all instances of the class and returned by Qualifier.
		/// </summary>
		private static readonly VsuQualifier qualifier = new VsuQualifier();

		/// <summary>
		/// Current-source rangings for DC output: full auto plus twelve limited-auto choices, one
		/// per decade from 10 pA up to 1 A; no fixed current-source rangings are offered.
		/// </summary>
		private static readonly SmuIsRangingSet isRangings =
			new SmuIsRangingSet(
				SmuIsRanging.IsAuto,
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
				SmuIsRanging.Is1ALimitedAuto
				);

		/// <summary>
		/// Each row pairs a range's absolute maximum with its resolution, ordered from the smallest
		/// range upward, with Is1AMax as the top row. CreateAutoRangingIsValue builds its values
		/// over this table.
		/// </summary>
		private static readonly ResolutionTable isResolutionTable =
			new ResolutionTable(new double[][]
														{
																new double[]	{	SmuIsRange.Is10pA.AbsMaxValue	,	SmuIsRange.Is10pA.Resolution	},
																new double[]	{	SmuIsRange.Is100pA.AbsMaxValue	,	SmuIsRange.Is100pA.Resolution	},
																new double[]	{	SmuIsRange.Is1nA.AbsMaxValue	,	SmuIsRange.Is1nA.Resolution		},
																new double[]	{	SmuIsRange.Is10nA.AbsMaxValue	,	SmuIsRange.Is10nA.Resolution	},
																new double[]	{	SmuIsRange.Is100nA.AbsMaxValue	,	SmuIsRange.Is100nA.Resolution	},
																new double[]	{	SmuIsRange.Is1uA.AbsMaxValue	,	SmuIsRange.Is1uA.Resolution		},
																new double[]	{	SmuIsRange.Is10uA.AbsMaxValue	,	SmuIsRange.Is10uA.Resolution	},
																new double[]	{	SmuIsRange.Is100uA.AbsMaxValue	,	SmuIsRange.Is100uA.Resolution	},
																new double[]	{	SmuIsRange.Is1mA.AbsMaxValue	,	SmuIsRange.Is1mA.Resolution		},
																new double[]	{	SmuIsRange.Is10mA.AbsMaxValue	,	SmuIsRange.Is10mA.Resolution	},
																new double[]	{	SmuIsRange.Is100mA.AbsMaxValue	,	SmuIsRange.Is100mA.Resolution	},
																new double[]	{	SmuIsRange.Is1AMax.AbsMaxValue	,	SmuIsRange.Is1AMax.Resolution	}
														}
			);

		/// <summary>
		/// Pulsed current sourcing drops the three lowest limited-auto rangings, starting at 10 nA
		/// instead of 10 pA, and keeps the rest up to 1 A.
		/// </summary>
		private static readonly SmuIsRangingSet pulsedIsRangings =
			new SmuIsRangingSet(
				SmuIsRanging.IsAuto,
				SmuIsRanging.Is10nALimitedAuto,
				SmuIsRanging.Is100nALimitedAuto,
				SmuIsRanging.Is1uALimitedAuto,
				SmuIsRanging.Is10uALimitedAuto,
				SmuIsRanging.Is100uALimitedAuto,
				SmuIsRanging.Is1mALimitedAuto,
				SmuIsRanging.Is10mALimitedAuto,
				SmuIsRanging.Is100mALimitedAuto,
				SmuIsRanging.Is1ALimitedAuto
				);

		/// <summary>
		/// Eight rows from 10 nA up to Is100mAMax, with no 1 A row; only
		/// CreateAutoRangingPulsedIsValue uses this table.
		/// </summary>
		private static readonly ResolutionTable pulsedIsResolutionTable =
			new ResolutionTable(new double[][]
														{
																new double[]	{	SmuIsRange.Is10nA.AbsMaxValue	,	SmuIsRange.Is10nA.Resolution	},
																new double[]	{	SmuIsRange.Is100nA.AbsMaxValue	,	SmuIsRange.Is100nA.Resolution	},
																new double[]	{	SmuIsRange.Is1uA.AbsMaxValue	,	SmuIsRange.Is1uA.Resolution		},
																new double[]	{	SmuIsRange.Is10uA.AbsMaxValue	,	SmuIsRange.Is10uA.Resolution	},
																new double[]	{	SmuIsRange.Is100uA.AbsMaxValue	,	SmuIsRange.Is100uA.Resolution	},
																new double[]	{	SmuIsRange.Is1mA.AbsMaxValue	,	SmuIsRange.Is1mA.Resolution		},
																new double[]	{	SmuIsRange.Is10mA.AbsMaxValue	,	SmuIsRange.Is10mA.Resolution	},
																new double[]	{	SmuIsRange.Is100mAMax.AbsMaxValue	,	SmuIsRange.Is100mAMax.Resolution	}
														}
			);
		
		/// <summary>
		/// Voltage sourcing offers only full auto and the 20 V limited-auto ranging.
		/// </summary>
		private static readonly SmuVsRangingSet vsRangings =
			new SmuVsRangingSet(
				SmuVsRanging.VsAuto,
				SmuVsRanging.Vs20VLimitedAuto
				);

		/// <summary>
		/// Holds a single row, for the 20 V range, the one voltage source range listed in
		/// vsRangings.
		/// </summary>
		private static readonly ResolutionTable vsResolutionTable =
			new ResolutionTable(new double[][]
														{
																new double[]	{	SmuVsRange.Vs20V.AbsMaxValue	,	SmuVsRange.Vs20V.Resolution	}
														}
			);

		/// <summary>
		/// Current measurement, unlike current sourcing, also allows fixed ranges: full auto, then
		/// limited-auto 10 pA to 1 A, then fixed 10 pA to 1 A.
		/// </summary>
		private static readonly SmuImRangingSet imRangings =
			new SmuImRangingSet(
				SmuImRanging.ImAuto,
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
				SmuImRanging.Im1AFixed
				);

		/// <summary>
		/// Voltage measurement reaches 200 V, with both limited-auto and fixed rangings at 2, 20,
		/// 40, 100 and 200 V, although sourcing stops at 20 V.
		/// </summary>
		private static readonly SmuVmRangingSet vmRangings =
			new SmuVmRangingSet(
				SmuVmRanging.VmAuto,
				SmuVmRanging.Vm2VLimitedAuto,
				SmuVmRanging.Vm20VLimitedAuto,
				SmuVmRanging.Vm40VLimitedAuto,
				SmuVmRanging.Vm100VLimitedAuto,
				SmuVmRanging.Vm200VLimitedAuto,
				SmuVmRanging.Vm2VFixed,
				SmuVmRanging.Vm20VFixed,
				SmuVmRanging.Vm40VFixed,
				SmuVmRanging.Vm100VFixed,
				SmuVmRanging.Vm200VFixed
				);

		/// <summary>
		/// Maps each limited-auto current ranging to the range it names and is passed to
		/// SearchIsRange for both DC and pulsed lookups. IsAuto has no entry here, and 1 A limited
		/// auto maps to Is1AMax rather than a plain 1 A range.
		/// </summary>
		private static readonly IsPair[] isRangeMap =
			new IsPair[]
												{
													new IsPair(
															SmuIsRanging.Is10pALimitedAuto	,
															SmuIsRange.Is10pA	),
													new IsPair(
															SmuIsRanging.Is100pALimitedAuto	,
															SmuIsRange.Is100pA	),
													new IsPair(
															SmuIsRanging.Is1nALimitedAuto	,
															SmuIsRange.Is1nA	),
													new IsPair(
															SmuIsRanging.Is10nALimitedAuto	,
															SmuIsRange.Is10nA	),
													new IsPair(
															SmuIsRanging.Is100nALimitedAuto	,
															SmuIsRange.Is100nA	),
													new IsPair(
															SmuIsRanging.Is1uALimitedAuto	,
															SmuIsRange.Is1uA	),
													new IsPair(
															SmuIsRanging.Is10uALimitedAuto	,
															SmuIsRange.Is10uA	),
													new IsPair(
															SmuIsRanging.Is100uALimitedAuto	,
															SmuIsRange.Is100uA	),
													new IsPair(
															SmuIsRanging.Is1mALimitedAuto	,
															SmuIsRange.Is1mA	),
													new IsPair(
															SmuIsRanging.Is10mALimitedAuto	,
															SmuIsRange.Is10mA	),
													new IsPair(
															SmuIsRanging.Is100mALimitedAuto	,
															SmuIsRange.Is100mA	),
													new IsPair(
															SmuIsRanging.Is1ALimitedAuto	,
															SmuIsRange.Is1AMax	)
												};

		/// <summary>
		/// Single power-range entry handed to SearchMaxVs and SearchMaxIs, so both power-derived
		/// limits come from this one pair.
		/// </summary>
		private static readonly PowerRange[] powerRanges =
			new PowerRange[]	{		new PowerRange(	20.0	,	0.1	)	};

		public override SmuQualifier Qualifier
		{
			get { return qualifier; }
		}

		public override SmuIsRangingSet IsRangings
		{
			get { return isRangings; }
		}

		public override SmuIsRangingSet PulsedIsRangings
		{
			get { return pulsedIsRangings; }
		}
		
		public override SmuVsRangingSet VsRangings
		{
			get { return vsRangings; }
		}

		public override SmuImRangingSet ImRangings
		{
			get { return imRangings; }
		}
		
		public override SmuVmRangingSet VmRangings
		{
			get { return vmRangings; }
		}
		
		/// <summary>
		/// Fixed value reported as the maximum power. It is separate from the powerRanges entry
		/// that GetMaxVsFor and GetMaxIsFor search.
		/// </summary>
		public override double MaxPower
		{
			get { return 14; }
		}

		public override double PowerResolution
		{
			get { return 0.001; }
		}

		/// <summary>
		/// The DC and pulsed lookups differ only in the ranging set they pass; both share
		/// isRangeMap and forward the source value unchanged.
		/// </summary>
		public override SmuIsRange GetIsRange( SmuIsRanging ranging, double source )
		{
			return SearchIsRange( isRangings, ranging, source, isRangeMap );
		}

		public override SmuIsRange GetPulsedIsRange( SmuIsRanging ranging, double source )
		{
			return SearchIsRange( pulsedIsRangings, ranging, source, isRangeMap );
		}

		public override SmuVsRange GetVsRange( SmuVsRanging ranging, double source )
		{
			return SearchVsRange( vsRangings, ranging, source );
		}

		/// <summary>
		/// Both power-limit queries search the same one-entry powerRanges array. This one gives the
		/// voltage limit for a current; GetMaxIsFor gives the current limit for a voltage.
		/// </summary>
		public override double GetMaxVsFor( double isrc )
		{
			return SearchMaxVs( powerRanges, isrc );
		}

		public override double GetMaxIsFor( double vsrc )
		{
			return SearchMaxIs( powerRanges, vsrc );
		}

		/// <summary>
		/// Each call builds a new qualified value over a shared resolution table; the three
		/// factories differ only in which table they pass.
		/// </summary>
		public override IQualifiedDouble CreateAutoRangingIsValue( double value )
		{
			return new ResolutionRangingQualifiedDouble( isResolutionTable, value );
		}

		public override IQualifiedDouble CreateAutoRangingPulsedIsValue( double value )
		{
			return new ResolutionRangingQualifiedDouble( pulsedIsResolutionTable, value );
		}

		public override IQualifiedDouble CreateAutoRangingVsValue( double value )
		{
			return new ResolutionRangingQualifiedDouble( vsResolutionTable, value );
		}

		/// <summary>
		/// Seventeen typical current sources, each marked full scale: one per decade from 0.1 µA to
		/// 1 A in each polarity, plus zero.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalISources =
			new IQualifiedDouble[]
												{
													new FullScaleQualifiedDouble(-1.0)		,
													new FullScaleQualifiedDouble(-0.1)		,
													new FullScaleQualifiedDouble(-0.01)		,
													new FullScaleQualifiedDouble(-0.001)	,
													new FullScaleQualifiedDouble(-0.0001)	,
													new FullScaleQualifiedDouble(-0.00001)	,
													new FullScaleQualifiedDouble(-0.000001)	,
													new FullScaleQualifiedDouble(-0.0000001),
													new FullScaleQualifiedDouble(0)			,
													new FullScaleQualifiedDouble(0.0000001)	,
													new FullScaleQualifiedDouble(0.000001)	,
													new FullScaleQualifiedDouble(0.00001)	,
													new FullScaleQualifiedDouble(0.0001)	,
													new FullScaleQualifiedDouble(0.001)		,
													new FullScaleQualifiedDouble(0.01)		,
													new FullScaleQualifiedDouble(0.1)		,
													new FullScaleQualifiedDouble(1.0)
												};

		/// <summary>
		/// Eight typical voltage sources, -20, -10, -1, -0.1, 0, 0.1, 1 and 20 V, all within the 20
		/// V source range.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalVSources =
			new IQualifiedDouble[]
												{
													new FullScaleQualifiedDouble(-20)	,
													new FullScaleQualifiedDouble(-10)	,
													new FullScaleQualifiedDouble(-1)	,
													new FullScaleQualifiedDouble(-0.1)	,
													new FullScaleQualifiedDouble(0)		,
													new FullScaleQualifiedDouble(0.1)	,
													new FullScaleQualifiedDouble(1)		,
													new FullScaleQualifiedDouble(20)
												};

		/// <summary>
		/// Must stay declared above typicalICompliances. Static field initializers run in text
		/// order, and because this field is readonly rather than const, moving it below would leave
		/// typicalICompliances built with 0.0 instead of 0.1.
		/// </summary>
		private static readonly double absICompliance = 0.1;
		
		private static readonly IQualifiedDouble[] typicalICompliances =
			new IQualifiedDouble[]
												{
													new FullScaleQualifiedDouble(absICompliance)
												};

		/// <summary>
		/// Typical voltage compliances run from 0 to 200 V, reaching the top voltage measurement
		/// range rather than stopping at the 20 V source range.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalVCompliances =
			new IQualifiedDouble[]
												{
													new FullScaleQualifiedDouble(  0),
													new FullScaleQualifiedDouble(0.1),
													new FullScaleQualifiedDouble(  1),
													new FullScaleQualifiedDouble( 10),
													new FullScaleQualifiedDouble(100),
													new FullScaleQualifiedDouble(200)
												};
		
		/// <summary>
		/// Holds only the value from CreatePowerComplianceOff, so the list offers no numeric power
		/// limit.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalPowerCompliances =
			new IQualifiedDouble[]
												{
													CreatePowerComplianceOff()
												};
		
		/// <summary>
		/// These getters return the shared static arrays themselves, not copies. An element
		/// replaced by one caller is therefore seen by every later caller and every instance.
		/// </summary>
		public override IQualifiedDouble[] GetTypicalISources(){ return typicalISources; }
		public override IQualifiedDouble[] GetTypicalVCompliances(){ return typicalVCompliances; }

		public override IQualifiedDouble[] GetTypicalVSources(){ return typicalVSources; }
		public override IQualifiedDouble[] GetTypicalICompliances(){ return typicalICompliances; }
		public override IQualifiedDouble[] GetTypicalPowerCompliances(){ return typicalPowerCompliances; }

		/// <summary>
		/// Not one of the SmuTraits overrides; it returns the bare 0.1 value that
		/// typicalICompliances wraps, for callers that hold this class directly.
		/// </summary>
		public double GetAbsICompliance(){ return absICompliance; }
	}
}
