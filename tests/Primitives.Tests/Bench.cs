using System;
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Xunit;

// Setup keeps a global context: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Primitives.Tests
{
	/// <summary>
	/// What a caller builds before any setup: the simulated instrument (behind a recorder of what is written to it),
	/// ControlUnitIO, the mainframe, the unit configuration and the setup context.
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
