using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Example
{
	/// <summary>
	/// The caller's part against the stand-in instrument: identify a 4156C, find its units, sweep SMU1 from 0 to 2 V
	/// into its 1 kOhm load and print the V-I pairs.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			SimulatedAnalyzer instrument = new SimulatedAnalyzer("4156C", 50, "GNDU,0", "HRSMU,0", "HRSMU,0", "HRSMU,0", "HRSMU,0", "0,0", "0,0", "VSUVMUHR,0", "PGU,0");
			ControlUnitIO cuio = new ControlUnitIO(instrument);
			try
			{
				MainFrame mainFrame = new Ag4156CMainFrame(cuio);
				Console.WriteLine("Model {0}, ROM {1}, line frequency {2}", mainFrame.Model, mainFrame.RomRevision, mainFrame.LineFrequency.Name);
				SetupContext context = new SetupContext(new UnitConfiguration(mainFrame, cuio), cuio, new MatrixSetupContext(new MatrixConfiguration()));
				Setup.PresetGlobal(context);
				foreach (ChannelUnit unit in context.Configuration.GetChannelUnits())
				{
					Console.WriteLine("  {0} on channel {1}", unit.GetType().Name, unit.Channel.Number);
				}

				SmuDescriptor smu = context.Configuration.Map.GetSmuDescriptor(0);
				MultiChannelPortSetup port = new MultiChannelPortSetup(context);
				port.Add(smu);
				port.SetUp();

				IvSweepSourceSetup source = new IvSweepSourceSetup(context, smu, context.Configuration.Map.GetSmuDescriptor(1));
				source.Secondary.Disable();
				source.Primary.Effective = PrimaryIvSweepSetup.SetupSwitch.VSweep;
				source.Primary.VSweep.Start = new QualifiedDouble(0);
				source.Primary.VSweep.Stop = new QualifiedDouble(2);
				source.Primary.VSweep.StepWidth = new QualifiedDouble(0.5);
				source.Primary.VSweep.Compliance = new QualifiedDouble(0.01);
				source.SetUp();

				IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(context);
				SmuIvMonitorSetup current = (SmuIvMonitorSetup)monitor.Sequence.Add(smu);
				DatumDescriptorSet selection = new DatumDescriptorSet();
				selection.Add(new DatumDescriptor(source.Primary.Sweep.DatumName));
				selection.Add(new DatumDescriptor(current.IMonitor.DatumName));
				IChannelDataReader forced = source.SelectData(selection);
				IChannelDataReader measured = monitor.SelectData(selection);
				monitor.SetUp();
				monitor.ThrowOnError();

				new InternalTrigger(context).Trigger();
				IQualifiedDouble[] v = new IQualifiedDouble[1];
				IQualifiedDouble[] i = new IQualifiedDouble[1];
				while (measured.Read(10000, i, 0) != -1 && forced.Read(10000, v, 0) != -1)
				{
					Console.WriteLine("  V = {0} V, I = {1} A", v[0].Value, i[0].Value);
				}
				port.SetDown();
			}
			finally
			{
				cuio.Close();
			}
		}
	}
}
