using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.License.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	public class PortTests
	{
		private static void Bias(Bench bench, int smu, double volts)
		{
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(bench.Context);
			SmuIvBiasSetup setup = (SmuIvBiasSetup)bias.Sequence.Add(bench.Smu(smu));
			setup.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			setup.Bias.Source = new QualifiedDouble(volts);
			bias.SetUp();
		}

		// What was written, without the error checks between the groups.
		private static List<string> Writes(Bench bench)
		{
			return bench.Sent.FindAll(s => s != "BC" && s != ":SYST:ERR?");
		}

		[Fact]
		public void J8_PortSetup_ConnectsUsedChannelsAndDisconnectsIdleOnes()
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelPortSetup port = new MultiChannelPortSetup(bench.Context);
				port.Add(bench.Smu(0));
				port.Add(bench.Smu(1));
				port.Add(bench.Context.Configuration.Map.GetGnduDescriptors()[0]);
				((SmuPortSetup)port.Sequence[1]).Filter = Switch.Off;

				port.SetUp();

				List<string> writes = Writes(bench);
				List<string> idle = writes.GetRange(0, 8);
				idle.Sort(StringComparer.Ordinal);
				Assert.Equal(new[] { "CL 21", "CL 22", "CL 23", "CL 24", "CL 27", "CL 28", "CL 3", "CL 4" }, idle);
				Assert.Equal(new[] { "CN 1", "CN 2", "FL 1,1", "FL 0,2" }, writes.GetRange(8, writes.Count - 8));
				Assert.Equal(0.0, bench.Spot("I1").Value);
				// A disconnected channel cannot be measured: the instrument refuses XE.
				Assert.Empty(bench.Measure(bench.Monitor("I3")));
				Assert.Equal(140, Assert.Throws<GenericSetupException>(() => port.ThrowOnError()).Code);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void J8_PortSetup_SetDownAndStabilizeZeroTheUsedChannels(bool stabilize)
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelPortSetup port = bench.Connect(0, 1);
				Bias(bench, 0, 1);
				Assert.Equal(1e-3, bench.Spot("I1").Value, 1e-12);
				bench.Sent.Clear();

				if (stabilize)
				{
					port.Stabilize();
				}
				else
				{
					port.SetDown();
				}

				Assert.Equal(new[] { "CN 2", "IN 2", "CN 1", "IN 1" }, bench.Sent.GetRange(0, 4));
				// Stabilize also zeroes every other port, then waits for completion.
				Assert.Equal(stabilize, bench.Sent.Contains("IN 3"));
				Assert.Equal(stabilize ? "*OPC?" : "IN 1", bench.Sent[bench.Sent.Count - 1]);
				Assert.Equal(0.0, bench.Spot("I1").Value);
			}
		}

		[Fact]
		public void J8_PortSetup_RetainedPortsStayBiasedAndUnusedOnesAreDamped()
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelPortSetup port = bench.Connect(0, 1);
				Bias(bench, 1, 1);
				port.Retain();
				bench.Sent.Clear();

				bench.Connect(1, 2);

				Assert.Equal(new[] { "CN 1", "IN 1", "CL 1", "CN 2", "CN 3", "FL 1,2", "FL 1,3" }, Writes(bench));
				Assert.Equal(0, bench.Context.Retention.Count);
				Assert.Equal(1e-3, bench.Spot("I2").Value, 1e-12);
			}
		}

		[Theory]
		[InlineData("VSU", "415xB/C VSVMU Support")]
		[InlineData("VMU", "415xB/C VSVMU Support")]
		[InlineData("PGU", "415xB/C PGU Support")]
		public void J8_PortSetup_VsuVmuAndSpguPortsAreRefusedWithoutLicence(string unit, string function)
		{
			using (Bench bench = Bench.Open4156C())
			{
				ResourceMap map = bench.Context.Configuration.Map;
				MultiChannelPortSetup port = new MultiChannelPortSetup(bench.Context);
				port.Add(bench.Smu(0));
				port.Add(unit == "VSU" ? map.GetVsuDescriptors()[0] : unit == "VMU" ? map.GetVmuDescriptors()[0] : (IResourceDescriptor)bench.Spgu(0));

				Assert.Equal(function, Assert.Throws<FunctionNotLicensedException>(() => port.SetUp()).Function);
				Assert.Equal("FL 1,1", bench.Sent[bench.Sent.Count - 1]);
			}
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(false, true)]
		[InlineData(true, false)]
		[InlineData(true, true)]
		public void J23_StandbyPort_HoldsTheChannelAtItsBiasUntilSwitchedOff(bool mpSmu, bool current)
		{
			using (Bench bench = mpSmu ? Bench.Open4155C() : Bench.Open4156C())
			{
				Smu smu = bench.Context.Configuration.Map[bench.Smu(2)];
				ChannelUnitPortMap ports = bench.Context.Configuration.Ports;
				ChannelUnitPortProviderSet set = new ChannelUnitPortProviderSet();
				if (current)
				{
					SmuIStepBiasIntrinsic bias = new SmuIStepBiasIntrinsic(smu);
					bias.Source = new QualifiedDouble(5e-4);
					bias.Compliance = new QualifiedDouble(2);
					ports[smu.Channel] = set.CreateStandbyOn(bias, ports[smu.Channel]);
				}
				else
				{
					SmuVStepBiasIntrinsic bias = new SmuVStepBiasIntrinsic(smu);
					bias.Source = new QualifiedDouble(0.5);
					bias.Compliance = new QualifiedDouble(0.01);
					ports[smu.Channel] = set.CreateStandbyOn(bias, ports[smu.Channel]);
				}
				string monitor = current ? "V3" : "I3";

				// Idle, a standby channel is not disconnected; set down, it goes back to its bias.
				bench.Connect(0);
				Assert.Contains("CL 4", bench.Sent);
				Assert.DoesNotContain("CL 3", bench.Sent);
				MultiChannelPortSetup port = bench.Connect(2);
				bench.Sent.Clear();
				port.SetDown();
				Assert.Equal(new[] { "CN 3", current ? "DI 3,0,0.0005,2" : "DV 3,0,0.5,0.01" }, bench.Sent);
				Assert.Equal(current ? 0.5 : 5e-4, bench.Spot(monitor).Value, 1e-12);

				ports[smu.Channel] = set.CreateStandbyOff(smu, ports[smu.Channel]);
				bench.Sent.Clear();
				port.SetDown();
				Assert.Equal(new[] { "CN 3", "IN 3" }, bench.Sent);
				Assert.Equal(0.0, bench.Spot(monitor).Value);
			}
		}

		// Idle shows the port class: an SMU port also turns its filter off, an SPGU port sets 50 ohm; units with no
		// provider keep the current port. Each keeps the current port's selector port.
		[Theory]
		[InlineData("SMU", "CN 1|IN 1|FL 0,1|SSP 1,1", "CN 1|IN 1|FL 0,1|SSP 1,1")]
		[InlineData("PGU", "CN 27|IN 27|POR 27,1|SSP 1,1", "CN 27|IN 27|SSP 1,1")]
		[InlineData("VMU", "CN 23|IN 23|SSP 1,1", "CN 23|IN 23|SSP 1,1")]
		public void J23_ProviderSet_GivesEachUnitKindItsPort(string kind, string nonStandby, string standbyOff)
		{
			using (Bench bench = Bench.Open4156C())
			{
				ResourceMap map = bench.Context.Configuration.Map;
				ChannelUnit unit = map[kind == "SMU" ? bench.Smu(0) : kind == "VMU" ? map.GetVmuDescriptors()[0] : (IResourceDescriptor)bench.Spgu(0)];
				ChannelUnitPort current = new ChannelUnitPort(unit);
				current.SelectorPort = new SmuFixedSelectorPort(SelectorChannel.Ch1);
				ChannelUnitPortProviderSet set = new ChannelUnitPortProviderSet();

				set.CreateNonStandbyOn(unit, current).Idle(bench.Cuio);
				set.CreateNonStandbyOff(unit, current).Idle(bench.Cuio);
				set.CreateStandbyOff(unit, current).Idle(bench.Cuio);

				Assert.Equal(nonStandby + "|" + nonStandby + "|" + standbyOff, string.Join("|", bench.Sent));
				Setup.ThrowOnError(bench.Context);
			}
		}
	}
}
