using System.Threading;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;
using BusTimeoutException = Agilent.B1500.Instrumentation.Bus.ServiceInterface.TimeoutException;

namespace Primitives.Tests
{
	public class ConnectionTests
	{
		private static readonly string[] preset = { "US", "CM 0", "*SRE 32", "*ESE 56" };

		[Theory]
		[InlineData("4156C", 50, SystLfr.Frequencies.F50Hz)]
		[InlineData("4155C", 60, SystLfr.Frequencies.F60Hz)]
		public void J1_Connection_ReadsLineFrequencyAndPresetsTheInstrument(string model, int hertz, SystLfr.Frequencies expected)
		{
			RecordingIO io = new RecordingIO(new SimulatedAnalyzer(model, hertz, Bench.Slots4156C));
			ControlUnitIO cuio = new ControlUnitIO(io);
			Assert.Equal(expected, cuio.LineFrequency);
			Assert.Equal(new[] { "CMD?", ":SYST:LFR?" }, io.Written.GetRange(0, 2));
			Assert.Equal(preset, io.Written.GetRange(2, 4));

			// The instrument is now in FLEX: a second connection leaves it for :SYST:LFR?.
			io.Written.Clear();
			ControlUnitIO again = new ControlUnitIO(io);
			Assert.Equal(expected, again.LineFrequency);
			Assert.Equal(new[] { "CMD?", ":PAGE", ":SYST:LFR?" }, io.Written.GetRange(0, 3));
			again.Close();
			cuio.Close();
		}

		[Fact]
		public void J1_ClearResetClearBufferAbort_SendTheirCommands()
		{
			using (Bench bench = Bench.Open4156C())
			{
				bench.Cuio.Clear();
				Assert.Equal(preset, bench.Sent);
				bench.Sent.Clear();
				bench.Cuio.Reset();
				Assert.Equal(new[] { "*RST", "US", "CM 0", "*SRE 32", "*ESE 56" }, bench.Sent);
				bench.Sent.Clear();
				bench.Cuio.WriteAb();
				Assert.Equal(new[] { "AB" }, bench.Sent);

				// ClearBuffer drops a pending reply.
				bench.Cuio.Write(new IdnQ());
				bench.Cuio.ClearBuffer();
				Assert.Equal("BC", bench.Sent[bench.Sent.Count - 1]);
				Assert.Throws<BusTimeoutException>(() => bench.Cuio.ReadAsString());
#pragma warning disable 618
				// A read's own timeout bounds the wait for the reply.
				Assert.Contains("within 50 ms", Assert.Throws<BusTimeoutException>(() => bench.Cuio.ReadAsByteArray(6, 50)).Message);
#pragma warning restore 618
			}
		}

		[Fact]
		public void J1_ClearError_DrainsTheErrorQueue()
		{
			using (Bench bench = Bench.Open4156C())
			{
				bench.Cuio.Write(new SystLfrQ());
				bench.Cuio.Write(new Cn(Bench.EmptyChannel()));
				bench.Sent.Clear();
				bench.Cuio.ClearError();
				Assert.Equal(new[] { ":SYST:ERR?", ":SYST:ERR?", ":SYST:ERR?", "*CLS" }, bench.Sent);
				Assert.Equal("0", bench.Cuio.QueryCsvAsStringArray(new SystErrQ(), 1000)[0]);
			}
		}

		[Fact]
		public void J1_ErrorEvents_FireWhenTheInstrumentSetsEsb()
		{
			SimulatedAnalyzer instrument = new SimulatedAnalyzer("4156C", 50, Bench.Slots4156C);
			ControlUnitIO cuio = new ControlUnitIO(instrument);
			ManualResetEvent unhandled = new ManualResetEvent(false);
			ManualResetEvent occurred = new ManualResetEvent(false);

			// No ErrorOccurred subscriber: ErrorUnhandled.
			cuio.ErrorUnhandled += delegate { unhandled.Set(); };
			cuio.Write(new SystLfrQ());
			Assert.True(unhandled.WaitOne(5000));
			cuio.ClearError();

			cuio.ErrorOccurred += delegate { occurred.Set(); };
			cuio.Write(new SystLfrQ());
			Assert.True(occurred.WaitOne(5000));
			cuio.ClearError();

			// Closed, the connection no longer listens to the instrument's service requests.
			cuio.Close();
			occurred.Reset();
			instrument.Write("US");
			instrument.Write(":SYST:LFR?");
			Assert.False(occurred.WaitOne(200));
		}

		[Fact]
		public void J2_Queue_HoldsCommandsUntilFlush()
		{
			using (Bench bench = Bench.Open4156C())
			{
				Channel smu1 = bench.Context.Configuration.Map[bench.Smu(0)].Channel;
				bench.Cuio.OpenQueue();
				Assert.True(bench.Cuio.Enqueue(new Cn(smu1)));
				Assert.True(bench.Cuio.Enqueue(new Cl(smu1)));
				Assert.Empty(bench.Sent);
				bench.Cuio.FlushQueue();
				Assert.Equal(new[] { "CN 1", "CL 1" }, bench.Sent);

				// Still open after a flush; ResetQueue drops what is held and closes it.
				Assert.True(bench.Cuio.Enqueue(new Cn(smu1)));
				bench.Cuio.ResetQueue();
				bench.Cuio.FlushQueue();
				Assert.Equal(2, bench.Sent.Count);
				Assert.False(bench.Cuio.Enqueue(new Cn(smu1)));
				Assert.Equal("CN 1", bench.Sent[2]);
				bench.Cuio.OpenQueue();
				bench.Cuio.CloseQueue();
				Assert.False(bench.Cuio.Enqueue(new In(smu1)));
				Assert.Equal("IN 1", bench.Sent[3]);
			}
		}
	}
}
