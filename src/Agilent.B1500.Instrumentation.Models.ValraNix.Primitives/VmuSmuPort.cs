namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using cn = Intrinsics.Cn;
	using cl = Intrinsics.Cl;

	/// <summary>
	/// The class of a port for VMU.
	/// </summary>
	public class VmuSmuPort : ChannelUnitPort {

		/// <summary>
		/// Constructs the instance.
		/// </summary>
		/// <param name="unit">a VMU</param>
		public VmuSmuPort(VmuSmu unit) : base(Verify.NotNull((Smu)unit).Channel) { }

		/// <summary>
		/// Idles the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void IdleChannel(IControlUnitIO cuio) {
			cuio.Write(new cn(channel));
		}

		/// <summary>
		/// Activates the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void ActivateChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new cn(channel));
		}

		/// <summary>
		/// Inactivates the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void InactivateChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new cl(channel));
		}

		/// <summary>
		/// Dampens the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void DampChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new cn(channel));
		}

		/// <summary>
		/// Stabilizes the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void StabilizeChannel(IControlUnitIO cuio) {
			cuio.Write(new cn(channel));
		}
	}
}
