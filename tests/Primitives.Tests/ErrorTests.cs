using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	public class ErrorTests
	{
		[Fact]
		public void J7_ThrowOnError_RaisesTheInstrumentsErrorAndWaitForCompletionQueriesOpc()
		{
			using (Bench bench = Bench.Open4156C())
			{
				IvSweepTimingSetup setup = new IvSweepTimingSetup(bench.Context);
				bench.Cuio.Write(new Cn(Bench.EmptyChannel()));
				bench.Cuio.Write(new SystLfrQ());
				bench.Sent.Clear();
				GenericSetupException error = Assert.Throws<GenericSetupException>(() => setup.ThrowOnError());
				Assert.Equal(130, error.Code);
				Assert.Contains("No unit at channel 5.", error.Message);
				// The rest of the queue is drained.
				Assert.Equal(new[] { "BC", ":SYST:ERR?", ":SYST:ERR?", ":SYST:ERR?", "*CLS" }, bench.Sent);
				setup.ThrowOnError();

				bench.Sent.Clear();
				setup.WaitForCompletion();
				Assert.Equal(new[] { "BC", "*OPC?" }, bench.Sent);
				Assert.Equal(0, bench.Instrument.ReadStatusByte());
			}
		}

		[Fact]
		public void J7_StaticThrowOnError_SkipsMaskedCodes()
		{
			using (Bench bench = Bench.Open4156C())
			{
				bench.Cuio.Write(new Cn(Bench.EmptyChannel()));
				Setup.ThrowOnError(bench.Context, new ErrorCode(100), new ErrorCode(130));
				bench.Cuio.Write(new Cn(Bench.EmptyChannel()));
				Assert.Equal(130, Assert.Throws<GenericSetupException>(() => Setup.ThrowOnError(bench.Context, new ErrorCode(100))).Code);
			}
		}

		// 524: 50 V refused with the interlock open; the setup's own instrument is reset, not the global context's.
		[Fact]
		public void J7_ThrowOnError_RaisesInterlockOpenAndResetsTheInstrument()
		{
			using (Bench bench = Bench.Open4156C())
			{
				Setup.PresetGlobal(new NullSetupContext());
				bench.Connect(0);
				bench.Instrument.InterlockOpen = true;
				MultiChannelBiasSetup bias = new MultiChannelBiasSetup(bench.Context);
				SmuIvBiasSetup v = (SmuIvBiasSetup)bias.Sequence.Add(bench.Smu(0));
				v.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
				v.Bias.Source = new QualifiedDouble(50);
				v.Bias.Compliance = new QualifiedDouble(1e-3);
				bench.Sent.Clear();
				Assert.Throws<InterlockOpenException>(() =>
				{
					bias.SetUp();
					bias.ThrowOnError();
				});
				int reset = bench.Sent.IndexOf("*RST");
				Assert.Equal(new[] { ":SYST:ERR?", "*RST", "US" }, bench.Sent.GetRange(reset - 1, 3));
			}
		}
	}
}
