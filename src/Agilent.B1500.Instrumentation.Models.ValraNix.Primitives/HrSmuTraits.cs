/*
 * Supplies the fixed device characteristics of a high-resolution SMU by overriding the members of
 * SmuTraits. The static constructor builds every ranging set, resolution table, range map, power
 * limit table and list of typical values once for the type. The properties and Get/Create methods
 * then either return these shared objects directly or pass them to the inherited search helpers,
 * so all instances report identical data. Pulsed current sourcing differs from normal sourcing
 * only in its ranging set and resolution table, while both use the same range map. The returned
 * arrays are the static instances themselves, so a caller that writes into one changes it for
 * every other user of HrSmuTraits.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using Service = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Intrinsics = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

    /// <summary>
    /// Provides device characteristics for High Resolution SMU.
    /// </summary>
    public class HrSmuTraits : SmuTraits
    {
        /// <summary>
        /// Single qualifier shared by all instances; the Qualifier property returns it through the
        /// base SmuQualifier type.
        /// </summary>
        private static readonly Service.HrSmuQualifier qualifier;

        /// <summary>
        /// Current-source rangings offered in normal mode: auto plus one limited-auto choice per
        /// decade from 10 pA to 100 mA, with no fixed choices.
        /// </summary>
        private static readonly Intrinsics.SmuIsRangingSet isRangings;

        /// <summary>
        /// Rows of [absolute maximum, resolution], ordered from the smallest range to the largest;
        /// used only by CreateAutoRangingIsValue.
        /// </summary>
        private static readonly ResolutionTable isResolutionTable;

        /// <summary>
        /// Pulsed counterpart of isRangings, which starts at the 10 nA decade instead of 10 pA.
        /// </summary>
        private static readonly Intrinsics.SmuIsRangingSet pulsedIsRangings;

        /// <summary>
        /// Pulsed counterpart of isResolutionTable whose rows begin at 10 nA, matching
        /// pulsedIsRangings.
        /// </summary>
        private static readonly ResolutionTable pulsedIsResolutionTable;

        private static readonly Intrinsics.SmuVsRangingSet vsRangings;

        private static readonly ResolutionTable vsResolutionTable;

        /// <summary>
        /// Unlike the source sets, both measurement sets also list fixed rangings next to the auto
        /// and limited-auto ones.
        /// </summary>
        private static readonly Intrinsics.SmuImRangingSet imRangings;

        private static readonly Intrinsics.SmuVmRangingSet vmRangings;

        /// <summary>
        /// Links each limited-auto current ranging to its range; it covers all eleven limited-auto
        /// values in isRangings, which include every one in pulsedIsRangings, so one map serves
        /// both GetIsRange and GetPulsedIsRange.
        /// </summary>
        private static readonly IsPair[] isRangeMap;

        /// <summary>
        /// Passed to SearchMaxVs and SearchMaxIs; the two arguments of each entry multiply to 2.0
        /// (20 × 0.100, 40 × 0.050, 100 × 0.020), the same value MaxPower returns.
        /// </summary>
        private static readonly PowerRange[] powerRanges;

        private static readonly IQualifiedDouble[] typicalISources;

        private static readonly IQualifiedDouble[] typicalVSources;

        private static readonly IQualifiedDouble[] typicalICompliances;

        private static readonly IQualifiedDouble[] typicalVCompliances;

        private static readonly IQualifiedDouble[] typicalPowerCompliances;

        /// <summary>
        /// Runs once, before the type is first used; every readonly field is assigned exactly once
        /// here, and none can be reassigned afterwards.
        /// </summary>
        static HrSmuTraits()
        {
            qualifier = new Service.HrSmuQualifier();

            // Twelve entries: IsAuto plus eleven limited-auto decades.
            isRangings = new Intrinsics.SmuIsRangingSet(
                Intrinsics.SmuIsRanging.IsAuto, Intrinsics.SmuIsRanging.Is10pALimitedAuto, Intrinsics.SmuIsRanging.Is100pALimitedAuto, Intrinsics.SmuIsRanging.Is1nALimitedAuto,
                Intrinsics.SmuIsRanging.Is10nALimitedAuto, Intrinsics.SmuIsRanging.Is100nALimitedAuto, Intrinsics.SmuIsRanging.Is1uALimitedAuto, Intrinsics.SmuIsRanging.Is10uALimitedAuto,
                Intrinsics.SmuIsRanging.Is100uALimitedAuto, Intrinsics.SmuIsRanging.Is1mALimitedAuto, Intrinsics.SmuIsRanging.Is10mALimitedAuto, Intrinsics.SmuIsRanging.Is100mALimitedAuto);

            // The top row uses Is100mAMax rather than a plain 100 mA range; isRangeMap pairs the
            // same value with Is100mALimitedAuto, so the two tables stay consistent.
            isResolutionTable = new ResolutionTable(
                    new double[][]{ 
                        new double[]{Intrinsics.SmuIsRange.Is10pA.AbsMaxValue, Intrinsics.SmuIsRange.Is10pA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is100pA.AbsMaxValue, Intrinsics.SmuIsRange.Is100pA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is1nA.AbsMaxValue, Intrinsics.SmuIsRange.Is1nA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is10nA.AbsMaxValue, Intrinsics.SmuIsRange.Is10nA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is100nA.AbsMaxValue, Intrinsics.SmuIsRange.Is100nA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is1uA.AbsMaxValue, Intrinsics.SmuIsRange.Is1uA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is10uA.AbsMaxValue, Intrinsics.SmuIsRange.Is10uA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is100uA.AbsMaxValue, Intrinsics.SmuIsRange.Is100uA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is1mA.AbsMaxValue, Intrinsics.SmuIsRange.Is1mA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is10mA.AbsMaxValue, Intrinsics.SmuIsRange.Is10mA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is100mAMax.AbsMaxValue, Intrinsics.SmuIsRange.Is100mAMax.Resolution},
                    }
                );

            // Drops the 10 pA, 100 pA and 1 nA limited-auto choices, leaving nine entries.
            pulsedIsRangings = new Intrinsics.SmuIsRangingSet(
                Intrinsics.SmuIsRanging.IsAuto, Intrinsics.SmuIsRanging.Is10nALimitedAuto, Intrinsics.SmuIsRanging.Is100nALimitedAuto,
                Intrinsics.SmuIsRanging.Is1uALimitedAuto, Intrinsics.SmuIsRanging.Is10uALimitedAuto, Intrinsics.SmuIsRanging.Is100uALimitedAuto,
                Intrinsics.SmuIsRanging.Is1mALimitedAuto, Intrinsics.SmuIsRanging.Is10mALimitedAuto, Intrinsics.SmuIsRanging.Is100mALimitedAuto
                );

            // Eight rows, from 10 nA to 100 mA, one for each limited-auto choice in
            // pulsedIsRangings.
            pulsedIsResolutionTable = new ResolutionTable(
                    new double[][]{ 
                        new double[]{Intrinsics.SmuIsRange.Is10nA.AbsMaxValue, Intrinsics.SmuIsRange.Is10nA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is100nA.AbsMaxValue, Intrinsics.SmuIsRange.Is100nA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is1uA.AbsMaxValue, Intrinsics.SmuIsRange.Is1uA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is10uA.AbsMaxValue, Intrinsics.SmuIsRange.Is10uA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is100uA.AbsMaxValue, Intrinsics.SmuIsRange.Is100uA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is1mA.AbsMaxValue, Intrinsics.SmuIsRange.Is1mA.Resolution}, 
                        new double[]{Intrinsics.SmuIsRange.Is10mA.AbsMaxValue, Intrinsics.SmuIsRange.Is10mA.Resolution},
                        new double[]{Intrinsics.SmuIsRange.Is100mAMax.AbsMaxValue, Intrinsics.SmuIsRange.Is100mAMax.Resolution},
                    }
                );


            // Auto plus limited-auto choices for the 2, 20, 40 and 100 V ranges, matching the four
            // rows of vsResolutionTable below.
            vsRangings = new Intrinsics.SmuVsRangingSet(
                Intrinsics.SmuVsRanging.VsAuto, Intrinsics.SmuVsRanging.Vs2VLimitedAuto, Intrinsics.SmuVsRanging.Vs20VLimitedAuto,
                Intrinsics.SmuVsRanging.Vs40VLimitedAuto, Intrinsics.SmuVsRanging.Vs100VLimitedAuto
                );

            vsResolutionTable = new ResolutionTable(
                    new double[][]{ 
                        new double[]{Intrinsics.SmuVsRange.Vs2V.AbsMaxValue, Intrinsics.SmuVsRange.Vs2V.Resolution}, 
                        new double[]{Intrinsics.SmuVsRange.Vs20V.AbsMaxValue, Intrinsics.SmuVsRange.Vs20V.Resolution},
                        new double[]{Intrinsics.SmuVsRange.Vs40V.AbsMaxValue, Intrinsics.SmuVsRange.Vs40V.Resolution}, 
                        new double[]{Intrinsics.SmuVsRange.Vs100V.AbsMaxValue, Intrinsics.SmuVsRange.Vs100V.Resolution}, 
                    }
                );


            // Twenty-three entries: ImAuto, eleven limited-auto and eleven fixed choices, each
            // spanning 10 pA to 100 mA.
            imRangings = new Intrinsics.SmuImRangingSet(
                Intrinsics.SmuImRanging.ImAuto, Intrinsics.SmuImRanging.Im10pALimitedAuto, Intrinsics.SmuImRanging.Im100pALimitedAuto, Intrinsics.SmuImRanging.Im1nALimitedAuto,
                Intrinsics.SmuImRanging.Im10nALimitedAuto, Intrinsics.SmuImRanging.Im100nALimitedAuto, Intrinsics.SmuImRanging.Im1uALimitedAuto, Intrinsics.SmuImRanging.Im10uALimitedAuto,
                Intrinsics.SmuImRanging.Im100uALimitedAuto, Intrinsics.SmuImRanging.Im1mALimitedAuto, Intrinsics.SmuImRanging.Im10mALimitedAuto, Intrinsics.SmuImRanging.Im100mALimitedAuto,
                Intrinsics.SmuImRanging.Im10pAFixed, Intrinsics.SmuImRanging.Im100pAFixed, Intrinsics.SmuImRanging.Im1nAFixed, Intrinsics.SmuImRanging.Im10nAFixed,
                Intrinsics.SmuImRanging.Im100nAFixed, Intrinsics.SmuImRanging.Im1uAFixed, Intrinsics.SmuImRanging.Im10uAFixed, Intrinsics.SmuImRanging.Im100uAFixed,
                Intrinsics.SmuImRanging.Im1mAFixed, Intrinsics.SmuImRanging.Im10mAFixed, Intrinsics.SmuImRanging.Im100mAFixed);

            // Nine entries: VmAuto, then limited-auto and fixed choices for the 2, 20, 40 and 100
            // V ranges.
            vmRangings = new Intrinsics.SmuVmRangingSet(
                Intrinsics.SmuVmRanging.VmAuto, Intrinsics.SmuVmRanging.Vm2VLimitedAuto, Intrinsics.SmuVmRanging.Vm20VLimitedAuto,
                Intrinsics.SmuVmRanging.Vm40VLimitedAuto, Intrinsics.SmuVmRanging.Vm100VLimitedAuto,
                Intrinsics.SmuVmRanging.Vm2VFixed, Intrinsics.SmuVmRanging.Vm20VFixed, Intrinsics.SmuVmRanging.Vm40VFixed,
                Intrinsics.SmuVmRanging.Vm100VFixed);

            isRangeMap = new IsPair[]{
                new IsPair(Intrinsics.SmuIsRanging.Is10pALimitedAuto, Intrinsics.SmuIsRange.Is10pA),
                new IsPair(Intrinsics.SmuIsRanging.Is100pALimitedAuto, Intrinsics.SmuIsRange.Is100pA),
                new IsPair(Intrinsics.SmuIsRanging.Is1nALimitedAuto, Intrinsics.SmuIsRange.Is1nA),
                new IsPair(Intrinsics.SmuIsRanging.Is10nALimitedAuto, Intrinsics.SmuIsRange.Is10nA),
                new IsPair(Intrinsics.SmuIsRanging.Is100nALimitedAuto, Intrinsics.SmuIsRange.Is100nA),
                new IsPair(Intrinsics.SmuIsRanging.Is1uALimitedAuto, Intrinsics.SmuIsRange.Is1uA),
                new IsPair(Intrinsics.SmuIsRanging.Is10uALimitedAuto, Intrinsics.SmuIsRange.Is10uA),
                new IsPair(Intrinsics.SmuIsRanging.Is100uALimitedAuto, Intrinsics.SmuIsRange.Is100uA),
                new IsPair(Intrinsics.SmuIsRanging.Is1mALimitedAuto, Intrinsics.SmuIsRange.Is1mA),
                new IsPair(Intrinsics.SmuIsRanging.Is10mALimitedAuto, Intrinsics.SmuIsRange.Is10mA),
                new IsPair(Intrinsics.SmuIsRanging.Is100mALimitedAuto, Intrinsics.SmuIsRange.Is100mAMax)
            };

            // Entries are listed with the first argument ascending and the second descending, so
            // the allowed current shrinks as the voltage bound grows.
            powerRanges = new PowerRange[]{
                new PowerRange(20.0, 0.100),
                new PowerRange(40.0, 0.050),
                new PowerRange(100.0, 0.020),
            };

            // Fifteen values in ascending order, mirrored around zero: ±100 nA through ±100 mA by
            // decades.
            typicalISources = new IQualifiedDouble[]{
                new FullScaleQualifiedDouble(-100E-03),
                new FullScaleQualifiedDouble(-10E-03),
                new FullScaleQualifiedDouble(-1E-03),
                new FullScaleQualifiedDouble(-100E-06),
                new FullScaleQualifiedDouble(-10E-06),
                new FullScaleQualifiedDouble(-1E-06),
                new FullScaleQualifiedDouble(-100E-09),
                new FullScaleQualifiedDouble(0.0),
                new FullScaleQualifiedDouble(100E-09),
                new FullScaleQualifiedDouble(1E-06),
                new FullScaleQualifiedDouble(10E-06),
                new FullScaleQualifiedDouble(100E-06),
                new FullScaleQualifiedDouble(1E-03),
                new FullScaleQualifiedDouble(10E-03),
                new FullScaleQualifiedDouble(100E-03),
            };

            // Nine values in ascending order, ±0.1 V through ±100 V by decades, plus zero.
            typicalVSources = new IQualifiedDouble[]{
                new FullScaleQualifiedDouble(-100),
                new FullScaleQualifiedDouble(-10),
                new FullScaleQualifiedDouble(-1),
                new FullScaleQualifiedDouble(-0.1),
                new FullScaleQualifiedDouble(0.0),
                new FullScaleQualifiedDouble(0.1),
                new FullScaleQualifiedDouble(1),
                new FullScaleQualifiedDouble(10),
                new FullScaleQualifiedDouble(100),
            };

            // Compliance lists hold zero and positive values only, unlike the signed source lists.
            typicalICompliances = new IQualifiedDouble[] { 
                new FullScaleQualifiedDouble(0.0),
                new FullScaleQualifiedDouble(100E-09),
                new FullScaleQualifiedDouble(1E-06),
                new FullScaleQualifiedDouble(10E-06),
                new FullScaleQualifiedDouble(100E-06),
                new FullScaleQualifiedDouble(1E-03),
                new FullScaleQualifiedDouble(10E-03),
                new FullScaleQualifiedDouble(100E-03), 
            };


            typicalVCompliances = new IQualifiedDouble[] { 
                new FullScaleQualifiedDouble(0.0),
                new FullScaleQualifiedDouble(0.1),
                new FullScaleQualifiedDouble(1),
                new FullScaleQualifiedDouble(10),
                new FullScaleQualifiedDouble(100)
            };

            // The first entry comes from the inherited CreatePowerComplianceOff rather than being
            // a number. The largest value, 2.0, equals MaxPower.
            typicalPowerCompliances = new IQualifiedDouble[] { 
                CreatePowerComplianceOff(),
                new FullScaleQualifiedDouble(1E-03),
                new FullScaleQualifiedDouble(10E-03),
                new FullScaleQualifiedDouble(100E-03),
                new FullScaleQualifiedDouble(1.0),
                new FullScaleQualifiedDouble(2.0)
            };

        }

        /// <summary>
        /// Returns the same static qualifier for every instance.
        /// </summary>
        public override Service.SmuQualifier Qualifier
        {
            get
            {
                return qualifier;
            }
        }

        public override Intrinsics.SmuIsRangingSet IsRangings
        {
            get
            {
                return isRangings;
            }
        }

        public override Intrinsics.SmuIsRangingSet PulsedIsRangings
        {
            get
            {
                return pulsedIsRangings;
            }
        }

        public override Intrinsics.SmuVsRangingSet VsRangings
        {
            get
            {
                return vsRangings;
            }
        }

        public override Intrinsics.SmuImRangingSet ImRangings
        {
            get
            {
                return imRangings;
            }
        }

        public override Intrinsics.SmuVmRangingSet VmRangings
        {
            get
            {
                return vmRangings;
            }
        }

        /// <summary>
        /// A constant 2.0 that agrees with the products in powerRanges and with the top typical
        /// power compliance.
        /// </summary>
        public override double MaxPower
        {
            get
            {
                return 2.0;
            }
        }

        /// <summary>
        /// Equal to the smallest non-off entry in typicalPowerCompliances (1E-03).
        /// </summary>
        public override double PowerResolution
        {
            get
            {
                return 1E-03;
            }
        }

        /// <summary>
        /// Selection is left to the inherited SearchIsRange, which receives the normal-mode ranging
        /// set and the shared range map.
        /// </summary>
        public override Intrinsics.SmuIsRange GetIsRange(Intrinsics.SmuIsRanging ranging, double source)
        {
            return SearchIsRange(isRangings, ranging, source, isRangeMap);
        }

        /// <summary>
        /// Same call as GetIsRange, except that it passes pulsedIsRangings, so only the nine pulsed
        /// choices are offered together with the shared map.
        /// </summary>
        public override Intrinsics.SmuIsRange GetPulsedIsRange(Intrinsics.SmuIsRanging ranging, double source)
        {
            return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
        }

        /// <summary>
        /// No map is passed here, unlike the current searches; SearchVsRange works from vsRangings
        /// alone.
        /// </summary>
        public override Intrinsics.SmuVsRange GetVsRange(Intrinsics.SmuVsRanging ranging, double source)
        {
            return SearchVsRange(vsRangings, ranging, source);
        }

        /// <summary>
        /// Looks up the voltage limit for a given source current in powerRanges; for example, 20 ×
        /// 0.100 = 40 × 0.050 = 2.0, so each row keeps the source within the same power.
        /// </summary>
        public override double GetMaxVsFor(double isrc)
        {
            return SearchMaxVs(powerRanges, isrc);
        }

        /// <summary>
        /// Inverse lookup of GetMaxVsFor over the same powerRanges table.
        /// </summary>
        public override double GetMaxIsFor(double vsrc)
        {
            return SearchMaxIs(powerRanges, vsrc);
        }

        /// <summary>
        /// Wraps the value together with isResolutionTable, so its resolution follows the range
        /// that the table selects for it.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }

        /// <summary>
        /// Uses the pulsed table, whose lowest row is 10 nA, so a small value falls under the 10 nA
        /// row instead of a pA range.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }

        /// <summary>
        /// Wraps the value together with vsResolutionTable, the voltage counterpart of the current
        /// tables.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingVsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }

        /// <summary>
        /// Returns the static array itself, so callers should treat it as read-only; the same
        /// applies to the other GetTypical methods.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalISources()
        {
            return typicalISources;
        }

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
    }
}
