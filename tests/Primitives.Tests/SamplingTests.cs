using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.License.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	public class SamplingTests
	{
		private static IvtSamplingMonitorSetup Monitor(Bench bench, SmuSamplingSetup sampling, DatumDescriptorSet selection)
		{
			IvtSamplingMonitorSetup monitor = new IvtSamplingMonitorSetup(bench.Context);
			monitor.Associate(sampling);
			SmuIvMonitorSetup m1 = (SmuIvMonitorSetup)monitor.Sequence.Add(bench.Smu(0));
			SmuIvMonitorSetup m2 = (SmuIvMonitorSetup)monitor.Sequence.Add(bench.Smu(1));
			m2.Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
			monitor.CollectTimeStampData(selection);
			selection.Add(new DatumDescriptor(m1.IMonitor.DatumName));
			selection.Add(new DatumDescriptor(m2.VMonitor.DatumName));
			return monitor;
		}

		[Fact]
		public void J18_Sampling_ClaimRefusedAndWhatItGuardsSamplesTheBiases()
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelBiasSetup bias = bench.Bias(0.01, 10);
				SmuSamplingSetup sampling = new SmuSamplingSetup(bench.Context);
				sampling.Associate(bias);
				sampling.Stepping = SamplingStepMode.Simultaneous;
				sampling.Interval = new QualifiedDouble(0.01);
				sampling.Count = new QualifiedDouble(4);
				sampling.HoldTime = new QualifiedDouble(0.5);

				bench.Sent.Clear();
				FunctionNotLicensedException refusal = Assert.Throws<FunctionNotLicensedException>(() => sampling.SetUp());
				Assert.Equal("415xB/C I/V-t Sampling Support", refusal.Function);
				Assert.Empty(bench.Sent);

				// Behind the claim: Inspect, then MCC, MT and MSC (MCC clears the sampling sources, so before the biases).
				sampling.Inspect();
				Mt mt = new Mt();
				mt.Interval = sampling.Interval;
				mt.Count = sampling.SampleCount;
				mt.BiasHoldTime = sampling.HoldTime;
				bench.Cuio.Write(new Mcc());
				bench.Cuio.Write(mt);
				bench.Cuio.Write(new Msc());
				bias.SetUp();

				DatumDescriptorSet selection = new DatumDescriptorSet();
				IvtSamplingMonitorSetup monitor = Monitor(bench, sampling, selection);
				DataFmtXBin6BReader reader = (DataFmtXBin6BReader)monitor.SelectData(selection);
				monitor.SetUp();
				monitor.ThrowOnError();
				new InternalTrigger(bench.Context).Trigger();

				List<double[]> rows = new List<double[]>();
				IQualifiedDouble[] buf = new IQualifiedDouble[3];
				while (reader.Read(10000, buf, 0) != -1)
				{
					rows.Add(new double[] { buf[0].Value, buf[1].Value, buf[2].Value });
					if (reader.DataEnded)
					{
						break;
					}
				}
				monitor.ThrowOnError();

				Assert.Equal(new string[] { "MCC", "MT 0.5,0.01,4", "MSC 1" }, bench.Sent.GetRange(0, 3));
				Assert.Contains("MV 1,0,0,1,0.01", bench.Sent);
				Assert.Contains("MI 2,0,0,0.002,10", bench.Sent);
				Assert.Contains("MM 10,1,2", bench.Sent);
				Assert.Contains("FMT 3,1", bench.Sent);
				Assert.Equal(4, rows.Count);
				for (int k = 0; k < rows.Count; k++)
				{
					Assert.Equal(0.5 + 0.01 * k, rows[k][0], 9);
					Assert.Equal(1e-3, rows[k][1], 9);
					Assert.Equal(2.0, rows[k][2], 6);
				}
			}
		}

		[Fact]
		public void J18_SequentialStepping_SamplesOnlyTheLastBias()
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelBiasSetup bias = bench.Bias(0.01, 10);
				SmuSamplingSetup sampling = new SmuSamplingSetup(bench.Context);
				sampling.Associate(bias);
				sampling.Stepping = SamplingStepMode.Simultaneous;
				sampling.Stepping = SamplingStepMode.Sequential;
				bench.Sent.Clear();
				bias.SetUp();
				Assert.Contains("DV 1,0,1,0.01", bench.Sent);
				Assert.Contains("MI 2,0,0,0.002,10", bench.Sent);
				Assert.DoesNotContain(bench.Sent, s => s.StartsWith("MV"));

				// No bias to sample: nothing to switch.
				sampling.Associate(new MultiChannelBiasSetup(bench.Context));
				sampling.Stepping = SamplingStepMode.Sequential;
			}
		}

		[Fact]
		public void J18_SamplingLimits_RefusedWithTheLibrarysExceptions()
		{
			using (Bench bench = Bench.Open4156C())
			{
				SmuSamplingSetup sampling = new SmuSamplingSetup(bench.Context);
				Assert.Throws<SmuSamplingIntervalOutOfRangeException>(() => sampling.Interval = new QualifiedDouble(50e-6));
				Assert.Throws<SmuSamplingCountOutOfRangeException>(() => sampling.Count = new QualifiedDouble(10002));
				Assert.Throws<SmuSamplingHoldTimeOutOfRangeException>(() => sampling.HoldTime = new QualifiedDouble(-0.04));
				sampling.HoldTime = new QualifiedDouble(-0.01);
				Assert.Throws<SmuNormalLinearSamplingHoldTimeOutOfRangeException>(() => sampling.Inspect());

				// Channels x samples above 10001, then high-speed sampling (interval < 2 ms) with two channels.
				sampling.HoldTime = new QualifiedDouble(0);
				sampling.Count = new QualifiedDouble(5001);
				DatumDescriptorSet selection = new DatumDescriptorSet();
				IvtSamplingMonitorSetup monitor = Monitor(bench, sampling, selection);
				monitor.SelectData(selection);
				Assert.Throws<IvtSamplingMonitoringTotalOutOfRangeException>(() => monitor.SetUp());
				sampling.Count = new QualifiedDouble(10);
				sampling.Interval = new QualifiedDouble(1e-3);
				Assert.Throws<SmuHighSpeedLinearSamplingMonitoringException>(() => monitor.SetUp());
				Assert.Throws<IvtSamplingMonitoringException>(() => new IvtSamplingMonitorSetup(bench.Context).SetUp());
			}
		}
	}
}
