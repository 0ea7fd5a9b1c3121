/*
 * Ordered list of channel-unit monitor setups. It creates new entries from resource descriptors
 * through a provider set that is bound to the current Context. Most members are typed wrappers
 * over SetupSequence that cast to or from Setup. GetMonitoredChannels returns the channels of
 * enabled entries only, in sequence order. Copies share the same provider set.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	public class MonitorSetupSequence : SetupSequence, IMonitorSetupSequence {
		public MonitorSetupSequence()
			: this(new ChannelUnitMonitorSetupProviderSet()) {
		}

		public MonitorSetupSequence(ChannelUnitMonitorSetup[] setups)
			: this(setups, new ChannelUnitMonitorSetupProviderSet()) {
		}

		protected MonitorSetupSequence(ChannelUnitMonitorSetupProviderSet providers) {
			Throw.ForNull(providers);

			this.providers = providers;
		}

		protected MonitorSetupSequence(ChannelUnitMonitorSetup[] setups, ChannelUnitMonitorSetupProviderSet providers)
			: base(setups) {
			Throw.ForNull(providers);

			this.providers = providers;
		}

		protected MonitorSetupSequence(MonitorSetupSequence x)
			: base(x) {
			// The provider set is shared, not cloned.
			this.providers = x.providers;
		}

		IChannelUnitMonitorSetup IMonitorSetupSequence.this[int index] { get { return this[index]; } }

		public ChannelUnitMonitorSetup this[int index] { get { return (ChannelUnitMonitorSetup)base[index]; } }

		// IDuplicable
		public override object Clone() {
			return new MonitorSetupSequence(this);
		}

		public int IndexOf(IChannelUnitMonitorSetup setup) {
			return base.IndexOf(setup as Setup);
		}

		public int IndexOf(IResourceDescriptor resDscr) {
			// Finds the first entry whose resource descriptor equals the given one, using
			// ResourceEquality.
			return base.IndexOf(new ResourceEquality(resDscr));
		}

		public ChannelUnitMonitorSetup Insert(int index, IResourceDescriptor resDscr) {
			Throw.ForNull(resDscr);

			// The provider can return null, for example for a resource it cannot monitor. In that
			// case nothing is inserted and null is returned.
			ChannelUnitMonitorSetup setup = providers.Create(Context, resDscr);

			if (setup != null)
				base.Insert(index, setup);

			return setup;
		}

		public ChannelUnitMonitorSetup Add(IResourceDescriptor resDscr) {
			Throw.ForNull(resDscr);

			ChannelUnitMonitorSetup setup = providers.Create(Context, resDscr);

			if (setup != null)
				base.Add(setup);

			return setup;
		}

		/// <summary>
		/// All or nothing: if any descriptor yields null, the method returns without adding any
		/// entry, including those already created. For example, with three descriptors and a null
		/// for the second, none are added.
		/// </summary>
		public void AddRange(IResourceDescriptorSet resDscrs) {
			Throw.ForNull(resDscrs);

			ChannelUnitMonitorSetup[] setups = new ChannelUnitMonitorSetup[resDscrs.Count];

			for (int i = 0; i < setups.Length; ++i) {
				setups[i] = providers.Create(Context, resDscrs[i]);

				if (setups[i] == null)
					return;
			}

			base.AddRange(setups);
		}

		public int Move(IChannelUnitMonitorSetup setup, int step) {
			return base.Move(setup as Setup, step);
		}

		public void Remove(IChannelUnitMonitorSetup setup) {
			base.Remove(setup as Setup);
		}

		public ChannelUnitMonitorSetup[] ToArray() {
			return (ChannelUnitMonitorSetup[])base.ToArray(typeof(ChannelUnitMonitorSetup));
		}

		/// <summary>
		/// For example, entries A enabled, B disabled and C enabled give the channels of A and C,
		/// in that order.
		/// </summary>
		public ChannelCollection GetMonitoredChannels() {
			System.Collections.ArrayList list = new System.Collections.ArrayList();

			for (int i = 0; i < Count; i++) {
				ChannelUnitMonitorSetup setup = this[i];

				if (setup.Enabled)
					list.Add(setup.ChannelUnit.Channel);
			}

			return new ChannelCollection((Channel[])list.ToArray(typeof(Channel)));
		}

		public class ResourceEquality : IPredicate {
			public ResourceEquality(IResourceDescriptor key) {
				this.key = key;
			}

			/// <summary>
			/// Setups that are not channel-unit monitor setups never match. Matching uses Equals on
			/// the entry's resource descriptor.
			/// </summary>
			public bool Test(Setup x) {
				ChannelUnitMonitorSetup setup = x as ChannelUnitMonitorSetup;
				return setup != null && setup.ResDscr.Equals(key);
			}

			private readonly IResourceDescriptor key;
		}

		private ChannelUnitMonitorSetupProviderSet providers;
	}
}
