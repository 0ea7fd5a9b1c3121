using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {

	/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetup"]/*'/>
	public abstract class ChannelUnitMonitorSetup :
		Setup,
		IChannelUnitMonitorSetup
	{
		/// <summary>
		/// Starts false for a new setup. The copy constructor carries the value over.
		/// </summary>
		bool enabled;

		/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetup.SelectDatum"]/*'/>
		public abstract ChannelDataDecoder SelectDatum(Agilent.B1500.DataModels.DatumDescriptorSet data);

		/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetup.GetChannelUnit"]/*'/>
		protected abstract ChannelUnit GetChannelUnit();

		/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetup.GetResDscr"]/*'/>
		protected abstract ResourceDescriptor GetResDscr();

		protected ChannelUnitMonitorSetup(ISetupContext context)
		: base(context)
		{
			this.enabled = false;
		}

		protected ChannelUnitMonitorSetup(ChannelUnitMonitorSetup x)
		:base (x) {
			this.enabled = x.enabled;
		}

		/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetup.Active"]/*'/>
		public bool Enabled {
			get {
				return enabled;
			}
			set {
				enabled = value;
			}
		}

		/// <summary>
		/// Each access calls the abstract getter again. Nothing is cached here, so a subclass
		/// decides whether the result is stable.
		/// </summary>
		IChannelUnit IChannelUnitMonitorSetup.ChannelUnit { get { return GetChannelUnit(); } }
		public ChannelUnit ChannelUnit { get { return GetChannelUnit(); } }
		IResourceDescriptor IChannelUnitMonitorSetup.ResDscr { get { return GetResDscr(); } }
		public ResourceDescriptor ResDscr { get { return GetResDscr(); } }

		/// <remarks>
		/// The default implementaion of this virtual function just returns single data set by calling SelectDatum(data).
		/// Overrides this method to return only data set which the setup sends, or multiple data sets to present in panels.
		/// </remarks>
		public virtual ChannelDataDecoder[] SelectDatumSet(Agilent.B1500.DataModels.DatumDescriptorSet data) {
			// The default always returns exactly one element, whatever SelectDatum returns.
			ChannelDataDecoder[] decs = new ChannelDataDecoder[1];
			decs[0] = SelectDatum(data);			
			return decs;
		}
	}

	/// <summary>Provides setup factory.</summary>
	public abstract class ChannelUnitMonitorSetupProvider {
		/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetupProvider.Test"]/*'/>
		public abstract bool Test(IResourceDescriptor dscr);

		/// <include file='ChannelUnitMonitorSetup.xml' path='doc/member[@name="ChannelUnitMonitorSetupProvider.Create"]/*'/>
		public abstract ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor dscr);
	}

	/// <summary>delegators and holder of multiple providers</summary>
	public class ChannelUnitMonitorSetupProviderSet {
		/// <summary>
		/// Providers are tried in array order and the first non-null setup wins. Test is not
		/// consulted here. Returns null when no provider builds a setup.
		/// </summary>
		public ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor dscr) {
			ChannelUnitMonitorSetupProvider[] providers = this.GetProviders();
			foreach(ChannelUnitMonitorSetupProvider provider in providers) {
				ChannelUnitMonitorSetup setup = provider.Create(context, dscr);
				if (null != setup) {
					return setup;
				}
			}
			return null;
		}

		protected virtual ChannelUnitMonitorSetupProvider[] GetProviders() {
			return setupProviders;
		}

		/// <summary>
		/// One shared static array serves every instance. A subclass replaces it by overriding
		/// GetProviders.
		/// </summary>
		static readonly ChannelUnitMonitorSetupProvider[] setupProviders = new ChannelUnitMonitorSetupProvider[] {
			new SmuIvMonitorSetupProvider(),
		};
	}
}
