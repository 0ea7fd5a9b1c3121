/*
 * Defines the abstract base for a channel unit's port setup and a factory that picks one.
 * Subclasses supply the resource descriptor through GetResDscr, which backs both the interface
 * property and the public ResDscr property. ChannelUnitPortSetupProviderSet asks each provider in
 * turn and returns the first setup created, or null when every provider declines.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

	public abstract class ChannelUnitPortSetup :
		Setup,
		IChannelUnitPortSetup
	{
		protected abstract ResourceDescriptor GetResDscr();

		protected ChannelUnitPortSetup(ISetupContext context)
		: base(context)
		{
		}

		protected ChannelUnitPortSetup(ChannelUnitPortSetup x)
		:base (x) {
		}

		IResourceDescriptor IChannelUnitPortSetup.ResDscr { get { return GetResDscr(); } }
		public ResourceDescriptor ResDscr { get { return GetResDscr(); } }
		/// <summary>
		/// Defaults to true for every setup unless a subclass overrides it.
		/// </summary>
		public virtual bool Mutable { get { return true; } }
	}

	/// <summary>Provides setup factory.</summary>
	public abstract class ChannelUnitPortSetupProvider {
		public abstract bool Test(IResourceDescriptor dscr);

		public abstract ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor dscr);
	}

	/// <summary>delegators and holder of multiple providers</summary>
	public class ChannelUnitPortSetupProviderSet {
		/// <summary>
		/// Test is not called here, so each provider's Create must itself return null for
		/// descriptors it does not handle; otherwise it would win for them.
		/// </summary>
		public ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor dscr) {
			ChannelUnitPortSetupProvider[] providers = this.GetProviders();
			foreach(ChannelUnitPortSetupProvider provider in providers) {
				ChannelUnitPortSetup setup = provider.Create(context, dscr);
				if (null != setup) {
					return setup;
				}
			}
			return null;
		}

		protected virtual ChannelUnitPortSetupProvider[] GetProviders() {
			return setupProviders;
		}

		static readonly ChannelUnitPortSetupProvider[] setupProviders = new ChannelUnitPortSetupProvider[] {
			new SmuPortSetupProvider(),
			new SpguPortSetupProvider(),
		};
	}
}
