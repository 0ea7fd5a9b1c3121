/*
 * Supplies the Smu base with the MP variant's traits, monitor data decoders and descriptor
 * factory, and the model string "MPSMU".
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class MpSmu : Smu, IMpSmu {
		public MpSmu() {
		}

		public MpSmu(Channel channel)
			: this(channel, null) {
		}

		public MpSmu(Channel channel, string revision)
			: base(channel, revision) {
		}

		// Smu
		public override SmuTraits Traits {
			get { return traits; }
		}

		// Smu
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr) {
			return new MpSmuImDataDecoder(datumDscr);
		}

		// Smu
		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr) {
			return new MpSmuVmDataDecoder(datumDscr);
		}

		public override SmuDescriptor CreateDescriptor(int number) {
			return SmuDescriptor.CreateMp(number);
		}

		// Smu
		protected override string GetModel() {
			return "MPSMU";
		}

		/// <summary>
		/// One traits instance is shared by every MpSmu object.
		/// </summary>
		private static readonly MpSmuTraits traits = new MpSmuTraits();
	}
}
