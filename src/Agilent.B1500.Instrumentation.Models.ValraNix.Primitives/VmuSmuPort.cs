namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

	/// <summary>
	/// The class of a port for VMU.
	/// </summary>
	public class VmuSmuPort : ChannelUnitPort {

		/// <summary>
		/// Constructs the instance.
		/// </summary>
		/// <param name="unit">a VMU</param>
		public VmuSmuPort(VmuSmu unit) : base(Verify.NotNull(unit).Channel) { }

		/// <summary>
		/// Idles the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void IdleChannel(IControlUnitIO cuio) {
			cuio.Write(new Intrinsics.Cn(channel));
		}

		/// <summary>
		/// Activates the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void ActivateChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Intrinsics.Cn(channel));
		}

		/// <summary>
		/// Inactivates the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void InactivateChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Intrinsics.Cl(channel));
		}

		/// <summary>
		/// Dampens the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void DampChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Intrinsics.Cn(channel));
		}

		/// <summary>
		/// Stabilizes the channel.
		/// </summary>
		/// <param name="cuio">the control unit I/O</param>
		protected override void StabilizeChannel(IControlUnitIO cuio) {
			cuio.Write(new Intrinsics.Cn(channel));
		}
	}
}
