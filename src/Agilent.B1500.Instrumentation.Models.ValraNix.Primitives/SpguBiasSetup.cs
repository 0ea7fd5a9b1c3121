/*
 * Abstract base for bias setups on an SPGU, holding the SPGU descriptor and leaving data handling
 * and SPGU storage to subclasses. Whenever the descriptor is assigned or the setup is preset, the
 * SPGU is resolved again through SecureSpgu from the descriptor and handed to the subclass's
 * SetSpgu. The parameterless constructor uses a NullSetupContext and a virtual SPGU descriptor.
 */
using ChannelDataGenerator = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGenerator;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using DatumDescriptor = Agilent.B1500.DataModels.DatumDescriptor;
using DatumDescriptorSet = Agilent.B1500.DataModels.DatumDescriptorSet;
using ISpguBiasSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguBiasSetup;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public abstract class SpguBiasSetup : Setup, ISpguBiasSetup {
		SpguDescriptor spguDscr;

		public abstract bool Sampling{get; set;}

		public abstract bool Simultaneous{get; set;}

		public abstract string DatumName{get;}

		public abstract string VName{get;}

		public SpguBiasSetup() : this(new NullSetupContext(), SpguDescriptor.CreateVirtual()) {}
		
		public SpguBiasSetup(ISetupContext context, SpguDescriptor spguDscr) : base(context) {
			this.spguDscr = Verify.NotNull(spguDscr);
		}

		/// <summary>
		/// The descriptor is cloned, so the copy and the original do not share descriptor state.
		/// The SPGU itself is handled by subclasses.
		/// </summary>
		protected SpguBiasSetup(SpguBiasSetup x) : base(x) {
			this.spguDscr = x.spguDscr.Clone();
		}

		public SpguDescriptor SpguDscr {
			get {return this.spguDscr;}
			// The descriptor is stored before SecureSpgu is called with it, so the field is
			// already updated even if securing the SPGU throws.
			set {this.SetSpgu(SecureSpgu(this.spguDscr = Verify.NotNull(value)));}
		}

		public Spgu Spgu {
			get {return this.GetSpgu();}
		}

		public override void Preset(ISetupContext context) {
			// The base preset runs first, so the SPGU is resolved against the new context.
			base.Preset(context);
			this.Preset();
		}

		public abstract void CollectData(DatumDescriptorSet collection);

		public abstract ChannelDataGenerator SelectDatum(DatumDescriptorSet selection);

		public abstract void Inspect();

		protected abstract Spgu GetSpgu();

		protected abstract void SetSpgu(Spgu spgu);

		protected SpguDescriptor GetSpguDscr() {
			return this.spguDscr;
		}

		void Preset() {
			this.SetSpgu(SecureSpgu(this.spguDscr));
		}
	}
}
