/*
 * Describes what one kind of source/measure unit can do, as a fixed set of data the rest of the
 * model reads through the overridden SmuTraits members. It lists the ranging choices for sourcing
 * current (plain and pulsed) and voltage, and for measuring current and voltage. It also holds
 * tables that tie each range to its full-scale value and resolution, a table pairing voltages with
 * currents, and preset source and compliance values. All of this sits in static readonly fields
 * built once per type and shared by every instance. The range and limit lookups forward these
 * tables, with the caller's ranging and value, to search helpers inherited from SmuTraits, so the
 * matching logic lives in the base class.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// Holds no per-instance data, so any two instances answer every member identically.
	/// </summary>
	public class HpSmuTraits: SmuTraits
	{
        /// <summary>
        /// One HpSmuQualifier is shared by all instances and is what the Qualifier property
        /// returns.
        /// </summary>
        private static readonly HpSmuQualifier qualifier = new HpSmuQualifier();

        #region IsRangings

        /// <summary>
        /// Current-source ranging choices: full auto plus ten limited-auto steps from 1 nA to 1 A,
        /// and no fixed ranges. GetIsRange passes this set to SearchIsRange, so removing an entry
        /// here narrows what callers can choose for a plain current source.
        /// </summary>
        private static readonly SmuIsRangingSet isRangings =
            new SmuIsRangingSet(new SmuIsRanging[] { SmuIsRanging.IsAuto,
	                                  SmuIsRanging.Is1nALimitedAuto,   SmuIsRanging.Is10nALimitedAuto,
	                                  SmuIsRanging.Is100nALimitedAuto, SmuIsRanging.Is1uALimitedAuto,
	                                  SmuIsRanging.Is10uALimitedAuto,  SmuIsRanging.Is100uALimitedAuto,
	                                  SmuIsRanging.Is1mALimitedAuto,   SmuIsRanging.Is10mALimitedAuto,
	                                  SmuIsRanging.Is100mALimitedAuto, SmuIsRanging.Is1ALimitedAuto });

        /// <summary>
        /// Returns the shared set itself rather than a new one.
        /// </summary>
        public override SmuIsRangingSet IsRangings
        {
            get { return isRangings; }
        }

        /// <summary>
        /// One row per current range, smallest first: each row is {AbsMaxValue, Resolution} read
        /// from the SmuIsRange objects, so the numbers follow those range definitions. Row index 0
        /// is the 1 nA range here, while index 0 of the pulsed table is 10 nA, so the two tables
        /// must not be indexed alike. CreateAutoRangingIsValue is the only reader shown.
        /// </summary>
        private static readonly ResolutionTable isResolutionTable =
					new ResolutionTable
						(
						new double[][]
						{
						//  AbsMax value, resolution
							new double[]{SmuIsRange.Is1nA.AbsMaxValue,   SmuIsRange.Is1nA.Resolution},	//  0 Is1n
							new double[]{SmuIsRange.Is10nA.AbsMaxValue,  SmuIsRange.Is10nA.Resolution},	//  1 Is10n
							new double[]{SmuIsRange.Is100nA.AbsMaxValue, SmuIsRange.Is100nA.Resolution},	//  2 Is100n
							new double[]{SmuIsRange.Is1uA.AbsMaxValue,   SmuIsRange.Is1uA.Resolution},	//  3 Is1u
							new double[]{SmuIsRange.Is10uA.AbsMaxValue,  SmuIsRange.Is10uA.Resolution},	//  4 Is10u
							new double[]{SmuIsRange.Is100uA.AbsMaxValue, SmuIsRange.Is100uA.Resolution},	//  5 Is100u
							new double[]{SmuIsRange.Is1mA.AbsMaxValue,   SmuIsRange.Is1mA.Resolution},	//  6 Is1m
							new double[]{SmuIsRange.Is10mA.AbsMaxValue,  SmuIsRange.Is10mA.Resolution},	//  7 Is10m
							new double[]{SmuIsRange.Is100mA.AbsMaxValue, SmuIsRange.Is100mA.Resolution},	//  8 Is100m
						   new double[]{SmuIsRange.Is1AMax.AbsMaxValue, SmuIsRange.Is1AMax.Resolution}	//  9 1A
						}
						);

        #endregion

        #region PulsedIsRangings

        /// <summary>
        /// Same as isRangings but without the 1 nA limited-auto step, leaving nine limited-auto
        /// entries after IsAuto for pulsed current sources.
        /// </summary>
        private static readonly SmuIsRangingSet pulsedIsRangings =
            new SmuIsRangingSet(new SmuIsRanging[] { SmuIsRanging.IsAuto,
                                      SmuIsRanging.Is10nALimitedAuto,  SmuIsRanging.Is100nALimitedAuto,
                                      SmuIsRanging.Is1uALimitedAuto,   SmuIsRanging.Is10uALimitedAuto,
                                      SmuIsRanging.Is100uALimitedAuto, SmuIsRanging.Is1mALimitedAuto,
                                      SmuIsRanging.Is10mALimitedAuto,  SmuIsRanging.Is100mALimitedAuto,
                                      SmuIsRanging.Is1ALimitedAuto });

        /// <summary>
        /// Returns the shared pulsed set used by GetPulsedIsRange.
        /// </summary>
        public override SmuIsRangingSet PulsedIsRangings
        {
            get { return pulsedIsRangings; }
        }

        /// <summary>
        /// Nine rows instead of ten, matching pulsedIsRangings by dropping the 1 nA range; the
        /// first row is 10 nA and the last is the 1 A range. Adding a range to pulsedIsRangings
        /// without a row here would make the two disagree.
        /// </summary>
        private static readonly ResolutionTable pulsedIsResolutionTable =
					new ResolutionTable
						(
						new double[][]
						{
						//  AbsMax value, resolution
							new double[]{SmuIsRange.Is10nA.AbsMaxValue,  SmuIsRange.Is10nA.Resolution},	//  0 Is10n
							new double[]{SmuIsRange.Is100nA.AbsMaxValue, SmuIsRange.Is100nA.Resolution},	//  1 Is100n
							new double[]{SmuIsRange.Is1uA.AbsMaxValue,   SmuIsRange.Is1uA.Resolution},	//  2 Is1u
							new double[]{SmuIsRange.Is10uA.AbsMaxValue,  SmuIsRange.Is10uA.Resolution},	//  3 Is10u
							new double[]{SmuIsRange.Is100uA.AbsMaxValue, SmuIsRange.Is100uA.Resolution},	//  4 Is100u
							new double[]{SmuIsRange.Is1mA.AbsMaxValue,   SmuIsRange.Is1mA.Resolution},	//  5 Is1m
							new double[]{SmuIsRange.Is10mA.AbsMaxValue,  SmuIsRange.Is10mA.Resolution},	//  6 Is10m
							new double[]{SmuIsRange.Is100mA.AbsMaxValue, SmuIsRange.Is100mA.Resolution},	//  7 Is100m
						   new double[]{SmuIsRange.Is1AMax.AbsMaxValue, SmuIsRange.Is1AMax.Resolution}	//  8 1A
						}
						);

        #endregion

        #region VsRangings

        /// <summary>
        /// Voltage-source ranging choices: full auto plus limited auto at 2, 20, 40, 100 and 200 V,
        /// with no fixed option.
        /// </summary>
        private static readonly SmuVsRangingSet vsRangings =
            new SmuVsRangingSet(new SmuVsRanging[] { SmuVsRanging.VsAuto,       SmuVsRanging.Vs2VLimitedAuto,
	                                  SmuVsRanging.Vs20VLimitedAuto, SmuVsRanging.Vs40VLimitedAuto,
	                                  SmuVsRanging.Vs100VLimitedAuto,SmuVsRanging.Vs200VLimitedAuto });

        public override SmuVsRangingSet VsRangings
        {
            get { return vsRangings; }
        }

        /// <summary>
        /// Five rows, one per voltage range from 2 V to 200 V, each {AbsMaxValue, Resolution} from
        /// the matching SmuVsRange. CreateAutoRangingVsValue reads it.
        /// </summary>
        private static readonly ResolutionTable vsResolutionTable =
					new ResolutionTable
						(
						new double[][]
						{
						//  AbsMax value, resolution
							new double[]{SmuVsRange.Vs2V.AbsMaxValue,   SmuVsRange.Vs2V.Resolution},	//  0 Vs2
							new double[]{SmuVsRange.Vs20V.AbsMaxValue,  SmuVsRange.Vs20V.Resolution},	//  1 Vs20
							new double[]{SmuVsRange.Vs40V.AbsMaxValue,  SmuVsRange.Vs40V.Resolution},	//  2 Vs40
							new double[]{SmuVsRange.Vs100V.AbsMaxValue, SmuVsRange.Vs100V.Resolution},	//  3 Vs100
						   new double[]{SmuVsRange.Vs200V.AbsMaxValue, SmuVsRange.Vs200V.Resolution}	//  4 Vs200
						}
						);

        #endregion

        #region ImRangings

        /// <summary>
        /// Current-measure choices: full auto, ten limited-auto ranges and the same ten as fixed
        /// ranges, 21 entries in all. Unlike the source sets, measurement may lock to a fixed
        /// range. No resolution table or range map for measurement is kept in this class.
        /// </summary>
        private static readonly SmuImRangingSet imRangings =
            new SmuImRangingSet(new SmuImRanging[] { SmuImRanging.ImAuto,
                                      SmuImRanging.Im1nALimitedAuto,   SmuImRanging.Im10nALimitedAuto,
                                      SmuImRanging.Im100nALimitedAuto, SmuImRanging.Im1uALimitedAuto,
                                      SmuImRanging.Im10uALimitedAuto,  SmuImRanging.Im100uALimitedAuto,
                                      SmuImRanging.Im1mALimitedAuto,   SmuImRanging.Im10mALimitedAuto,
                                      SmuImRanging.Im100mALimitedAuto, SmuImRanging.Im1ALimitedAuto,
                                      SmuImRanging.Im1nAFixed,         SmuImRanging.Im10nAFixed,
                                      SmuImRanging.Im100nAFixed,       SmuImRanging.Im1uAFixed,
                                      SmuImRanging.Im10uAFixed,        SmuImRanging.Im100uAFixed,
                                      SmuImRanging.Im1mAFixed,         SmuImRanging.Im10mAFixed,
                                      SmuImRanging.Im100mAFixed,       SmuImRanging.Im1AFixed });

        public override SmuImRangingSet ImRangings
        {
            get { return imRangings; }

        }

        #endregion

        #region VmRangings

        /// <summary>
        /// Voltage-measure choices: full auto, five limited-auto and five fixed ranges at the same
        /// 2 to 200 V steps as the source side.
        /// </summary>
        private static readonly SmuVmRangingSet vmRangings =
            new SmuVmRangingSet(new SmuVmRanging[] { SmuVmRanging.VmAuto,       SmuVmRanging.Vm2VLimitedAuto,
                                      SmuVmRanging.Vm20VLimitedAuto, SmuVmRanging.Vm40VLimitedAuto,
                                      SmuVmRanging.Vm100VLimitedAuto,SmuVmRanging.Vm200VLimitedAuto,
                                      SmuVmRanging.Vm2VFixed,
                                      SmuVmRanging.Vm20VFixed,       SmuVmRanging.Vm40VFixed,
                                      SmuVmRanging.Vm100VFixed,      SmuVmRanging.Vm200VFixed });

        public override SmuVmRangingSet VmRangings
        {
            get { return vmRangings; }
        }
        #endregion

        public override SmuQualifier  Qualifier
        {
            get { return qualifier; }
        }

        /// <summary>
        /// Links each limited-auto current ranging to its SmuIsRange; the 1 A step maps to Is1AMax.
        /// IsAuto has no entry. GetIsRange and GetPulsedIsRange both pass this same map, including
        /// the 1 nA pair, and differ only in the ranging set they pass with it.
        /// </summary>
        static readonly IsPair[] isRangeMap =
                                                  {
                                                      new IsPair(SmuIsRanging.Is1nALimitedAuto,   SmuIsRange.Is1nA),
                                                      new IsPair(SmuIsRanging.Is10nALimitedAuto,  SmuIsRange.Is10nA),
                                                      new IsPair(SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
                                                      new IsPair(SmuIsRanging.Is1uALimitedAuto,   SmuIsRange.Is1uA),
                                                      new IsPair(SmuIsRanging.Is10uALimitedAuto,  SmuIsRange.Is10uA),
                                                      new IsPair(SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
                                                      new IsPair(SmuIsRanging.Is1mALimitedAuto,   SmuIsRange.Is1mA),
                                                      new IsPair(SmuIsRanging.Is10mALimitedAuto,  SmuIsRange.Is10mA),
                                                      new IsPair(SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mA),
                                                      new IsPair(SmuIsRanging.Is1ALimitedAuto,    SmuIsRange.Is1AMax)
                                                  };

        /// <summary>
        /// Four pairs read by both GetMaxVsFor and GetMaxIsFor, so one edit here changes both
        /// answers. The first values (20, 40, 100, 200) are the upper voltage ranges of vsRangings.
        /// The second values fall as the first rise, for example 40.0 is paired with 0.5. Entries
        /// are in ascending order of the first value.
        /// </summary>
        private static readonly PowerRange[] powerRanges =
                                                  {
                                                      new PowerRange(20.0, 1.0),
                                                      new PowerRange(40.0, 0.5),
                                                      new PowerRange(100.0, 0.125),
                                                      new PowerRange(200.0, 0.05)
                                                  };

        /// <summary>
        /// Fixed at 14.0, the same as the largest entry in typicalPowerCompliances.
        /// </summary>
        public override double MaxPower
        {
            get { return 14.0; }
        }

        /// <summary>
        /// Fixed at 1.0E-3, the same as the smallest non-off entry in typicalPowerCompliances.
        /// </summary>
        public override double PowerResolution
        {
            get { return 1.0E-3; }
        }

        /// <summary>
        /// Hands the plain current-source set and the shared range map to the inherited
        /// SearchIsRange with the caller's ranging and source value, and returns its choice
        /// unchanged.
        /// </summary>
        public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(isRangings, ranging, source, isRangeMap);
        }

        /// <summary>
        /// Same search as GetIsRange, but over pulsedIsRangings, so only the ranging set differs
        /// between the two.
        /// </summary>
        public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
        }

        /// <summary>
        /// Searches vsRangings; no range map is passed, unlike the current-range searches.
        /// </summary>
        public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
        {
            return SearchVsRange(vsRangings, ranging, source);
        }

        /// <summary>
        /// Looks up, in powerRanges, the voltage limit that goes with the given source current.
        /// </summary>
        public override double GetMaxVsFor(double isrc)
        {
            return SearchMaxVs(powerRanges, isrc);
        }

        /// <summary>
        /// The reverse lookup of GetMaxVsFor over the same powerRanges table, giving a current
        /// limit for a source voltage.
        /// </summary>
        public override double GetMaxIsFor(double vsrc)
        {
            return SearchMaxIs(powerRanges, vsrc);
        }

        /// <summary>
        /// Each call builds a new ResolutionRangingQualifiedDouble over the shared
        /// isResolutionTable; the table itself is not copied.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }

        /// <summary>
        /// Uses the nine-row pulsed table, so a pulsed value cannot be linked to the 1 nA range.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }

        /// <summary>
        /// Builds a new qualified value over the shared voltage resolution table.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingVsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }

        /// <summary>
        /// Fifteen preset source currents: zero in the middle and matching negative and positive
        /// decades from 1.0E-6 to 1.0 on either side.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalISources =
	                                                          { new FullScaleQualifiedDouble(-1.0),
	                                                            new FullScaleQualifiedDouble(-0.1),   new FullScaleQualifiedDouble(-0.01),
	                                                            new FullScaleQualifiedDouble(-1.0E-3),new FullScaleQualifiedDouble(-1.0E-4),
	                                                            new FullScaleQualifiedDouble(-1.0E-5),new FullScaleQualifiedDouble(-1.0E-6),
	                                                            new FullScaleQualifiedDouble(0.0),
	                                                            new FullScaleQualifiedDouble(1.0E-6), new FullScaleQualifiedDouble(1.0E-5),
	                                                            new FullScaleQualifiedDouble(1.0E-4), new FullScaleQualifiedDouble(1.0E-3),
	                                                            new FullScaleQualifiedDouble(0.01),   new FullScaleQualifiedDouble(0.1),
	                                                            new FullScaleQualifiedDouble(1.0) };

        /// <summary>
        /// Returns the static array itself, so every caller gets the same instance and writing to
        /// one of its elements would change it for all callers.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalISources()
        {
            return typicalISources;
        }

        /// <summary>
        /// Eleven preset source voltages from -200 to 200 V, symmetric around zero. Between ±100
        /// and zero they step by decades, so 2, 20 and 40 V, although they are range limits, are
        /// not among them.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalVSources =
	                                                          { new FullScaleQualifiedDouble(-200.0),
	                                                            new FullScaleQualifiedDouble(-100.0), new FullScaleQualifiedDouble(-10.0),
	                                                            new FullScaleQualifiedDouble(-1.0),   new FullScaleQualifiedDouble(-0.1),
	                                                            new FullScaleQualifiedDouble(0.0),
	                                                            new FullScaleQualifiedDouble(0.1),    new FullScaleQualifiedDouble(1.0),
	                                                            new FullScaleQualifiedDouble(10.0),   new FullScaleQualifiedDouble(100.0),
	                                                            new FullScaleQualifiedDouble(200.0) };

        /// <summary>
        /// Shares one array across callers, like GetTypicalISources.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalVSources()
        {
            return typicalVSources;
        }

        /// <summary>
        /// Compliance presets are zero or positive only: zero, then decades from 1.0E-6 to 1.0,
        /// eight entries.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalICompliances =
	                                                          { new FullScaleQualifiedDouble(0.0),
	                                                            new FullScaleQualifiedDouble(1.0E-6), new FullScaleQualifiedDouble(1.0E-5),
	                                                            new FullScaleQualifiedDouble(1.0E-4), new FullScaleQualifiedDouble(1.0E-3),
	                                                            new FullScaleQualifiedDouble(1.0E-2), new FullScaleQualifiedDouble(1.0E-1),
	                                                            new FullScaleQualifiedDouble(1.0) };

        /// <summary>
        /// Returns the shared static array without copying it.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalICompliances()
        {
            return typicalICompliances;
        }

        /// <summary>
        /// Six voltage compliance presets: zero, decades from 0.1 to 100, then 200 to reach the top
        /// voltage range.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalVCompliances =
	                                                          { new FullScaleQualifiedDouble(0.0),
	                                                            new FullScaleQualifiedDouble(0.1),  new FullScaleQualifiedDouble(1.0),
	                                                            new FullScaleQualifiedDouble(10.0), new FullScaleQualifiedDouble(100.0),
	                                                            new FullScaleQualifiedDouble(200.0) };

        /// <summary>
        /// Returns the shared static array without copying it.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalVCompliances()
        {
            return typicalVCompliances;
        }

        /// <summary>
        /// The first entry comes from the inherited CreatePowerComplianceOff, not from a plain
        /// number. It runs once, during static field setup, and is followed by decades from 1.0E-3
        /// to 10.0 and then 14.0, the MaxPower value.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalPowerCompliances =
                                                          { CreatePowerComplianceOff(),
	                                                        new FullScaleQualifiedDouble(1.0E-3), new FullScaleQualifiedDouble(1.0E-2),
	                                                        new FullScaleQualifiedDouble(1.0E-1), new FullScaleQualifiedDouble(1.0),
	                                                        new FullScaleQualifiedDouble(10.0),   new FullScaleQualifiedDouble(14.0) };

        /// <summary>
        /// Callers receive the same array instance, with the off entry at index 0.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalPowerCompliances()
        {
            return typicalPowerCompliances;
        }
	}
}
