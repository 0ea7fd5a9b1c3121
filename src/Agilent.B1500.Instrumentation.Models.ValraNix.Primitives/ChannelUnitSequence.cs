/*
 * An ordered channel unit collection that callers can edit: it makes the base class's AddRange and
 * Sort public and adds Move for reordering, while the base still rejects null and duplicate units.
 */
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	
	/// <include file='ChannelUnitSequence.xml' path='doc/member[@name="ChannelUnitSequence"]/*'/>
	public class ChannelUnitSequence :
		ChannelUnitCollection,
		IChannelUnitSequence,
		IChannelUnitCollection
	{
		/// <summary>Constructor.</summary>
		public ChannelUnitSequence() : base() {}

		/// <summary>Constructor.</summary>
		public ChannelUnitSequence(params ChannelUnit[] units) : base(units) {}

		/// <summary>Constructor.</summary>
		protected ChannelUnitSequence(ChannelUnitSequence x) : base(x) {}

		/// <summary>
		/// The copy gets its own list holding the same unit references, built through the base copy
		/// constructor.
		/// </summary>
		public override object Clone() {
			return new ChannelUnitSequence(this);
		}

		/// <summary>Moves unit to the specified index.</summary>
		public void Move(int from, int to) {
			// Both indices must lie in 0..Count-1. The value Count-1 is still valid for to,
			// because after the removal it is the insert position at the end.
			if (from < 0 || from >= Count || to < 0 || to >= Count) {
				throw new System.ArgumentOutOfRangeException();
			}
			if (from == to) {
				return;
			}
			// The unit is removed before it is inserted so that the base duplicate check does not
			// reject it. Here to indexes the shortened list: for example, [A,B,C,D] with Move(0,2)
			// becomes [B,C,D] and then [B,C,A,D].
			ChannelUnit temp = this[from];
			RemoveAt(from);
			Insert(to, temp);
		}

		/// <summary>Provides access point to the underlying member.</summary>
		public void AddRange(ChannelUnit[] units) {
			// The base checks the array for nulls and internal duplicates, and each unit against
			// those already held, before adding anything.
			base.AddRange(units);
		}

		/// <summary>Provides access point to the underlying member.</summary>
		public void Sort() {
			// Orders units by channel, then by model, using ChannelUnitComparer.
			base.Sort();
		}
	}
}
