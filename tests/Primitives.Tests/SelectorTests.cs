using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;

namespace Primitives.Tests
{
	public class SelectorTests
	{
		private static void Connect(Bench bench, int smu)
		{
			bench.Sent.Clear();
			bench.Connect(smu).ThrowOnError();
		}

		[Fact]
		public void J20_SelectorController_PortsAndSwitchesSendSsp()
		{
			using (Bench bench = Bench.Open4156C())
			{
				SelectorController selector = new SelectorController(bench.Context);
				Assert.True(selector.Available);
				selector.SetSmuFixedFor(SelectorChannel.Ch1, bench.Smu(0));
				selector.SetAuxBasedFor(SelectorChannel.Ch3, bench.Smu(2));

				// A used port connects its selector channel to the SMU; an idle AUX-based one goes to AUX, an idle SMU-fixed one stays.
				Connect(bench, 0);
				Assert.Equal("SSP 1,1", bench.Sent[bench.Sent.IndexOf("CN 1") + 1]);
				Assert.Equal("SSP 3,2", bench.Sent[bench.Sent.IndexOf("CL 3") + 1]);
				Connect(bench, 2);
				Assert.Equal("SSP 3,1", bench.Sent[bench.Sent.IndexOf("CN 3") + 1]);
				Assert.Equal("SSP 1,1", bench.Sent[bench.Sent.IndexOf("CL 1") + 1]);

				bench.Sent.Clear();
				selector.SwitchToAux(SelectorChannel.Ch1);
				selector.SwitchToSmu(SelectorChannel.Ch3);
				selector.ThrowOnError();
				Assert.Equal(new string[] { "SSP 1,2", "SSP 3,1" }, bench.Sent.GetRange(0, 2));

				selector.Clear();
				Connect(bench, 2);
				Assert.DoesNotContain(bench.Sent, s => s.StartsWith("SSP"));
				Assert.Throws<ArgumentException>(() => selector.SetSmuFixedFor(SelectorChannel.Ch1, bench.Spgu(0)));
			}
		}

		[Fact]
		public void J20_SemiconductorRelay_OpensPgPathOnlyWhenSelectorActive()
		{
			using (Bench bench = Bench.Open4156C())
			{
				SelectorController selector = new SelectorController(bench.Context);
				SelectorSemiconductorRelaySetup relay = new SelectorSemiconductorRelaySetup(bench.Context);
				relay.Channel1 = SemiconductorRelayState.PGOpen;
				relay.SetUp();
				Assert.Empty(bench.Sent);

				selector.Activate();
				relay.SetUp();
				relay.ThrowOnError();
				Assert.Equal("SSP 1,3", bench.Sent[0]);
				Assert.DoesNotContain("SSP 3,3", bench.Sent);
				Assert.Throws<SelectorSemiconductorRelayOutOfOptionsException>(() => relay.Channel3 = new Descriptor("CLOSED"));
			}
		}
	}
}
