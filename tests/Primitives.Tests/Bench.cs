using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

// Setup keeps a global context: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Primitives.Tests
{
	/// <summary>
	/// What a caller builds before any setup: the simulated instrument (behind a recorder of what is written to it),
	/// ControlUnitIO, the mainframe, the unit configuration and the setup context; and the caller's steps that several
	/// tests share.
	/// </summary>
	internal sealed class Bench : IDisposable
	{
		public static readonly string[] Slots4156C = { "GNDU,0", "HRSMU,0", "HRSMU,0", "HRSMU,0", "HRSMU,0", "0,0", "0,0", "VSUVMUHR,0", "PGU,0" };
		public static readonly string[] Slots4155C = { "GNDU,0", "MPSMU,0", "MPSMU,0", "MPSMU,0", "MPSMU,0", "0,0", "0,0", "VSUVMUHR,0", "PGU,0" };

		public readonly SimulatedAnalyzer Instrument;
		public readonly RecordingIO IO;
		public readonly ControlUnitIO Cuio;
		public readonly MainFrame MainFrame;
		public readonly SetupContext Context;

		private Bench(SimulatedAnalyzer instrument, Func<ControlUnitIO, MainFrame> mainFrame)
		{
			this.Instrument = instrument;
			this.IO = new RecordingIO(instrument);
			this.Cuio = new ControlUnitIO(this.IO);
			this.MainFrame = mainFrame(this.Cuio);
			this.Context = new SetupContext(new UnitConfiguration(this.MainFrame, this.Cuio), this.Cuio, new MatrixSetupContext(new MatrixConfiguration()));
			Setup.PresetGlobal(this.Context);
			this.IO.Written.Clear();
		}

		public static Bench Open4156C()
		{
			return new Bench(new SimulatedAnalyzer("4156C", 50, Slots4156C), cuio => new Ag4156CMainFrame(cuio));
		}

		public static Bench Open4155C()
		{
			return new Bench(new SimulatedAnalyzer("4155C", 60, Slots4155C), cuio => new Ag4155CMainFrame(cuio));
		}

		public SmuDescriptor Smu(int index)
		{
			return this.Context.Configuration.Map.GetSmuDescriptor(index);
		}

		public SpguDescriptor Spgu(int index)
		{
			return this.Context.Configuration.Map.GetSpguDescriptor(index);
		}

		// SMU5: the slot is empty on the bench's instruments.
		public static Channel EmptyChannel()
		{
			return Channel.FromSlot(ModuleSlot.Enumerate()[5])[0];
		}

		/// <summary>Connects the given SMUs (by index) and disconnects every other unit.</summary>
		public MultiChannelPortSetup Connect(params int[] smus)
		{
			MultiChannelPortSetup port = new MultiChannelPortSetup(this.Context);
			foreach (int i in smus)
			{
				port.Add(Smu(i));
			}
			port.SetUp();
			return port;
		}

		/// <summary>Connects SMU1..SMU3 and builds a sweep source: SMU1 primary, SMU3 secondary (disabled).</summary>
		public IvSweepSourceSetup SweepSource()
		{
			Connect(0, 1, 2);
			IvSweepSourceSetup source = new IvSweepSourceSetup(this.Context, Smu(0), Smu(2));
			source.Secondary.Disable();
			this.Sent.Clear();
			return source;
		}

		/// <summary>Connects SMU1 and SMU2 and biases them, not set up yet: SMU1 forces 1 V and SMU2 2 mA, each within the given compliance.</summary>
		public MultiChannelBiasSetup Bias(double iCompliance, double vCompliance)
		{
			Connect(0, 1);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(this.Context);
			SmuIvBiasSetup v = (SmuIvBiasSetup)bias.Sequence.Add(Smu(0));
			v.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			v.VBias.Source = new QualifiedDouble(1);
			v.VBias.Compliance = new QualifiedDouble(iCompliance);
			SmuIvBiasSetup i = (SmuIvBiasSetup)bias.Sequence.Add(Smu(1));
			i.IBias.Source = new QualifiedDouble(2e-3);
			i.IBias.Compliance = new QualifiedDouble(vCompliance);
			return bias;
		}

		/// <summary>A monitor per datum name: "I3" monitors the current of SMU3, "V2" the voltage of SMU2.</summary>
		public IvSweepMonitorSetup Monitor(params string[] names)
		{
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(this.Context);
			foreach (string name in names)
			{
				SmuIvMonitorSetup setup = (SmuIvMonitorSetup)monitor.Sequence.Add(Smu(name[1] - '1'));
				setup.Effective = name[0] == 'V' ? SmuIvMonitorSetup.SetupSwitch.VMonitor : SmuIvMonitorSetup.SetupSwitch.IMonitor;
			}
			return monitor;
		}

		/// <summary>The caller's read: select the data (time stamp first), set up, trigger, read every row.</summary>
		public List<IQualifiedDouble[]> Measure(IvSweepMonitorSetup monitor, Action afterSetUp = null)
		{
			DatumDescriptorSet selection = new DatumDescriptorSet();
			monitor.CollectTimeStampData(selection);
			for (int i = 0; i < monitor.Sequence.Count; i++)
			{
				selection.Add(new DatumDescriptor(((SmuIvMonitorSetup)monitor.Sequence[i]).Monitor.DatumName));
			}
			IChannelDataReader reader = monitor.SelectData(selection);
			monitor.SetUp();
			if (afterSetUp != null)
			{
				afterSetUp();
			}
			monitor.ThrowOnError();
			new InternalTrigger(this.Context).Trigger();
			List<IQualifiedDouble[]> rows = new List<IQualifiedDouble[]>();
			IQualifiedDouble[] row = new IQualifiedDouble[reader.DatumDscrs.Count];
			while (reader.Read(10000, row, 0) != -1)
			{
				rows.Add(row);
				row = new IQualifiedDouble[row.Length];
			}
			return rows;
		}

		/// <summary>One reading, e.g. Spot("I1").</summary>
		public IQualifiedDouble Spot(string name)
		{
			return Measure(Monitor(name))[0][0];
		}

		/// <summary>The commands written since the bench was opened or last cleared.</summary>
		public List<string> Sent
		{
			get { return this.IO.Written; }
		}

		public void Dispose()
		{
			this.Cuio.Close();
		}
	}

	/// <summary>Passes everything to the instrument and records the command strings written to it.</summary>
	internal sealed class RecordingIO : IDeviceIO
	{
		private readonly IDeviceIO io;
		public readonly List<string> Written = new List<string>();

		public RecordingIO(IDeviceIO io)
		{
			this.io = io;
		}

		public event SrqEventHandler SrqAsserted
		{
			add { this.io.SrqAsserted += value; }
			remove { this.io.SrqAsserted -= value; }
		}

		public int Timeout
		{
			get { return this.io.Timeout; }
			set { this.io.Timeout = value; }
		}

		public string ListSeparator
		{
			get { return this.io.ListSeparator; }
			set { this.io.ListSeparator = value; }
		}

		public void Write(string command)
		{
			lock (this.Written)
			{
				this.Written.Add(command);
			}
			this.io.Write(command);
		}

		public int ReadAsInt() { return this.io.ReadAsInt(); }
		public string ReadAsString() { return this.io.ReadAsString(); }
		public string[] ReadListAsStringArray() { return this.io.ReadListAsStringArray(); }
		public byte[] ReadAsByteArray(int count) { return this.io.ReadAsByteArray(count); }
		public byte ReadStatusByte() { return this.io.ReadStatusByte(); }
		public void Clear() { this.io.Clear(); }
		public void ClearReadBuffer() { this.io.ClearReadBuffer(); }
		public void Close() { this.io.Close(); }
		public void ThrowTimeoutException() { this.io.ThrowTimeoutException(); }
	}
}
