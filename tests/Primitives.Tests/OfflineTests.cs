using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

namespace Primitives.Tests
{
	public class OfflineTests
	{
		[Fact]
		public void J6_Offline_StaircaseReadsNullControlUnitIOSyntheticRecords()
		{
			NullSetupContext ctx = new NullSetupContext(UnitConfiguration.CreateAg4155CMockUp(new NullControlUnitIO()));
			SmuDescriptor smu1 = ctx.Configuration.Map.GetSmuDescriptor(0);
			SmuDescriptor smu2 = ctx.Configuration.Map.GetSmuDescriptor(1);
			MultiChannelPortSetup port = new MultiChannelPortSetup(ctx);
			port.Add(smu1);
			port.Add(smu2);
			port.SetUp();
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(ctx);
			foreach (SmuDescriptor smu in new[] { smu1, smu2 })
			{
				SmuIvBiasSetup b = (SmuIvBiasSetup)bias.Sequence.Add(smu);
				b.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
				b.VBias.Source = new QualifiedDouble(1);
				b.VBias.Compliance = new QualifiedDouble(0.01);
			}
			bias.SetUp();
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(ctx);
			DatumDescriptorSet selection = new DatumDescriptorSet();
			selection.Add(new DatumDescriptor(((SmuIvMonitorSetup)monitor.Sequence.Add(smu1)).IMonitor.DatumName));
			selection.Add(new DatumDescriptor(((SmuIvMonitorSetup)monitor.Sequence.Add(smu2)).IMonitor.DatumName));
			IChannelDataReader reader = monitor.SelectData(selection);
			monitor.SetUp();
			monitor.ThrowOnError();
			new InternalTrigger(ctx).Trigger();

			// Staircase without a sweep: one point, one record a channel, the n-th counting n*1000 on the 10 nA range.
			IQualifiedDouble[] values = new IQualifiedDouble[2];
			Assert.Equal(2, reader.Read(1000, values, 0));
			Assert.True(reader.DataEnded);
			Assert.Equal(1e-11, values[0].Value, 15);
			Assert.Equal(2e-11, values[1].Value, 15);
			Assert.Equal(-1, reader.Read(1000, values, 0));
			port.SetDown();

			Assert.Throws<OfflineOperationException>(() => ctx.Cuio.ReadAsInt());
			Assert.Throws<OfflineOperationException>(() => ctx.Cuio.QueryAsInt(new OpcQ(), 1000));
		}
	}
}
