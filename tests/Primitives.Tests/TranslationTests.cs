using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Xunit;

namespace Primitives.Tests
{
	public class TranslationTests
	{
		[Fact]
		public void J21_DefaultTranslators_TurnNamesIntoMappedUnitsAndMonitorRangings()
		{
			using (Bench bench = Bench.Open4156C())
			{
				IParameterTranslatorSet set = Setup.GetTranslatorSetFrom(bench.MainFrame.Model);
				ResourceDescriptorSet units = bench.Context.GetResourceDescriptors();
				for (int i = 0; i < units.Count; i++)
				{
					Assert.Equal(units[i], set.Unit.Translate(units[i].ToString()));
				}
				Assert.Throws<ArgumentException>(() => set.Unit.Translate("CMU1"));

				IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(bench.Context);
				SmuIvMonitorSetup m1 = (SmuIvMonitorSetup)monitor.Sequence.Add(set.Unit.Translate("SMU1"));
				SmuIvMonitorSetup m2 = (SmuIvMonitorSetup)monitor.Sequence.Add(set.Unit.Translate("SMU2"));
				m2.Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
				m1.IMonitor.RangingMode = SmuRanging.Mode.Fixed;
				m1.IMonitor.RangeBoundary = set.SmuMonitorSetup.TranslateImRange("1mA");
				m2.VMonitor.RangingMode = SmuRanging.Mode.Fixed;
				m2.VMonitor.RangeBoundary = set.SmuMonitorSetup.TranslateVmRange("20V");
				// The HRSMU has no 1 A range.
				Assert.Throws<SmuImRangeOutOfOptionsException>(() => m1.IMonitor.RangeBoundary = set.SmuMonitorSetup.TranslateImRange("1A"));
				DatumDescriptorSet selection = new DatumDescriptorSet();
				selection.Add(new DatumDescriptor(m1.IMonitor.DatumName));
				selection.Add(new DatumDescriptor(m2.VMonitor.DatumName));
				monitor.SelectData(selection);
				monitor.SetUp();
				monitor.ThrowOnError();
				Assert.Contains("RI 1,-17", bench.Sent);
				Assert.Contains("RV 2,-12", bench.Sent);
			}
		}

		[Fact]
		public void J21_SetTranslatorSetQuery_ReplacesTheTranslatorsAndNullRestoresTheDefault()
		{
			IParameterTranslatorSet own = new DefaultParameterTranslatorSet();
			string asked = null;
			Setup.SetTranslatorSetQuery(model => { asked = model; return own; });
			try
			{
				Assert.Same(own, Setup.GetTranslatorSetFrom("4155C"));
				Assert.Equal("4155C", asked);
			}
			finally
			{
				Setup.SetTranslatorSetQuery(null);
			}
			Assert.NotSame(own, Setup.GetTranslatorSetFrom("4155C"));
			Assert.IsType<DefaultParameterTranslatorSet>(Setup.GetTranslatorSetFrom("4155C"));
		}

		[Fact]
		public void J22_StubSetups_KeepTheirFixedValuesAndSendNothing()
		{
			using (Bench bench = Bench.Open4156C())
			{
				WaitTimeSetupStub wait = new WaitTimeSetupStub(bench.Context);
				wait.SourceCoeff = new QualifiedDouble(2);
				wait.MonitorOffset = new QualifiedDouble(1);
				wait.SourceStat = Switch.Off;
				Assert.True(double.IsNaN(wait.SourceCoeff.Value));
				Assert.True(double.IsNaN(wait.MonitorOffset.Value));
				Assert.Same(Switch.On, wait.SourceStat);

				HsAdcSetupStub hsAdc = new AdcSetup(bench.Context).HsAdc;
				hsAdc.Mode = HsAdcAveragingSetupStub.AveragingMode.Plc;
				Assert.Same(hsAdc.Plc, hsAdc.Averaging);
				Assert.Equal(string.Empty, hsAdc.Mode.ToString());
				hsAdc.Plc.CoeffValue = 8;
				hsAdc.Plc.Coeff = new QualifiedDouble(8);
				Assert.Equal(1, hsAdc.Plc.CoeffValue);
				Assert.True(double.IsNaN(hsAdc.Plc.Coeff.Value));

				wait.SetUp();
				hsAdc.SetUp();
				hsAdc.Plc.SetUp();
				Assert.Empty(bench.Sent);
			}
		}
	}
}
