using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;

namespace Primitives.Tests
{
	public class BiasTests
	{
		[Fact]
		public void J9_BiasSetup_ForcesVAndIAndTheLoadAnswers()
		{
			using (Bench bench = Bench.Open4156C())
			{
				bench.Connect(0, 1);
				MultiChannelBiasSetup bias = new MultiChannelBiasSetup(bench.Context);
				SmuIvBiasSetup v = (SmuIvBiasSetup)bias.Sequence.Add(bench.Smu(0));
				v.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
				v.Bias.Source = new QualifiedDouble(1.5);
				v.Bias.Compliance = new QualifiedDouble(0.01);
				SmuIvBiasSetup i = (SmuIvBiasSetup)bias.Sequence.Add(bench.Smu(1));
				i.Bias.Source = new QualifiedDouble(-5e-4);
				i.Bias.Compliance = new QualifiedDouble(2);
				SpguVBiasSetup pgu = (SpguVBiasSetup)bias.Sequence.Add(bench.Spgu(0));
				pgu.PulseBias.Base = new QualifiedDouble(-0.1);
				bench.Sent.Clear();

				bias.SetUp();
				bias.ThrowOnError();

				Assert.Equal(new[] { "DV 1,0,1.5,0.01", "DI 2,0,-0.0005,2", "TSR", "DV 27,0,-0.1" }, bench.Sent.FindAll(s => s[0] == 'D' || s == "TSR"));
				// 1.5 V on 1 kOhm draws 1.5 mA; -0.5 mA into 1 kOhm gives -0.5 V.
				Assert.Equal(1.5e-3, bench.Spot("I1").Value, 1e-12);
				Assert.Equal(-0.5, bench.Spot("V2").Value, 1e-9);

				DatumDescriptorSet selection = new DatumDescriptorSet();
				bias.CollectData(selection);
				// The source values come from the setups, not from the instrument.
				IChannelDataReader sources = bias.SelectData(selection);
				IQualifiedDouble[] row = new IQualifiedDouble[sources.DatumDscrs.Count];
				sources.Read(0, row, 0);
				Assert.Equal(new[] { "V1", "I2" }, new[] { sources.DatumDscrs[0].Name, sources.DatumDscrs[1].Name });
				Assert.Equal(new[] { 1.5, -5e-4 }, new[] { row[0].Value, row[1].Value });
			}
		}

		[Theory]
		[InlineData(false, 101.0, 0.01, typeof(SmuVSrcOutOfRangeException))]
		[InlineData(false, 1.0, 0.2, typeof(SmuICmpOutOfRangeException))]
		[InlineData(false, 50.0, 0.05, typeof(SmuICmpOutOfPowerRangeException))]
		[InlineData(true, 0.2, 1.0, typeof(SmuISrcOutOfRangeException))]
		[InlineData(true, 1e-3, 150.0, typeof(SmuVCmpOutOfRangeException))]
		[InlineData(true, 0.05, 50.0, typeof(SmuVCmpOutOfPowerRangeException))]
		public void J9_BiasSetup_RefusesValuesBeyondTheSmu(bool current, double source, double compliance, Type refusal)
		{
			using (Bench bench = Bench.Open4156C())
			{
				MultiChannelBiasSetup bias = new MultiChannelBiasSetup(bench.Context);
				SmuIvBiasSetup setup = (SmuIvBiasSetup)bias.Sequence.Add(bench.Smu(0));
				setup.Effective = current ? SmuIvBiasSetup.SetupSwitch.IBias : SmuIvBiasSetup.SetupSwitch.VBias;

				Assert.Throws(refusal, () =>
				{
					setup.Bias.Source = new QualifiedDouble(source);
					setup.Bias.Compliance = new QualifiedDouble(compliance);
					bias.SetUp();
				});
				Assert.DoesNotContain(bench.Sent, s => s[0] == 'D');
			}
		}
	}
}
