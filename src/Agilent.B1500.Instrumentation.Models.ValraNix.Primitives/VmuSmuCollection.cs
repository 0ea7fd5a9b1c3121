namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System;

	/// <summary>
	/// The collection class for VMU.
	/// </summary>
	public class VmuSmuCollection : ChannelUnitCollection,
		ServiceInterface.IVmuSmuCollection, IChannelUnitCollectable {

		/// <summary>
		/// The default constructor.
		/// </summary>
		public VmuSmuCollection() { }

		/// <summary>
		/// Constructs the instance and adds the specified channel units.
		/// </summary>
		/// <param name="units">the channel units to be added</param>
		public VmuSmuCollection(params VmuSmu[] units) : base(units) { }

		/// <summary>
		/// The internal copy constructor.
		/// </summary>
		/// <param name="x">the source for copying</param>
		protected VmuSmuCollection(VmuSmuCollection x) : base(x) { }

		ServiceInterface.IVmuSmu ServiceInterface.IVmuSmuCollection.this[int index] { get { return this[index]; } }

		/// <summary>
		/// Returns the channel unit with the specified index.
		/// </summary>
		/// <param name="index">the index of the channel unit to be returned</param>
		public new VmuSmu this[int index] { get { return (VmuSmu)base[index]; } }

		#region IVmuSmuCollection implementation

		/// <summary>
		/// Returns the array converted from the collection.
		/// </summary>
		/// <returns>the array</returns>
		ChannelUnit[] IChannelUnitCollectable.ToArray() { return this.ToArray(); }

		/// <summary>
		/// Returns the array converted from the collection.
		/// </summary>
		/// <returns>the array</returns>
		public new VmuSmu[] ToArray() { return (VmuSmu[])ToArray(typeof(VmuSmu)); }

		#endregion IVmuSmuCollection implementation

		/// <summary>
		/// Clones the instance and returns the clone.
		/// </summary>
		/// <returns>the clone of the instance</returns>
		public override object Clone() { return new VmuSmuCollection(this); }

		/// <summary>
		/// Collects the specified channel units if needed.
		/// </summary>
		/// <param name="ch">the channel unit to be collected</param>
		/// <param name="untQR">the query result for the UNT of the channel module</param>
		/// <returns>true if collected</returns>
		public bool Collect(Intrinsics.Channel ch, Intrinsics.UntQR untQR) {
			try {
				Intrinsics.VmuChannel vmuChannel = ch as Intrinsics.VmuChannel;
				if (vmuChannel == null) return false; // unmatched
				if (this.IndexOf(vmuChannel) >= 0) return false; // already collected

				if (untQR.Model != "VSUVMUHR" &&
					untQR.Model != "VSUVMU") return false; // unmatched

				this.Add(new VmuSmu(vmuChannel, untQR.Revision));
				return true;
			}
			catch (NullReferenceException) {
				throw new ArgumentNullException();
			}
		}
	}
}
