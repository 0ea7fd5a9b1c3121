using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;

namespace Primitives.Tests
{
	public class MonitorTests
	{
		private static object[] Decoded(IQualifiedDouble q)
		{
			ValidityQualifier validity = ((QualifiedDouble)q).Validity;
			return new object[] { Math.Round(q.Value, 12), q.Resolution, validity.Valid, validity.Description };
		}

		// Set up: SMU1 forces 1 V; SMU2 forces 2 mA into 1 kOhm with a 1 V compliance, so it clips.
		private static MultiChannelBiasSetup Bias(Bench bench, double iCompliance)
		{
			MultiChannelBiasSetup bias = bench.Bias(iCompliance, 1);
			bias.SetUp();
			bias.ThrowOnError();
			return bias;
		}

		[Fact]
		public void J16_MonitorSetup_SendsRangingAndDecodesWhatTheInstrumentMeasured()
		{
			using (Bench bench = Bench.Open4156C())
			{
				Bias(bench, 0.01);
				IvSweepTimingSetup timing = new IvSweepTimingSetup(bench.Context);
				timing.HoldTime = new QualifiedDouble(0.1);
				timing.SetUp();
				IvSweepMonitorSetup monitor = bench.Monitor("I1", "V2");
				monitor.TimeStampName = "Time";
				SmuIMonitorSetup im = ((SmuIvMonitorSetup)monitor.Sequence[0]).IMonitor;
				im.Ranging = SmuImRanging.Im10mALimitedAuto;
				im.RangeRating = SmuRanging.IRating.Ceiling;
				im.RangeRatingCoeffValue = 70;
				((SmuIvMonitorSetup)monitor.Sequence[1]).VMonitor.Ranging = SmuVmRanging.Vm20VFixed;
				bench.Sent.Clear();

				List<IQualifiedDouble[]> rows = bench.Measure(monitor);

				Assert.Equal(new[] { "CMM 1,1", "RI 1,18", "RM 1,2,70", "CMM 2,2", "RV 2,-12", "MM 2,1,2", "FMT 3,0", "TSC 1", "TSR" }, bench.Sent.GetRange(0, 9));
				Assert.Equal(new[] { "BC", "XE", "RMD? 1", "RMD? 1", "RMD? 1", "RMD? 1" }, bench.Sent.GetRange(bench.Sent.Count - 6, 6));
				Assert.Single(rows);
				// Time stamp after the hold time; I1 = 1 V / 1 kOhm on the 10 mA range, another channel in compliance;
				// V2 clipped at its 1 V compliance, read on the fixed 20 V range.
				Assert.Equal(0.1, rows[0][0].Value, 9);
				Assert.Equal(new object[] { 1e-3, 1e-8, true, "T" }, Decoded(rows[0][1]));
				Assert.Equal(new object[] { 1.0, 2e-5, true, "C" }, Decoded(rows[0][2]));
			}
		}

		[Fact]
		public void J16_Reader_MarksAReadingBeyondAFixedRangeInvalid()
		{
			using (Bench bench = Bench.Open4156C())
			{
				Bias(bench, 0.01);
				IvSweepMonitorSetup monitor = bench.Monitor("I1");
				((SmuIvMonitorSetup)monitor.Sequence[0]).IMonitor.Ranging = SmuImRanging.Im100uAFixed;

				IQualifiedDouble i1 = bench.Measure(monitor)[0][0];

				Assert.Equal("RI 1,-16", bench.Sent[bench.Sent.IndexOf("CMM 1,1") + 1]);
				Assert.True(double.IsNaN(i1.Value));
				Assert.Equal(new object[] { false, "VT" }, new object[] { ((QualifiedDouble)i1).Validity.Valid, ((QualifiedDouble)i1).Validity.Description });
			}
		}

		[Fact]
		public void J16_MonitorSetup_RefusesWhatTheUnitCannotMeasure()
		{
			using (Bench bench = Bench.Open4155C())
			{
				IvSweepMonitorSetup monitor = bench.Monitor("I1");
				SmuIMonitorSetup im = ((SmuIvMonitorSetup)monitor.Sequence[0]).IMonitor;
				Assert.Throws<SmuImRangeOutOfOptionsException>(() => im.RangeBoundary = SmuRanging.IBoundary.FindInSet("10pA"));
				monitor.SelectData(new DatumDescriptorSet());
				Assert.Throws<IvStaircaseSweepMonitoringException>(() => monitor.SetUp());
			}
		}

		// FixUp narrows a fixed or limited-auto I range to the compliance's; at or below 100 pA an MPSMU goes auto.
		[Theory]
		[InlineData(false, 1e-3, false, "100mA", "RI 1,-17", 1e-9)]
		[InlineData(false, 1e-3, true, "100mA", "RI 1,17", 1e-9)]
		[InlineData(true, 1e-10, false, "10mA", "RI 1,0", 1e-15)]
		public void J16_CurrentComplianceTable_FixUpClipsTheImRange(bool mpSmu, double compliance, bool limited, string boundary, string ri, double resolution)
		{
			using (Bench bench = mpSmu ? Bench.Open4155C() : Bench.Open4156C())
			{
				MultiChannelBiasSetup bias = Bias(bench, compliance);
				CurrentComplianceTable table = new CurrentComplianceTable();
				bias.CollectCurrentCompliance(table);
				IvSweepMonitorSetup monitor = bench.Monitor("I1");
				SmuIMonitorSetup im = ((SmuIvMonitorSetup)monitor.Sequence[0]).IMonitor;
				im.RangeBoundary = SmuRanging.IBoundary.FindInSet(boundary);
				im.RangingMode = limited ? SmuRanging.Mode.LimitedAuto : SmuRanging.Mode.Fixed;
				bench.Sent.Clear();

				IQualifiedDouble i1 = bench.Measure(monitor, () => monitor.FixUpImRanging(table))[0][0];

				Assert.Equal(ri, bench.Sent[bench.Sent.IndexOf("TSR") + 1]);
				Assert.Equal(compliance, i1.Value, compliance * 1e-9);
				Assert.Equal(resolution, i1.Resolution, resolution * 1e-9);
			}
		}

		[Fact]
		public void J17_InternalTrigger_SendsXeAndAbortSendsAb()
		{
			using (Bench bench = Bench.Open4156C())
			{
				InternalTrigger trigger = new InternalTrigger(bench.Context);
				trigger.Trigger();
				Assert.Equal(new[] { "BC", "XE" }, bench.Sent);
				// The instrument ran XE and refused it: no measurement mode was set.
				Assert.Equal(150, Assert.Throws<GenericSetupException>(() => trigger.ThrowOnError()).Code);
				bench.Sent.Clear();
				trigger.Abort();
				Assert.Equal(new[] { "AB" }, bench.Sent);
			}
		}
	}
}
