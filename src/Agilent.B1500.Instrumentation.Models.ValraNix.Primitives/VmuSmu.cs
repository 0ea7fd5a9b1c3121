namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System;

	/// <summary>
	/// The class for VMU.
	/// </summary>
	public class VmuSmu : Smu, ServiceInterface.IVmuSmu {

		/// <summary>
		/// The default constructor.
		/// </summary>
		public VmuSmu() { }

		/// <summary>
		/// Constructs the instance and assigns the specified channel.
		/// </summary>
		/// <param name="ch">the channel</param>
		/// <param name="revision">the revision</param>
		public VmuSmu(Intrinsics.VmuChannel ch, string revision) : base(ch, revision) { }

		/// <summary>
		/// Gets the traits.
		/// </summary>
		public override SmuTraits Traits { get { return traits; } }

		/// <summary>
		/// Creates a SmuMonitorDataDecoder for I.
		/// </summary>
		/// <param name="datumDscr">the descriptor of the datum</param>
		/// <returns>the decoder object</returns>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DataModels.DatumDescriptor datumDscr) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Creates a SmuMonitorDataDecoder for V.
		/// </summary>
		/// <param name="datumDscr">the descriptor of the datum</param>
		/// <returns>the decoder object</returns>
		public override SmuMonitorDataDecoder CreateVmDataDecoder(DataModels.DatumDescriptor datumDscr) {
			return new VmuVmDataDecoder(datumDscr);
		}

		/// <summary>
		/// Creates a SmuDescriptor with the specified number.
		/// </summary>
		/// <param name="number">a channel number</param>
		/// <returns>a descriptor</returns>
		public override ServiceInterface.SmuDescriptor CreateDescriptor(int number) { return ServiceInterface.SmuDescriptor.CreateVmu(number); }

		/// <summary>
		/// Gets the model name.
		/// </summary>
		/// <returns>the model name</returns>
		protected override string GetModel() {
			return "VSUVMU";
		}

		// the constant
		private static readonly VmuSmuTraits traits = new VmuSmuTraits();
	}
}
