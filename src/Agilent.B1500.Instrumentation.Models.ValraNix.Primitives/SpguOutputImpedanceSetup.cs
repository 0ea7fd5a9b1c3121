/*
 * Sets up the SPGU output impedance as one of two descriptor modes, "50OHM" and "LOW", and maps
 * each one onto the SpguOutputImpedance value held in a Por command. The SPGU is resolved lazily
 * from its descriptor and cached, and is refreshed when the descriptor is assigned or the setup is
 * preset. SetUp sets the Por's channel from the SPGU and writes the command directly.
 */
using System;
using DataModels = Agilent.B1500.DataModels;
using IResourceDescriptor = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor;
using ISpguOutputImpedanceSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguOutputImpedanceSetup;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Por = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Por;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SpguOutputImpedanceSetup : Setup, ISpguOutputImpedanceSetup {
		SpguDescriptor spguDscr;
		Spgu spgu;
		Por por;

		/// <summary>
		/// The descriptors are static singletons, so GetImpedance returns the same instances that
		/// callers compare against.
		/// </summary>
		public class OutputImpedanceMode {
			public static readonly DataModels.IDescriptor R50ohm;
			public static readonly DataModels.IDescriptor Low;
			public static readonly DataModels.IDescriptorSet Set;

			static OutputImpedanceMode() {
                var set = new DataModels.DescriptorSet();
                {
                    set.Add(R50ohm=new DataModels.Descriptor("50OHM"));
                    set.Add(Low=new DataModels.Descriptor("LOW"));
                }
				OutputImpedanceMode.Set = set;
			}

			/// <summary>
			/// Matches by ToString text, so "LOW" finds Low, while any other spelling or case
			/// returns null.
			/// </summary>
			public static DataModels.IDescriptor FindInSet(string value) {
				for(int i=0; i<Set.Count; i++) {
					if(Set[i].ToString() == value) {
						return Set[i];
					}
				}
				return null;
			}

			/// <summary>
			/// Matches by ToString, so a separately created Descriptor with the same text resolves
			/// to the shared static instance.
			/// </summary>
			public static DataModels.IDescriptor FindInSet(DataModels.IDescriptor value) {
				for(int i=0; i<Set.Count; i++) {
					if(Set[i].ToString() == value.ToString()) {
						return Set[i];
					}
				}
				return null;
			}
		}

		public SpguOutputImpedanceSetup() : this(new NullSetupContext(), SpguDescriptor.CreateVirtual()) {}

		public SpguOutputImpedanceSetup(ISetupContext context, SpguDescriptor spguDscr) : base(context) {
			this.spguDscr = Verify.NotNull(spguDscr);
			this.spgu = null;
			this.por = new Por();
		}

		public SpguOutputImpedanceSetup(SpguOutputImpedanceSetup x) : base(x) {
			this.spguDscr = x.spguDscr.Clone();
			// The SPGU reference is shared with the source and is not resolved again, while the
			// descriptor and Por are cloned.
			this.spgu = x.spgu;
			this.por = (Por) x.por.Clone();
		}

		public    SpguDescriptor SpguDscr {
			get {return this.spguDscr;}
			// Resolves the SPGU immediately from the new descriptor, replacing the cached one.
			set {this.spgu = SecureSpgu(this.spguDscr = Verify.NotNull(value));}
		}

		IResourceDescriptor ISpguOutputImpedanceSetup.SpguDscr {
			get {return this.spguDscr;}
		}

		public string VName {
			get {return this.spguDscr.VName;}
		}

		public Spgu Spgu {
			get {return this.GetSpgu();}
		}

		public virtual DataModels.IDescriptor Impedance {
			get {return this.GetImpedance();}
			set {
				// Null selects the 50 ohm mode.
				this.SetImpedance(value == null? OutputImpedanceMode.R50ohm : value);
			}
		}

		public DataModels.IDescriptorSet Impedances {
			get {return OutputImpedanceMode.Set;}
		}

		public override void Preset(ISetupContext context) {
			base.Preset(context);
			this.Preset();
		}

		public override object Clone() {
			return new SpguOutputImpedanceSetup(this);
		}

		public SpguOutputImpedanceSetup Inspect() {
			return this;
		}

		public override void SetUp() {
			this.Inspect();
			// Reading the channel through GetSpgu resolves the SPGU first if it has not been
			// cached yet.
			this.por.Channel = this.GetSpgu().Channel;
			this.Context.Cuio.Write(this.por);
		}

		DataModels.IDescriptor GetImpedance() {
			if(this.por.Impedance.Equals(SpguOutputImpedance.R50ohm)) {
				return OutputImpedanceMode.R50ohm;
			}
			if(this.por.Impedance.Equals(SpguOutputImpedance.Low)) {
				return OutputImpedanceMode.Low;
			}
			// Thrown when the Por holds an impedance other than the two that are mapped.
			throw new InvalidOperationException();
		}

		void SetImpedance(DataModels.IDescriptor value) {
			DataModels.IDescriptor found = OutputImpedanceMode.FindInSet(value);
			if(found == null) {
				// A descriptor whose text matches neither mode throws an exception that reports
				// the allowed set and the SPGU's VName.
				throw new SpguOutputImpedanceModeOutOfOptionsException(value, OutputImpedanceMode.Set, this.VName);
			}
			if(found.Equals(OutputImpedanceMode.R50ohm)) {
				this.por.Impedance = SpguOutputImpedance.R50ohm;
			} else if(found.Equals(OutputImpedanceMode.Low)) {
				this.por.Impedance = SpguOutputImpedance.Low;
			} else {
				throw new InvalidOperationException();
			}
		}

		Spgu GetSpgu() {
			if(this.spgu != null) {
				return this.spgu;
			}
			// Resolves the SPGU on first use and caches it.
			return this.spgu = SecureSpgu(this.spguDscr);
		}

		void Preset() {
			this.spgu = SecureSpgu(this.spguDscr);
		}
	}
}
