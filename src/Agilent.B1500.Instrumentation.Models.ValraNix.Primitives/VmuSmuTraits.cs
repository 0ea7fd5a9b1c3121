using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Qd = Agilent.B1500.DataModels.IQualifiedDouble;
using Fsqd = Agilent.B1500.DataModels.FullScaleQualifiedDouble;

using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using At = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuIsRange;
using Irs = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuIsRangingSet;
using Vrs = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuVsRangingSet;
using Imrs = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuImRangingSet;
using Vmrs = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuVmRangingSet;
using Air = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuIsRanging;
using Avr = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuVsRanging;
using Amr = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuImRanging;
using Avmr = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SmuVmRanging;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class VmuSmuTraits : SmuTraits
	{
		static readonly VmuQualifier qualifier = new VmuQualifier();
		public override SmuQualifier Qualifier
		{
			get { return qualifier; }
		}
		static readonly SmuIsRangingSet isRangings = new Irs(new Air[] { Air.IsAuto,
															  Air.Is10pALimitedAuto,
															  Air.Is100pALimitedAuto,
															  Air.Is1nALimitedAuto,
															  Air.Is10nALimitedAuto,
															  Air.Is100nALimitedAuto,
															  Air.Is1uALimitedAuto,
															  Air.Is10uALimitedAuto,
															  Air.Is100uALimitedAuto,
															  Air.Is1mALimitedAuto,
															  Air.Is10mALimitedAuto,
															  Air.Is100mALimitedAuto,
															  Air.Is1ALimitedAuto, });
		public override SmuIsRangingSet IsRangings
		{
			get { return isRangings; }
		}
		static readonly ResolutionTable isResolutionTable = new ResolutionTable(new double[][]
		{
			new double[] { At.Is10pA.AbsMaxValue, At.Is10pA.Resolution },
			new double[] { At.Is100pA.AbsMaxValue, At.Is100pA.Resolution },
			new double[] { At.Is1nA.AbsMaxValue, At.Is1nA.Resolution },
			new double[] { At.Is10nA.AbsMaxValue, At.Is10nA.Resolution },
			new double[] { At.Is100nA.AbsMaxValue, At.Is100nA.Resolution },
			new double[] { At.Is1uA.AbsMaxValue, At.Is1uA.Resolution },
			new double[] { At.Is10uA.AbsMaxValue, At.Is10uA.Resolution },
			new double[] { At.Is100uA.AbsMaxValue, At.Is100uA.Resolution },
			new double[] { At.Is1mA.AbsMaxValue, At.Is1mA.Resolution },
			new double[] { At.Is10mA.AbsMaxValue, At.Is10mA.Resolution },
			new double[] { At.Is100mA.AbsMaxValue, At.Is100mA.Resolution },
			new double[] { At.Is1AMax.AbsMaxValue, At.Is1AMax.Resolution },
		});

		static readonly SmuIsRangingSet pulsedIsRangings = new Irs(new Air[] { Air.IsAuto,
															        Air.Is10nALimitedAuto,
															        Air.Is100nALimitedAuto,
															        Air.Is1uALimitedAuto,
															        Air.Is10uALimitedAuto,
															        Air.Is100uALimitedAuto,
															        Air.Is1mALimitedAuto,
															        Air.Is10mALimitedAuto,
															        Air.Is100mALimitedAuto,
															        Air.Is1ALimitedAuto, });
		public override SmuIsRangingSet PulsedIsRangings
		{
			get { return pulsedIsRangings; }
		}

		static readonly ResolutionTable pulsedIsResolutionTable = new ResolutionTable(new double[][]
		{
			new double[] { At.Is10nA.AbsMaxValue, At.Is10nA.Resolution },
			new double[] { At.Is100nA.AbsMaxValue, At.Is100nA.Resolution },
			new double[] { At.Is1uA.AbsMaxValue, At.Is1uA.Resolution },
			new double[] { At.Is10uA.AbsMaxValue, At.Is10uA.Resolution },
			new double[] { At.Is100uA.AbsMaxValue, At.Is100uA.Resolution },
			new double[] { At.Is1mA.AbsMaxValue, At.Is1mA.Resolution },
			new double[] { At.Is10mA.AbsMaxValue, At.Is10mA.Resolution },
			new double[] { At.Is100mAMax.AbsMaxValue, At.Is100mAMax.Resolution },
		});

		static readonly SmuVsRangingSet vsRangings = new Vrs(new Avr[] { Avr.VsAuto,
															   Avr.Vs2VLimitedAuto,
															   Avr.Vs20VLimitedAuto, });
		public override SmuVsRangingSet VsRangings
		{
			get { return vsRangings; }
		}
		static readonly ResolutionTable vsResolutionTable = new ResolutionTable(new double[][]
		{
			new double[] { SmuVsRange.Vs2V.AbsMaxValue, SmuVsRange.Vs2V.Resolution },
			new double[] { SmuVsRange.Vs20V.AbsMaxValue, SmuVsRange.Vs20V.Resolution },
		});

		static readonly SmuImRangingSet imRangings = new Imrs(new Amr [] { Amr.ImAuto,
																Amr.Im10pALimitedAuto,
																Amr.Im100pALimitedAuto,
																Amr.Im1nALimitedAuto,
																Amr.Im10nALimitedAuto,
																Amr.Im100nALimitedAuto,
																Amr.Im1uALimitedAuto,
																Amr.Im10uALimitedAuto,
																Amr.Im100uALimitedAuto,
																Amr.Im1mALimitedAuto,
																Amr.Im10mALimitedAuto,
																Amr.Im100mALimitedAuto,
																Amr.Im1ALimitedAuto,
																Amr.Im10pAFixed,
																Amr.Im100pAFixed,
																Amr.Im1nAFixed,
																Amr.Im10nAFixed,
																Amr.Im100nAFixed,
																Amr.Im1uAFixed,
																Amr.Im10uAFixed,
																Amr.Im100uAFixed,
																Amr.Im1mAFixed,
																Amr.Im10mAFixed,
																Amr.Im100mAFixed,
																Amr.Im1AFixed, });
		public override SmuImRangingSet ImRangings
		{
			get { return imRangings; }
		}
		static readonly SmuVmRangingSet vmRangings = new Vmrs(new Avmr[] { Avmr.VmAuto,
																 Avmr.Vm2VLimitedAuto,
																 Avmr.Vm20VLimitedAuto,
																 Avmr.Vm2VFixed,
																 Avmr.Vm20VFixed, });
		public override SmuVmRangingSet VmRangings
		{
			get { return vmRangings; }
		}
		static readonly IsPair[] isRangeMap =
		{
			new IsPair(Air.Is10pALimitedAuto, At.Is10pA),
			new IsPair(Air.Is100pALimitedAuto, At.Is100pA),
			new IsPair(Air.Is1nALimitedAuto, At.Is1nA),
			new IsPair(Air.Is10nALimitedAuto, At.Is10nA),
			new IsPair(Air.Is100nALimitedAuto, At.Is100nA),
			new IsPair(Air.Is1uALimitedAuto, At.Is1uA),
			new IsPair(Air.Is10uALimitedAuto, At.Is10uA),
			new IsPair(Air.Is100uALimitedAuto, At.Is100uA),
			new IsPair(Air.Is1mALimitedAuto, At.Is1mA),
			new IsPair(Air.Is10mALimitedAuto, At.Is10mA),
			new IsPair(Air.Is100mALimitedAuto, At.Is100mA),
			new IsPair(Air.Is1ALimitedAuto, At.Is1AMax),
		};
		public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
		{
			return SearchIsRange(isRangings, ranging, source, isRangeMap);
		}
		public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
		{
			return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
		}
		public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
		{
			return SearchVsRange(vsRangings, ranging, source);
		}

		static readonly double absISource = 100e-15;	// (A)
		static readonly double absVCompliance = 20.0;	// (V)
		static readonly PowerRange[] powerRanges =
		{
			new PowerRange(absVCompliance, absISource),
		};
		public override double MaxPower
		{
			get { return 14.0; }
		}
		public override double PowerResolution
		{
			get { return 0.001; }
		}
		public override double GetMaxVsFor(double isrc)
		{
			return SearchMaxVs(powerRanges, isrc);
		}
		public override double GetMaxIsFor(double vsrc)
		{
			return SearchMaxIs(powerRanges, vsrc);
		}
		public override Qd CreateAutoRangingIsValue(double value)
		{
			return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
		}
		public override Qd CreateAutoRangingPulsedIsValue(double value)
		{
			return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
		}
		public override Qd CreateAutoRangingVsValue(double value)
		{
			return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
		}
		static readonly Qd[] typicalISources = new Qd[] {
			new Fsqd(-100e-15),
			new Fsqd(100e-15),
		};
		public override Qd[] GetTypicalISources()
		{
			return typicalISources;
		}
		static readonly Qd[] typicalVCompliances = new Qd[] {
			new Fsqd(20.0),
		};
		public override Qd[] GetTypicalVCompliances()
		{
			return typicalVCompliances;
		}
		static readonly Qd[] typicalVSources = new Qd[] {
			new Fsqd(-200.0),
			new Fsqd(-100.0),
			new Fsqd(-10.0),
			new Fsqd(-1.0),
			new Fsqd(-0.1),
			new Fsqd(0.0),
			new Fsqd(0.1),
			new Fsqd(1.0),
			new Fsqd(10.0),
			new Fsqd(100.0),
			new Fsqd(200.0),
		};
		public override Qd[] GetTypicalVSources()
		{
			return typicalVSources;
		}
		static readonly Qd[] typicalICompliances = new Qd[] {
			new Fsqd(0),
			new Fsqd(100e-9),
			new Fsqd(1e-6),
			new Fsqd(10e-6),
			new Fsqd(100e-6),
			new Fsqd(1e-3),
			new Fsqd(10e-3),
			new Fsqd(100e-3),
			new Fsqd(1.0),
		};
		public override Qd[] GetTypicalICompliances()
		{
			return typicalICompliances;
		}
		static readonly Qd[] typicalPowerCompliances = new Qd[] {
			CreatePowerComplianceOff(),
			new Fsqd(0.001),
			new Fsqd(0.01),
			new Fsqd(0.1),
			new Fsqd(1),
			new Fsqd(4),
			new Fsqd(10),
			new Fsqd(14),
		};
		public override Qd[] GetTypicalPowerCompliances()
		{
			return typicalPowerCompliances;
		}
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
