using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

	/// <summary>Provides channel unit collection.</summary>
	/// <design>
	/// <para>
	/// IList is frequently used by most of the .NET framework components.
	/// However, implementing descendant class of CollectionBase or ArrayList causes many interface method just to delegate the task to private component.
	/// This class might excape those control by copying implementation of the interface, which class has no choice to do since it also inherits another
	/// base class.
	/// It also exports collection members to protect it from modifications outside the descendants.
	/// </para></design>
	public abstract class ChannelUnitCollection :
		Agilent.B1500.ObjectModels.VolatileObject,
		Spa.Primitives.ServiceInterface.IChannelUnitCollection
	{
		/// <summary>
		/// An empty collection starts with its own list, so nothing outside this class or its
		/// descendants can change it.
		/// </summary>
		protected ChannelUnitCollection() {
			units = new System.Collections.ArrayList();
		}
		protected ChannelUnitCollection(params ChannelUnit[] units) {
			// The array is checked for nulls and duplicates before it is copied, so a bad array
			// leaves nothing half-built.
			this.units = new System.Collections.ArrayList(VerifyNoNullNoDup(units));
		}
		protected ChannelUnitCollection(ChannelUnitCollection x) {
			// ArrayList.Clone copies only the list. Both collections then hold the same
			// ChannelUnit objects.
			this.units = (System.Collections.ArrayList)x.units.Clone();
		}

		public int Count { get { return units.Count; } }
		public bool IsSynchronized { get { return units.IsSynchronized; } }
		public object SyncRoot { get { return units.SyncRoot; } }
		Spa.Primitives.ServiceInterface.IChannelUnit
			Spa.Primitives.ServiceInterface.IChannelUnitCollection.this[int index] { get { return (ChannelUnit)units[index]; } }
		public ChannelUnit this[int index] { get { return (ChannelUnit)units[index]; } }
		public System.Collections.IEnumerator GetEnumerator() { return units.GetEnumerator(); }
		/// <summary>
		/// A unit matches when the comparer finds the same channel and model, not the same
		/// reference. An argument that is not a ChannelUnit makes the comparer throw
		/// ArgumentException, and this method then returns -1.
		/// </summary>
		public int IndexOf(Spa.Primitives.ServiceInterface.IChannelUnit unit) {
			try {
				ChannelUnitComparer cmp = new ChannelUnitComparer();
				for (int i = 0; i < units.Count; i++) {
					if (0 == cmp.Compare(units[i], unit)) {
						return i;
					}
				}
				return -1;
			}
			catch (System.ArgumentException) {
				return -1;
			}
		}
		public void CopyTo(System.Array array, int index) { units.CopyTo(array, index); }

		protected int IndexOf(Intrinsics.Channel channel) {
			for (int i = 0; i < units.Count; i++) {
				ChannelUnit u = (ChannelUnit)units[i];
				if (u.Channel.Equals(channel)) {	// We cannot use == here. Every class deriving IComparable should override Object.Equals().
					return i;
				}
			}

			return -1;
		}
		protected System.Array ToArray(System.Type type) {
			return units.ToArray(type);
		}
		protected void Add(ChannelUnit unit) {
			this.units.Add(VerifyNoDuplication(Verify.NotNull(unit)));
		}
		protected void RemoveAt(int index) {
			this.units.RemoveAt(index);
		}
		public void Insert(int index, ChannelUnit unit) {
			this.units.Insert(index, VerifyNoDuplication(Verify.NotNull(unit)));
		}
		/// <summary>
		/// The array is first checked against itself, then each item against the current contents.
		/// Nothing is added until every check passes, so a failure leaves the list unchanged.
		/// </summary>
		protected void AddRange(ChannelUnit[] units) {
			VerifyNoNullNoDup(units);
			foreach (ChannelUnit unit in units) {
				VerifyNoDuplication(unit);
			}
			this.units.AddRange(units);
		}
		protected void Sort() {
			this.units.Sort(new ChannelUnitComparer());
		}

		/// <summary>
		/// Two units count as duplicates when the comparer returns 0, meaning the channel and the
		/// model are both equal.
		/// </summary>
		ChannelUnit VerifyNoDuplication(ChannelUnit unit) {
			ChannelUnitComparer cmp = new ChannelUnitComparer();
			for (int i = 0; i < units.Count; i++ ) {
				if (0 == cmp.Compare(units[i], unit)) {
					throw new System.ArgumentException();
				}
			}
			return unit;
		}
		/// <summary>
		/// Checks every pair within the array only, not against existing contents. This is O(n^2)
		/// in the array length.
		/// </summary>
		protected static ChannelUnit[] VerifyNoNullNoDup(ChannelUnit[] units) {
			Verify.NotNull(units);
			
			ChannelUnitComparer cmp = new ChannelUnitComparer();
			for (int i = 0; i < units.Length; i++) {
				if (units[i] == null) {
					throw new System.ArgumentNullException();
				}
				for (int j = i+1; j < units.Length; j++) {
					if (0 == cmp.Compare(units[i], units[j])) {
						throw new System.ArgumentException();
					}
				}
			}
			return units;
		}
	
		System.Collections.ArrayList units;
	}

	/// <summary>Provides a comparer class to order channel unit collection</summary>
	public class ChannelUnitComparer : System.Collections.IComparer {
		#region IComparer メンバ

		public int Compare(object x, object y) {
			try {
				return Compare((ChannelUnit)x, (ChannelUnit)y);
			}
			catch (System.InvalidCastException) {
				// A failed cast is reported as ArgumentException, which IndexOf catches.
				throw new System.ArgumentException();
			}
		}

		#endregion
		
		public int Compare(ChannelUnit lhs, ChannelUnit rhs) {
			try {
				return CompareChannel(lhs, rhs);
			}
			catch (System.ArgumentNullException) {
				// A null unit sorts before a non-null one, and two nulls compare equal. For
				// example, null against a unit gives 0 - 1 = -1.
				return ((null == lhs) ? 0 : 1) - ((null == rhs) ? 0 : 1);
			}
		}

		public static int CompareChannel(ChannelUnit lhs, ChannelUnit rhs) {
			try {
				int cmp = lhs.Channel.CompareTo(rhs.Channel);
				// Units are ordered by channel first, with the model breaking ties.
				return (0 == cmp) ? lhs.Model.CompareTo(rhs.Model) : cmp;
			}
			catch (System.NullReferenceException) {
				throw new System.ArgumentNullException();
			}
		}
	}
}
