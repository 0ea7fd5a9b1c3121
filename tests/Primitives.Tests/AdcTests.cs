using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;

namespace Primitives.Tests
{
	public class AdcTests
	{
		// The instrument's clock runs one integration time per reading: the time stamps of a 3-point sweep lie that far apart.
		[Theory]
		[InlineData(false, "AUTO", 1, true, "AZ 1|SLI 2", 0.02)]
		[InlineData(false, "MANUAL", 125, false, "AZ 0|SIT 1,0.01|SLI 1", 0.01)]
		[InlineData(false, "PLC", 10, true, "AZ 1|SIT 2,0.2|SLI 3", 0.2)]
		[InlineData(true, "PLC", 10, true, "AZ 1|SIT 2,0.1666666667|SLI 3", 0.16667)]
		[InlineData(true, "PLC", 1, true, "AZ 1|SLI 2", 0.016667)]
		public void J15_AdcSetup_SendsAzSitSli_AndTheInstrumentIntegratesForThatTime(bool on4155C, string mode, int coeff, bool autoZero, string commands, double integration)
		{
			using (Bench bench = on4155C ? Bench.Open4155C() : Bench.Open4156C())
			{
				IvSweepSourceSetup source = bench.SweepSource();
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				source.Primary.VSweep.Start = new QualifiedDouble(0);
				source.Primary.VSweep.Stop = new QualifiedDouble(2);
				source.Primary.VSweep.StepWidth = new QualifiedDouble(1);
				source.SetUp();

				AdcSetup adc = new AdcSetup(bench.Context);
				adc.HrAdc.AutoZeroSwitch = autoZero ? Switch.On : Switch.Off;
				adc.HrAdc.Mode = HrAdcIntegTimeSetup.IntegrationMode.FindInSet(mode);
				((HrAdcIntegTimeSetup)adc.HrAdc.IntegTime).Coeff = new IntegralQualifiedDouble(coeff);
				bench.Sent.Clear();
				adc.SetUp();
				Assert.Equal(commands.Split('|'), bench.Sent.ToArray());

				IvSweepMonitorSetup monitor = bench.Monitor("I1");
				monitor.TimeStampName = "Time";
				List<double> times = bench.Measure(monitor).ConvertAll(row => row[0].Value);
				monitor.ThrowOnError();

				Assert.Equal(3, times.Count);
				// Time stamps count 100 us.
				Assert.Equal(integration, times[1] - times[0], 1.1e-4);
				Assert.Equal(integration, times[2] - times[1], 1.1e-4);
			}
		}

		[Fact]
		public void J15_IntegrationCoeff_RefusedOutsideItsMode()
		{
			using (Bench bench = Bench.Open4156C())
			{
				AdcSetup adc = new AdcSetup(bench.Context);
				Assert.Throws<HrAdcIntegTimeCoeffOutOfRangeException>(() => adc.HrAdc.Manual.Coeff = new IntegralQualifiedDouble(0));
				Assert.Throws<HrAdcIntegTimeCoeffOutOfRangeException>(() => adc.HrAdc.Manual.Coeff = new IntegralQualifiedDouble(128));
				Assert.Throws<HrAdcIntegTimeCoeffOutOfRangeException>(() => adc.HrAdc.Plc.Coeff = new IntegralQualifiedDouble(101));
				adc.HrAdc.Manual.Coeff = new IntegralQualifiedDouble(127);
				adc.HrAdc.Plc.Coeff = new IntegralQualifiedDouble(100);
				adc.HrAdc.Effective = HrAdcSetup.SetupSwitch.Plc;
				adc.SetUp();
				Assert.Equal(new string[] { "AZ 1", "SIT 2,2", "SLI 3" }, bench.Sent.ToArray());
			}
		}
	}
}
