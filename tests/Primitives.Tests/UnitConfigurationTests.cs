using System;
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	public class UnitConfigurationTests
	{
		// HPSMUs on channels 1 and 4 around an MPSMU and an HRSMU.
		private static readonly string[] mixed = { "GNDU,0", "HPSMU,0", "MPSMU,0", "HRSMU,0", "HPSMU,0", "0,0", "0,0", "VSUVMUHR,0", "PGU,0" };

		[Fact]
		public void J4_UnitConfiguration_MapsTheUnitsTheInstrumentReports()
		{
			RecordingIO io = new RecordingIO(new SimulatedAnalyzer("4156C", 50, mixed));
			ControlUnitIO cuio = new ControlUnitIO(io);
			MainFrame mainFrame = new Ag4156CMainFrame(cuio);
			io.Written.Clear();
			UnitConfiguration config = new UnitConfiguration(mainFrame, cuio);
			Assert.Equal(new[] { "UNT?" }, io.Written);
			Assert.Equal(mixed, config.SlotConfiguration);
			Assert.Equal(new[] { 2, 1, 1, 2, 2, 1, 2 }, new[] { config.HpSmus.Count, config.MpSmus.Count, config.HrSmus.Count,
				config.Vsus.Count, config.Vmus.Count, config.Gndus.Count, config.HvSpgus.Count });
			Assert.Same(config.MpSmus[0], new MpSmuCollection(config.MpSmus.ToArray())[0]);

			// SMUs numbered in channel order over all models; then VSU, VMU, PGU and GNDU.
			ResourceMap map = config.Map;
			List<string> seen = new List<string>();
			for (int i = 0; i < map.ResourceDescriptors.Count; i++)
			{
				IResourceDescriptor d = map.ResourceDescriptors[i];
				ChannelUnit unit = map[d];
				seen.Add(d + ":" + unit.Channel.Number + ":" + unit.Model + ":" + config.Ports[unit.Channel].GetType().Name);
			}
			Assert.Equal(new[] { "SMU1:1:HPSMU:SmuPort", "SMU2:2:MPSMU:SmuPort", "SMU3:3:HRSMU:SmuPort", "SMU4:4:HPSMU:SmuPort",
				"VSU1:21:VSUVMU:ChannelUnitPort", "VSU2:22:VSUVMU:ChannelUnitPort", "VMU1:23:VSUVMU:VmuSmuPort", "VMU2:24:VSUVMU:VmuSmuPort",
				"PGU1:27:PGU:SpguPort", "PGU2:28:PGU:SpguPort", "GNDU:26:GNDU:GnduSmuPort" }, seen);
			Assert.IsType<HpSmuQualifier>(map.GetSmuDescriptor(3).Qualifier);
			Assert.Equal("IS1 VM2 VG", map.GetVsuDescriptors()[0].IName + " " + map.GetVmuDescriptors()[1].VName + " " + map.GetGnduDescriptors()[0].VName);
			Assert.Throws<ArgumentOutOfRangeException>(() => map[SmuDescriptor.CreateVirtual(5)]);
			cuio.Close();
		}

		[Fact]
		public void J4_Mask_HidesASlotUntilUnmasked()
		{
			using (Bench bench = Bench.Open4156C())
			{
				UnitConfiguration config = bench.Context.Configuration;
				ModuleSlot smu2 = ModuleSlot.Enumerate()[2];
				config.Mask(smu2);
				config.Mask(ModuleSlot.Enumerate()[7]);
				Assert.Equal("SMU1 SMU3 SMU4", Names(config.Map.GetSmuDescriptors()));
				Assert.Equal(0, config.Map.GetVsuDescriptors().Count);
				Assert.Throws<ArgumentOutOfRangeException>(() => config.Map[SmuDescriptor.CreateVirtual(2)]);
				Assert.Null(config.Ports[Channel.FromSlot(smu2)[0]]);
				Assert.Equal(4, config.MasklessMap.GetSmuDescriptors().Count);
				config.Unmask(smu2);
				Assert.Equal("SMU1 SMU2 SMU3 SMU4", Names(config.Map.GetSmuDescriptors()));
				Assert.Equal(2, config.Map[SmuDescriptor.CreateVirtual(2)].Channel.Number);
				Assert.NotNull(config.Ports[Channel.FromSlot(smu2)[0]]);
			}
		}

		[Theory]
		[InlineData("4155C", "MPSMU", "VSUVMUHR")]
		[InlineData("4156C", "HRSMU", "VSUVMUHR")]
		[InlineData("4155B", "MPSMU", "VSUVMU")]
		[InlineData("4156B", "HRSMU", "VSUVMU")]
		public void J4_MockUps_ConfigureTheModelsStandardUnits(string model, string smu, string vsuVmu)
		{
			UnitConfiguration config = model == "4155C" ? UnitConfiguration.CreateAg4155CMockUp(null)
				: model == "4156C" ? UnitConfiguration.CreateAg4156CMockUp(null)
				: model == "4155B" ? UnitConfiguration.CreateAg4155BMockUp(null)
				: UnitConfiguration.CreateAg4156BMockUp(null);
			Assert.Equal(model, config.MainFrame.Model);
			Assert.Equal(new[] { "GNDU,0", smu + ",1", smu + ",1", smu + ",1", smu + ",1", "0,0", "0,0", vsuVmu + ",0", "PGU,0" }, config.SlotConfiguration);
			Assert.Equal(new[] { 4, 2, 2, 1, 2 }, new[] { config.GetSmus().Length, config.Vsus.Count, config.Vmus.Count, config.Gndus.Count, config.HvSpgus.Count });
			Assert.Equal(smu, config.Map[SmuDescriptor.CreateVirtual(4)].Model);
		}

		[Fact]
		public void J5_SetupContext_WorksOnItsOwnCopyOfTheConfiguration()
		{
			using (Bench bench = Bench.Open4156C())
			{
				UnitConfiguration config = new UnitConfiguration(bench.MainFrame, bench.Cuio);
				MatrixSetupContext matrix = new MatrixSetupContext(new MatrixConfiguration());
				SetupContext context = new SetupContext(config, bench.Cuio, matrix);
				Assert.NotSame(config, context.Configuration);
				context.Configuration.Mask(ModuleSlot.Enumerate()[1]);
				Assert.Equal(4, config.Map.GetSmuDescriptors().Count);
				Assert.Equal(10, context.GetResourceDescriptors().Count);
				Assert.Throws<ArgumentNullException>(() => new SetupContext(config, bench.Cuio, null));
				Assert.Throws<ArgumentNullException>(() => Setup.PresetGlobal(null));
				Assert.Same(context, Setup.PresetGlobal(context));
				Assert.Same(context, Setup.GlobalContext);
			}
		}

		[Fact]
		public void J5_BuildProc_PublishesTheChannelOfEveryUnitMaskedOrNot()
		{
			using (Bench bench = Bench.Open4156C())
			{
				bench.Context.Configuration.Mask(ModuleSlot.Enumerate()[2]);
				bench.Context.BuildProc();
				Assert.Equal(2, ModuleDescriptorsWriter.GetChannelNumber(SmuDescriptor.CreateVirtual(2)));
				Assert.Equal(28, ModuleDescriptorsWriter.GetChannelNumber(SpguDescriptor.CreateVirtual(2)));
				Assert.Equal(26, ModuleDescriptorsWriter.GetChannelNumber(SmuDescriptor.CreateGndu()));
				Assert.Equal(-1, ModuleDescriptorsWriter.GetChannelNumber(SmuDescriptor.CreateVirtual(5)));
			}
		}

		private static string Names(SmuDescriptorSet set)
		{
			string[] names = new string[set.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = set[i].ToString();
			}
			return string.Join(" ", names);
		}
	}
}
