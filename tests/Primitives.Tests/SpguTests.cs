using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	public class SpguTests
	{
		// Both PGUs as pulse biases, the pulse and impedance sequences aligned to them; 1 ms period.
		private static MultiChannelSpguSetup Pulses(Bench bench, MultiChannelBiasSetup bias)
		{
			bias.Sequence.Add(bench.Spgu(0));
			bias.Sequence.Add(bench.Spgu(1));
			MultiChannelSpguSetup spgu = new MultiChannelSpguSetup(bench.Context);
			spgu.Associate(bias);
			spgu.Align(bias);
			spgu.Pulse.Period = new QualifiedDouble(1e-3);
			return spgu;
		}

		[Fact]
		public void J19_Spgu_PulsesImpedanceAndRunControlReachTheInstrument()
		{
			using (Bench bench = Bench.Open4156C())
			{
				// Every part works in the setup's context, not the global one.
				Setup.PresetGlobal(new NullSetupContext());
				MultiChannelBiasSetup bias = new MultiChannelBiasSetup(bench.Context);
				MultiChannelSpguSetup spgu = Pulses(bench, bias);
				SpguPulseSourceSetup p1 = spgu.Pulse.Sequence[0].Primary;
				p1.Base = new QualifiedDouble(-1);
				p1.Peak = new QualifiedDouble(3);
				p1.Delay = new QualifiedDouble(1e-5);
				p1.Width = new QualifiedDouble(1e-4);
				spgu.OutputImpedance.Sequence[1].Impedance = SpguOutputImpedanceSetup.OutputImpedanceMode.Low;
				spgu.RunControl.Effective = spgu.RunControl.Burst;
				spgu.RunControl.Burst.Count = new IntegralQualifiedDouble(100);
				bias.SetUp();
				bench.Sent.Clear();
				spgu.SetUp();
				SpguInternalTrigger trigger = new SpguInternalTrigger(bench.Context);
				trigger.Associate(spgu);
				trigger.Trigger();
				trigger.Stop();
				spgu.ThrowOnError();
				Assert.Equal(new string[]
				{
					"SPG 27,0", "SPG 28,0", "POR 27,1", "POR 28,0",
					"SPG 27,1,-1,3,1E-05,0.0001,1E-07,1E-07,0.001,100", "SPG 28,1,0,0.5,0,1E-06,1E-07,1E-07,0.001,100",
					"SRP", "SPP"
				}, bench.Sent.FindAll(s => !s.StartsWith("BC") && !s.StartsWith(":SYST")));
				Assert.Equal(-1, ((SpguVBiasSetup)bias.Sequence[0]).PulseBias.Base.Value);

				// Free run: pulse count 0.
				spgu.RunControl.Effective = spgu.RunControl.Continuous;
				bench.Sent.Clear();
				spgu.SetUp();
				spgu.ThrowOnError();
				Assert.Contains("SPG 28,1,0,0.5,0,1E-06,1E-07,1E-07,0.001,0", bench.Sent);

				// Preset to another instrument takes the output impedance along.
				using (Bench other = Bench.Open4156C())
				{
					spgu.Preset(other.Context);
					spgu.SetUp();
					Assert.Contains("POR 28,0", other.Sent);
				}

				// No pulse: nothing to start or stop.
				MultiChannelSpguSetup idle = new MultiChannelSpguSetup(bench.Context);
				trigger.Associate(idle);
				bench.Sent.Clear();
				trigger.Trigger();
				trigger.Stop();
				Assert.Empty(bench.Sent);
			}
		}

		[Fact]
		public void J19_SpguPulseLimits_RefusedWithTheLibrarysExceptions()
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelSpguSetup spgu = Pulses(bench, new MultiChannelBiasSetup(bench.Context));
				SpguPulseSourceSetup p1 = spgu.Pulse.Sequence[0].Primary;
				bench.Sent.Clear();

				p1.Base = new QualifiedDouble(-20);
				p1.Peak = new QualifiedDouble(25);
				Assert.Throws<SpguPulseWindowOutOfRangeException>(() => spgu.SetUp());
				p1.Base = new QualifiedDouble(0);
				p1.Leading = new QualifiedDouble(1e-5);
				Assert.Throws<SpguPulseSourceLeadingLongerThanWidthException>(() => spgu.SetUp());
				p1.Leading = new QualifiedDouble(1e-7);
				p1.Delay = new QualifiedDouble(5e-4);
				p1.Width = new QualifiedDouble(6e-4);
				Assert.Throws<SpguPulseSourceProtrudingPulseException>(() => spgu.SetUp());
				Assert.Empty(bench.Sent);

				Assert.Throws<SpguPulseCountOutOfRangeException>(() => spgu.RunControl.Burst.Count = new IntegralQualifiedDouble(0));
				Assert.Throws<SpguPulseCountOutOfRangeException>(() => spgu.RunControl.Burst.Count = new IntegralQualifiedDouble(65536));

				// A pulse with no bias associated cannot be set up.
				MultiChannelSpguSetup unbound = new MultiChannelSpguSetup(bench.Context);
				unbound.Pulse.Sequence.Add(bench.Spgu(0));
				Assert.Throws<InvalidOperationException>(() => unbound.SetUp());
			}
		}
	}
}
