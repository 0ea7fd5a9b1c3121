using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	// Staircase sweeps (primary, synchronous, secondary, timing) on the 4156C's 1 kOhm loads:
	// SMU1 sweeps, SMU2 follows, SMU3 steps.
	public class SweepTests
	{
		private const double Load = 1000.0;

		[Fact]
		public void J10_PrimaryVSweep_InstrumentForcesEachPointAndSourceDataFollowIt()
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				SmuPrimaryVSweepSetup sweep = source.Primary.VSweep;
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				sweep.Start = new QualifiedDouble(0);
				sweep.Stop = new QualifiedDouble(2);
				sweep.StepWidth = new QualifiedDouble(0.5);
				sweep.Compliance = new QualifiedDouble(0.01);
				source.SetUp();

				Assert.Equal(new[] { "WV 1,1,0,0,2,5,0.01", "WM 1,1" }, bench.Sent.ToArray());
				Dictionary<string, List<IQualifiedDouble>> data = Measure(bench, source, "I1");
				Assert.Equal(new[] { 0, 0.5, 1, 1.5, 2 }, data["V1"].ConvertAll(q => q.Value));
				Follows(data["V1"], data["I1"], 1 / Load);
			}
		}

		[Theory]
		[InlineData(false, "LINEAR", true, 0, 1, 0.25, 0.01, "WV 1,3,0,0,1,5,0.01", 10)]
		[InlineData(false, "LOG10", false, 0.01, 1, 0, 0.01, "WV 1,2,0,0.01,1,21,0.01", 21)]
		[InlineData(true, "LINEAR", false, 0, 0.002, 0.0005, 5, "WI 1,1,0,0,0.002,5,5", 5)]
		[InlineData(true, "LOG10", true, 1e-6, 1e-3, 0, 5, "WI 1,4,0,1E-06,0.001,31,5", 62)]
		public void J10_PrimarySweep_ScaleAndLocusReachTheInstrumentAndTheSourceData(bool current, string scale, bool twoWay, double start, double stop, double width, double compliance, string command, int points)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				source.Primary.Effective = current ? PrimaryIvSweepSetup.SetupSwitch.ISweep : PrimaryIvSweepSetup.SetupSwitch.VSweep;
				SmuPrimarySweepSetup sweep = source.Primary.Sweep;
				sweep.Scale = DescriptorFinder.Find(scale, SweepScale.Set);
				sweep.Locus = twoWay ? SweepMode.DoubleLocus : SweepMode.SingleLocus;
				sweep.Start = new QualifiedDouble(start);
				sweep.Stop = new QualifiedDouble(stop);
				sweep.StepWidth = new QualifiedDouble(width);
				sweep.Compliance = new QualifiedDouble(compliance);
				source.SetUp();

				Assert.Equal(command, bench.Sent[0]);
				Assert.Equal(points, sweep.SampleCount);
				Assert.Equal(twoWay ? points / 2 : points, sweep.StepCount.Value);
				Assert.Equal(width > 0 ? width : double.NaN, sweep.StepWidth.Value, 12);
				Dictionary<string, List<IQualifiedDouble>> data = Measure(bench, source, current ? "V1" : "I1");
				List<IQualifiedDouble> forced = data[current ? "I1" : "V1"];
				Assert.Equal(points, forced.Count);
				Assert.Equal(start, forced[0].Value, 12);
				Assert.Equal(stop, forced[twoWay ? points / 2 : points - 1].Value, 12);
				Assert.Equal(twoWay ? start : stop, forced[points - 1].Value, 12);
				Follows(forced, data[current ? "V1" : "I1"], current ? Load : 1 / Load);
			}
		}

		// A compliance (or power compliance, which forces the stop on) ends the sweep at the first point that reaches it.
		[Theory]
		[InlineData(0.0, "WV 1,1,0,0,5,6,0.002", "WM 2,2", 4, 0.002)]
		[InlineData(0.001, "WV 1,1,0,0,5,6,0.01,0.001", "WM 2,1", 3, 0.0005)]
		public void J10_StopConditionPowerComplianceAndPostOutput_ReachWmAndStopTheSweep(double power, string wv, string wm, int points, double lastCurrent)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				SmuPrimaryVSweepSetup sweep = source.Primary.VSweep;
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				sweep.Stop = new QualifiedDouble(5);
				sweep.StepWidth = new QualifiedDouble(1);
				sweep.Compliance = new QualifiedDouble(power > 0 ? 0.01 : 0.002);
				sweep.PowerCompliance = new QualifiedDouble(power);
				if (power == 0)
				{
					source.Primary.StopCondition = SweepStopCriterion.StopAnyAbnormal;
					source.Primary.PostOutput = PostSweepOutput.StopValue;
				}
				source.SetUp();

				Assert.Equal(new[] { wv, wm }, bench.Sent.ToArray());
				Assert.Equal(SweepStopCriterion.StopAnyAbnormal, source.Primary.StopCondition);
				List<IQualifiedDouble> current = Measure(bench, source, "I1")["I1"];
				Assert.Equal(points, current.Count);
				Assert.Equal(lastCurrent, current[points - 1].Value, 9);
			}
		}

		[Fact]
		public void J10_SweepValuesOutsideTheUnit_RefusedWithLibraryExceptions()
		{
			using (Bench bench = Bench.Open4156C())
			{
				PrimaryIvSweepSetup primary = bench.SweepSource().Primary;
				Assert.Throws<SmuVSrcOutOfRangeException>(() => primary.VSweep.Stop = new QualifiedDouble(150));
				Assert.Throws<SmuICmpOutOfRangeException>(() => primary.VSweep.Compliance = new QualifiedDouble(0.2));
				Assert.Throws<SmuPwrCmpOutOfRangeException>(() => primary.VSweep.PowerCompliance = new QualifiedDouble(5));
				Assert.Throws<SmuISrcOutOfRangeException>(() => primary.ISweep.Start = new QualifiedDouble(0.2));
				Assert.Throws<SmuVCmpOutOfRangeException>(() => primary.ISweep.Compliance = new QualifiedDouble(200));
				Assert.Throws<SmuSweepStopConditionOutOfOptionsException>(() => primary.StopCondition = new Descriptor("NEVER"));
				Assert.Throws<PostOutputOutOfOptionsException>(() => primary.PostOutput = new Descriptor("MIDDLE"));
			}
		}

		[Fact]
		public void J10_SetUp_RefusesSweepsTheInstrumentCannotRun()
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				SmuPrimaryVSweepSetup sweep = source.Primary.VSweep;
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				sweep.Stop = new QualifiedDouble(100);
				Assert.Throws<SmuICmpOutOfPowerRangeException>(() => source.SetUp());
				sweep.Stop = new QualifiedDouble(0.01);
				sweep.StepWidth = new QualifiedDouble(1e-5);
				Assert.Throws<TooSmallStepWidthForPrimarySweepException>(() => source.SetUp());
				sweep.Scale = SweepScale.Log10;
				sweep.Start = new QualifiedDouble(-0.01);
				Assert.Throws<SmuLogSweepPolarityException>(() => source.SetUp());
				Assert.DoesNotContain(bench.Sent, s => s.StartsWith("WV"));

				sweep.Scale = SweepScale.Linear;
				sweep.Start = new QualifiedDouble(0);
				sweep.Stop = new QualifiedDouble(1);
				sweep.StepWidth = new QualifiedDouble(0.001);
				source.Secondary.VSweep.Enabled = true;
				source.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.VSweep;
				source.Secondary.VSweep.Count = 129;
				Assert.Throws<IvtSamplingMonitoringTotalOutOfRangeException>(() => source.SetUp());
			}
		}

		[Theory]
		[InlineData(false, "WSV 2,0,0.5,4.5,0.02,0.1", "WSV 2,0,1,5,0.02,0.1")]
		[InlineData(true, "WSI 2,0,0.0001,0.0016,5", "WSI 2,0,0.0002,0.0017,5")]
		public void J11_SynchronousSweep_FollowsOffsetPlusRatioTimesThePrimary(bool current, string command, string copied)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				source.Primary.Effective = current ? PrimaryIvSweepSetup.SetupSwitch.ISweep : PrimaryIvSweepSetup.SetupSwitch.VSweep;
				SmuPrimarySweepSetup sweep = source.Primary.Sweep;
				sweep.Stop = new QualifiedDouble(current ? 0.003 : 2);
				sweep.StepWidth = new QualifiedDouble(current ? 0.001 : 0.5);
				sweep.Compliance = new QualifiedDouble(current ? 5 : 0.01);
				SmuSynchronousSweepSetup sync = sweep.Synchronous;
				sync.Enabled = true;
				sync.SmuDscr = bench.Smu(1);
				sync.Offset = new QualifiedDouble(current ? 1e-4 : 0.5);
				sync.Ratio = new QualifiedDouble(current ? 0.5 : 2);
				sync.Compliance = new QualifiedDouble(current ? 5 : 0.02);
				if (!current)
				{
					sync.PowerCompliance = new QualifiedDouble(0.1);
				}
				source.SetUp();

				Assert.Equal(command, bench.Sent[1]);
				Assert.Equal(current ? "WM 1,1" : "WM 2,1", bench.Sent[2]);
				Dictionary<string, List<IQualifiedDouble>> data = Measure(bench, source, current ? "V1" : "I1", current ? "V2" : "I2");
				string primary = current ? "I1" : "V1", follower = current ? "I2" : "V2";
				for (int k = 0; k < data[primary].Count; k++)
				{
					Assert.Equal(sync.Offset.Value + sync.Ratio.Value * data[primary][k].Value, data[follower][k].Value, 12);
				}
				Follows(data[follower], data[current ? "V2" : "I2"], current ? Load : 1 / Load);

				// A copy's synchronous settings drive the copy's sweep.
				SmuPrimarySweepSetup copy = (SmuPrimarySweepSetup)sweep.Clone();
				copy.Synchronous.Offset = new QualifiedDouble(current ? 2e-4 : 1);
				bench.Sent.Clear();
				copy.SetUp();
				Assert.Equal(copied, bench.Sent[1]);
			}
		}

		[Fact]
		public void J11_SynchronousValuesOutsideTheUnit_RefusedWithLibraryExceptions()
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				SmuSynchronousSweepSetup sync = source.Primary.ISweep.Synchronous;
				sync.SmuDscr = bench.Smu(1);
				sync.Enabled = true;
				Assert.Throws<SmuVCmpOutOfRangeException>(() => sync.Compliance = new QualifiedDouble(200));
				Assert.Throws<SmuPwrCmpOutOfRangeException>(() => sync.PowerCompliance = new QualifiedDouble(5));
				source.Primary.ISweep.Stop = new QualifiedDouble(0.01);
				sync.Ratio = new QualifiedDouble(20);
				Assert.Throws<SmuISrcOutOfRangeException>(() => source.SetUp());
				Assert.Empty(bench.Sent);
			}
		}

		[Theory]
		[InlineData(false, "DV 3,0,{0},0.01")]
		[InlineData(true, "DI 3,0,{0},5")]
		public void J12_SecondarySweep_StepsTheOuterValueBeforeEachTrigger(bool current, string command)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				SmuPrimaryVSweepSetup sweep = source.Primary.VSweep;
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				sweep.Stop = new QualifiedDouble(1);
				sweep.StepWidth = new QualifiedDouble(0.5);
				sweep.Compliance = new QualifiedDouble(0.01);
				source.Secondary.Effective = current ? SecondaryIvSweepSetup.SetupSwitch.ISweep : SecondaryIvSweepSetup.SetupSwitch.VSweep;
				SmuSecondarySweepSetup outer = source.Secondary.Sweep;
				outer.Enabled = true;
				outer.Start = new QualifiedDouble(current ? 0.001 : 1);
				outer.StepWidth = new QualifiedDouble(current ? 0.0005 : 0.5);
				outer.Count = 3;
				outer.Compliance = new QualifiedDouble(current ? 5 : 0.01);
				source.SetUp();

				Dictionary<string, List<IQualifiedDouble>> data = Measure(bench, source, "I1", current ? "V3" : "I3");
				string stepped = current ? "I3" : "V3";
				for (int k = 0; k < 9; k++)
				{
					double value = outer.Start.Value + k / 3 * outer.StepWidth.Value;
					Assert.Equal(value, data[stepped][k].Value, 12);
					Assert.Contains(string.Format(System.Globalization.CultureInfo.InvariantCulture, command, value), bench.Sent);
				}
				Follows(data[stepped], data[current ? "V3" : "I3"], current ? Load : 1 / Load);
				Follows(data["V1"], data["I1"], 1 / Load);
				Assert.Throws<ArgumentOutOfRangeException>(() => outer.Step(3));
			}
		}

		[Fact]
		public void J12_SecondaryValuesOutsideTheUnit_RefusedWithLibraryExceptions()
		{
			using (Bench bench = Bench.Open4156C())
			{
				SecondaryIvSweepSetup secondary = bench.SweepSource().Secondary;
				Assert.Throws<SmuVSrcOutOfRangeException>(() => secondary.VSweep.Start = new QualifiedDouble(150));
				Assert.Throws<SmuVSrcOutOfRangeException>(() => secondary.VSweep.StepWidth = new QualifiedDouble(30));
				Assert.Throws<SmuICmpOutOfRangeException>(() => secondary.VSweep.Compliance = new QualifiedDouble(0.2));
				Assert.Throws<SmuISrcOutOfRangeException>(() => secondary.ISweep.Start = new QualifiedDouble(0.2));
				Assert.Throws<SmuVCmpOutOfRangeException>(() => secondary.ISweep.Compliance = new QualifiedDouble(200));
			}
		}

		// The instrument time-stamps each point: the hold before the first, the delay before each, then the 1 PLC reading.
		[Fact]
		public void J13_SweepTiming_HoldAndDelayReachTheInstrumentAndTimeThePoints()
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				source.Primary.VSweep.StepWidth = new QualifiedDouble(0.25);
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				source.SetUp();
				IvSweepTimingSetup timing = new IvSweepTimingSetup(bench.Context);
				timing.HoldTime = new QualifiedDouble(0.5);
				timing.DelayTime = new QualifiedDouble(0.01);
				timing.SetUp();

				Assert.Equal("WT 0.5,0.01", bench.Sent[2]);
				List<IQualifiedDouble> time = Measure(bench, source, "I1")["Time"];
				Assert.Equal(5, time.Count);
				Assert.Equal(0.51, time[0].Value, 9);
				Assert.Equal(0.01 + 1 / 50.0, time[4].Value - time[3].Value, 9);
				Assert.Throws<SmuSweepHoldTimeOutOfRangeException>(() => timing.HoldTime = new QualifiedDouble(655.4));
				Assert.Throws<SmuSweepHoldTimeOutOfRangeException>(() => timing.HoldTime = new QualifiedDouble(-0.1));
				Assert.Throws<SmuSweepDelayTimeOutOfRangeException>(() => timing.DelayTime = new QualifiedDouble(65.6));
			}
		}

		// The caller's part: monitors the named readings (e.g. "I1", "V2"), selects them with the source data and the time
		// stamp, steps the secondary (if any) before each trigger, and reads the columns by datum name.
		private static Dictionary<string, List<IQualifiedDouble>> Measure(Bench bench, IvSweepSourceSetup source, params string[] monitored)
		{
			IvSweepMonitorSetup monitor = bench.Monitor(monitored);
			monitor.TimeStampName = "Time";
			DatumDescriptorSet selection = new DatumDescriptorSet();
			monitor.CollectTimeStampData(selection);
			foreach (string name in monitored)
			{
				selection.Add(new DatumDescriptor(name));
			}
			selection.Add(new DatumDescriptor(source.Primary.Sweep.DatumName));
			if (source.Primary.Sweep.Synchronous.Enabled)
			{
				selection.Add(new DatumDescriptor(source.Primary.Sweep.Synchronous.DatumName));
			}
			if (source.Secondary.Sweep.Enabled)
			{
				selection.Add(new DatumDescriptor(source.Secondary.Sweep.DatumName));
			}
			IChannelDataReader measured = monitor.SelectData(selection);
			IChannelDataReader forced = source.SelectData(selection);
			monitor.SetUp();
			monitor.ThrowOnError();

			Dictionary<string, List<IQualifiedDouble>> columns = new Dictionary<string, List<IQualifiedDouble>>();
			IQualifiedDouble[] row = new IQualifiedDouble[measured.DatumDscrs.Count + forced.DatumDscrs.Count];
			int steps = source.Secondary.Sweep.Enabled ? source.Secondary.Sweep.Count : 1;
			for (int step = 0; step < steps; step++)
			{
				if (source.Secondary.Sweep.Enabled)
				{
					source.Secondary.Sweep.Step(step);
				}
				new InternalTrigger(bench.Context).Trigger();
				while (measured.Read(10000, row, 0) != -1)
				{
					forced.Read(10000, row, measured.DatumDscrs.Count);
					for (int i = 0; i < row.Length; i++)
					{
						string name = i < measured.DatumDscrs.Count ? measured.DatumDscrs[i].Name : forced.DatumDscrs[i - measured.DatumDscrs.Count].Name;
						if (!columns.ContainsKey(name))
						{
							columns[name] = new List<IQualifiedDouble>();
						}
						columns[name].Add(row[i]);
					}
					if (measured.DataEnded)
					{
						break;
					}
				}
				measured.ClearDataEnded();
			}
			return columns;
		}

		// Each reading is the forced value through the load, to the reading's resolution.
		private static void Follows(List<IQualifiedDouble> forced, List<IQualifiedDouble> read, double factor)
		{
			Assert.Equal(forced.Count, read.Count);
			for (int k = 0; k < forced.Count; k++)
			{
				Assert.InRange(Math.Abs(read[k].Value - forced[k].Value * factor), 0, read[k].Resolution);
			}
		}
	}
}
