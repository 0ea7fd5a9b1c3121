/*
 * Base for instrument mainframes. The constructor sends an identification query and parses the
 * comma-separated reply. Any failure during that query falls back to parsing an array of nulls,
 * one per IdnQR field, so the constructor does not throw past its null check. Each subclass
 * supplies a fixed model string and a time stamp flag: true for 4155C and 4156C, false for 4155B
 * and 4156B. The line frequency is read from the control unit I/O whenever it is asked for.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
	using Agilent.B1500.InterOpModels;

	public abstract class MainFrame : AutoMarshalByRefObject, IMainFrame, ICapable {
		public abstract bool TimeStampCapable {
			get;
		}

		public MainFrame()
			: this(new NullControlUnitIO()) {
		}

		public MainFrame(IControlUnitIO cuio) {
			Throw.ForNull(cuio);

			this.cuio = cuio;

			try {
				// The buffer is cleared first so the read that follows returns the reply to this
				// query.
				cuio.ClearBuffer();
				cuio.Write(new IdnQ());

				idnQR = IdnQR.Parse(cuio.ReadCsvAsStringArray());
			}
			catch {
				idnQR = IdnQR.Parse(CreateEmptyResponse());
			}
		}

		public string Model {
			get { return GetModel(); }
		}

		public string RomRevision {
			get { return idnQR.Rom; }
		}

		public string LicensingHostId {
			get { return License.LicenseServiceProvider.GetHostId(); }
		}

		public IDescriptor LineFrequency {
			get { return GetLineFrequency(); }
		}

		protected abstract string GetModel();

		private string[] CreateEmptyResponse() {
			// Sized from the IdnQR.Fields enum, so the array always has one slot per field.
			return new string[System.Enum.GetValues(typeof(IdnQR.Fields)).Length];
		}

		private IDescriptor GetLineFrequency() {
			// Only 50 Hz and 60 Hz are mapped. Any other value throws InvalidOperationException.
			switch (cuio.LineFrequency) {
				case SystLfr.Frequencies.F50Hz: return LineFreqOption.LF50Hz;
				case SystLfr.Frequencies.F60Hz: return LineFreqOption.LF60Hz;
				default: throw new System.InvalidOperationException();
			}
		}

		private IControlUnitIO cuio;
		private IdnQR idnQR;

		// ForIqlInterpreter
		public class LineFreqOption {
			public static readonly IDescriptor LF50Hz;
			public static readonly IDescriptor LF60Hz;
			public static readonly IDescriptorSet Set;

			/// <summary>
			/// Set contains exactly the two descriptor instances that GetLineFrequency returns.
			/// </summary>
			static LineFreqOption() {
				DescriptorSet set = new DescriptorSet();
				set.Add(LF50Hz = new Descriptor("50Hz"));
				set.Add(LF60Hz = new Descriptor("60Hz"));

				Set = set;
			}
		}
	}

	public class Ag4155CMainFrame : MainFrame {
		public Ag4155CMainFrame() : this(new NullControlUnitIO()) {
		}

		public Ag4155CMainFrame(IControlUnitIO cuio) : base(cuio) {
		}

		public override bool TimeStampCapable { get { return true; } }

		protected override string GetModel() {
			return "4155C";
		}
	}

	public class Ag4156CMainFrame : MainFrame {
		public Ag4156CMainFrame() : this(new NullControlUnitIO()) {
		}

		public Ag4156CMainFrame(IControlUnitIO cuio) : base(cuio) {
		}

		public override bool TimeStampCapable { get { return true; } }

		protected override string GetModel() {
			return "4156C";
		}
	}

	public class Ag4155BMainFrame : MainFrame {
		public Ag4155BMainFrame() : this(new NullControlUnitIO()) {
		}

		public Ag4155BMainFrame(IControlUnitIO cuio) : base(cuio) {
		}

		public override bool TimeStampCapable { get { return false; } }

		protected override string GetModel() {
			return "4155B";
		}
	}

	public class Ag4156BMainFrame : MainFrame {
		public Ag4156BMainFrame() : this(new NullControlUnitIO()) {
		 }

		public Ag4156BMainFrame(IControlUnitIO cuio)
			: base(cuio) {
		}

		public override bool TimeStampCapable { get { return false; } }

		protected override string GetModel() {
			return "4156B";
		}
	}
}
