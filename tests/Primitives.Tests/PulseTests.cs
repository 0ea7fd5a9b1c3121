using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;

namespace Primitives.Tests
{
	public class PulseTests
	{
		// Connects SMU1..SMU3; a sweep on SMU1, 0..2 V (or 0..2 mA) in 3 points.
		private static IvSweepSourceSetup Source(Bench bench, bool current, bool pulsed)
		{
			IvSweepSourceSetup source = bench.SweepSource();
			source.Primary.Effective = current ? PrimaryIvSweepSetup.SetupSwitch.ISweep : PrimaryIvSweepSetup.SetupSwitch.VSweep;
			SmuPrimarySweepSetup sweep = source.Primary.Sweep;
			sweep.PrimaryPulsed = pulsed;
			double unit = current ? 1e-3 : 1;
			sweep.Start = new QualifiedDouble(0);
			sweep.Stop = new QualifiedDouble(2 * unit);
			sweep.StepWidth = new QualifiedDouble(unit);
			sweep.Compliance = new QualifiedDouble(current ? 10 : 0.01);
			return source;
		}

		// Monitors one reading (e.g. "I2") in the given mode, triggers and reads every point.
		private static double[] Measure(Bench bench, IvSweepMonitorSetup.Modes mode, string name)
		{
			IvSweepMonitorSetup monitor = bench.Monitor(name);
			monitor.Mode = mode;
			List<IQualifiedDouble[]> rows = bench.Measure(monitor);
			monitor.ThrowOnError();
			return rows.ConvertAll(row => Math.Round(row[0].Value, 9)).ToArray();
		}

		[Theory]
		[InlineData(false, "PV 2,0,0.5,1.5,0.01", 1.5e-3)]
		[InlineData(true, "DI 2,0,0.0005,10|PI 2,0,0.0005,0.0015,10", 1.5)]
		public void J14_PulsedBias_SendsPulseAndPt_AndMm5ReadsThePulsePeak(bool current, string pulsedBias, double peakReading)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = Source(bench, false, false);
				MultiChannelBiasSetup bias = new MultiChannelBiasSetup(bench.Context);
				SmuIvBiasSetup b = (SmuIvBiasSetup)bias.Sequence.Add(bench.Smu(1));
				SmuIvPulseSetup pulse = new SmuIvPulseSetup(bench.Context, bench.Smu(1));
				double unit = current ? 1e-3 : 1;
				b.Effective = current ? SmuIvBiasSetup.SetupSwitch.IBias : SmuIvBiasSetup.SetupSwitch.VBias;
				pulse.Effective = current ? SmuIvPulseSetup.SetupSwitch.IPulse : SmuIvPulseSetup.SetupSwitch.VPulse;
				b.Bias.Pulsed = true;
				b.Bias.Source = new QualifiedDouble(1.5 * unit);
				b.Bias.Compliance = new QualifiedDouble(current ? 10 : 0.01);
				Assert.True(current ? b.IBias.Associate(pulse.IPulse) : b.VBias.Associate(pulse.VPulse));
				pulse.Pulse.PulseBase = new QualifiedDouble(0.5 * unit);
				pulse.Pulse.Period = new QualifiedDouble(0.02);
				pulse.Pulse.Duration = new QualifiedDouble(0.002);
				if (current)
				{
					// Not the last bias: SetUp leads with a DC bias at the pulse base (the last one takes WrapUp).
					bias.Sequence.Add(bench.Smu(2));
				}
				bias.SetUp();
				source.SetUp();
				IvSweepTimingSetup timing = new IvSweepTimingSetup(bench.Context);
				timing.HoldTime = new QualifiedDouble(0.1);
				timing.SetUp();
				timing.ApplyTo(pulse);
				pulse.SetUp();

				double[] values = Measure(bench, IvSweepMonitorSetup.Modes.PulseBiased, current ? "V2" : "I2");

				string[] expected = (pulsedBias + "|FL 0,2").Split('|');
				Assert.Equal(expected, bench.Sent.GetRange(bench.Sent.IndexOf(expected[0]), expected.Length).ToArray());
				Assert.Contains("PT 0.1,0.002,0.02", bench.Sent);
				Assert.Contains("MM 5,2", bench.Sent);
				Assert.Equal(new double[] { peakReading, peakReading, peakReading }, values);
			}
		}

		[Theory]
		[InlineData(false, "PWV 1,1,0,0.5,0,2,3,0.01", 1e-3)]
		[InlineData(true, "PWI 1,1,0,0.0005,0,0.002,3,10", 1)]
		public void J14_PulsedSweep_SendsPulsedSweepAndPt_AndMm4ReadsEachPulse(bool current, string pulsedSweep, double step)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = Source(bench, current, true);
				SmuIvPulseSetup pulse = new SmuIvPulseSetup(bench.Context, bench.Smu(0));
				pulse.Effective = current ? SmuIvPulseSetup.SetupSwitch.IPulse : SmuIvPulseSetup.SetupSwitch.VPulse;
				Assert.True(current ? source.Primary.ISweep.Associate(pulse.IPulse) : source.Primary.VSweep.Associate(pulse.VPulse));
				pulse.Pulse.PulseBase = new QualifiedDouble(current ? 0.5e-3 : 0.5);
				source.SetUp();
				pulse.SetUp();

				double[] values = Measure(bench, IvSweepMonitorSetup.Modes.Pulsed, current ? "V1" : "I1");

				Assert.Equal(new string[] { pulsedSweep, "FL 0,1" }, bench.Sent.GetRange(bench.Sent.IndexOf(pulsedSweep), 2).ToArray());
				Assert.Contains("PT 0,0.001,0.01", bench.Sent);
				Assert.Contains("MM 4,1", bench.Sent);
				Assert.Equal(new double[] { 0, step, 2 * step }, values);
			}
		}

		[Theory]
		[InlineData(false, "PWV 2,1,0,0.2,0.1,1.1,3,0.01", "WSV 1,0,0,2,0.01", 1e-3)]
		[InlineData(true, "PWI 2,1,0,0.0002,0.0001,0.0011,3,10", "WSI 1,0,0,0.002,10", 1e3)]
		public void J14_SyncPulsedSweep_PulsesTheSynchronousSmu_AndMm4ReadsItsPulses(bool current, string pulsedSweep, string primarySweep, double load)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepSourceSetup source = Source(bench, current, false);
				SmuPrimarySweepSetup sweep = source.Primary.Sweep;
				double unit = current ? 1e-3 : 1;
				sweep.SynchronousPulsed = true;
				sweep.Synchronous.Enabled = true;
				sweep.Synchronous.SmuDscr = bench.Smu(1);
				sweep.Synchronous.Ratio = new QualifiedDouble(0.5);
				sweep.Synchronous.Offset = new QualifiedDouble(0.1 * unit);
				sweep.Synchronous.Compliance = new QualifiedDouble(current ? 10 : 0.01);
				SmuIvPulseSetup pulse = new SmuIvPulseSetup(bench.Context, bench.Smu(1));
				pulse.Effective = current ? SmuIvPulseSetup.SetupSwitch.IPulse : SmuIvPulseSetup.SetupSwitch.VPulse;
				Assert.True(current ? source.Primary.ISweep.Associate(pulse.IPulse) : source.Primary.VSweep.Associate(pulse.VPulse));
				pulse.Pulse.PulseBase = new QualifiedDouble(0.2 * unit);
				source.SetUp();
				pulse.SetUp();

				double[] values = Measure(bench, IvSweepMonitorSetup.Modes.Pulsed, current ? "V2" : "I2");

				Assert.Equal(new string[] { pulsedSweep, "FL 0,2", primarySweep }, bench.Sent.GetRange(bench.Sent.IndexOf(pulsedSweep), 3).ToArray());
				Assert.Contains("PT 0,0.001,0.01", bench.Sent);
				Assert.Equal(new double[] { 0.1 * unit * load, 0.6 * unit * load, 1.1 * unit * load }, values);
			}
		}

		[Fact]
		public void J14_PulseSetup_RefusesPeriodWidthAndDutyOutOfRange_AndSendsPtOnlyWhenAssociated()
		{
			using (Bench bench = Bench.Open4156C())
			{
				SmuIvPulseSetup pulse = new SmuIvPulseSetup(bench.Context, bench.Smu(0));
				pulse.Effective = SmuIvPulseSetup.SetupSwitch.VPulse;
				Assert.Throws<SmuPulsePeriodOutOfRangeException>(() => pulse.Pulse.Period = new QualifiedDouble(0.0049));
				Assert.Throws<SmuPulsePeriodOutOfRangeException>(() => pulse.Pulse.Period = new QualifiedDouble(1.01));
				Assert.Throws<SmuPulseWidthOutOfRangeException>(() => pulse.Pulse.Duration = new QualifiedDouble(0.00049));
				Assert.Throws<SmuPulseWidthOutOfRangeException>(() => pulse.Pulse.Duration = new QualifiedDouble(0.101));
				pulse.Pulse.Period = new QualifiedDouble(0.005);
				pulse.Pulse.Duration = new QualifiedDouble(0.0011);
				pulse.SetUp();
				Assert.Empty(bench.Sent);

				SmuIvBiasSetup bias = new SmuIvBiasSetup(bench.Context, bench.Smu(0));
				bias.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
				bias.VBias.Pulsed = true;
				Assert.True(bias.VBias.Associate(pulse.VPulse));
				Assert.Throws<SmuPulseDutyCycleOutOfRangeException>(() => pulse.SetUp());
				Assert.Empty(bench.Sent);
				pulse.Pulse.Duration = new QualifiedDouble(0.001);
				pulse.SetUp();
				Assert.Equal(new string[] { "PT 0,0.001,0.005" }, bench.Sent.ToArray());
			}
		}

		[Theory]
		[InlineData(IvSweepMonitorSetup.Modes.Pulsed, typeof(IvPulseSweepMonitoringException))]
		[InlineData(IvSweepMonitorSetup.Modes.PulseBiased, typeof(IvPulseBiasedSweepMonitoringException))]
		public void J14_PulsedMonitor_RefusesMoreThanOneChannel(IvSweepMonitorSetup.Modes mode, Type refusal)
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(bench.Context);
				monitor.Mode = mode;
				SmuIvMonitorSetup m1 = (SmuIvMonitorSetup)monitor.Sequence.Add(bench.Smu(0));
				SmuIvMonitorSetup m2 = (SmuIvMonitorSetup)monitor.Sequence.Add(bench.Smu(1));
				DatumDescriptorSet selection = new DatumDescriptorSet();
				selection.Add(new DatumDescriptor(m1.IMonitor.DatumName));
				selection.Add(new DatumDescriptor(m2.IMonitor.DatumName));
				monitor.SelectData(selection);
				Assert.Throws(refusal, () => monitor.SetUp());
				Assert.Empty(bench.Sent);
			}
		}
	}
}
