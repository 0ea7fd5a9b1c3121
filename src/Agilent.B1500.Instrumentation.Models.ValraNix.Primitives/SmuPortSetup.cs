/*
 * Configures one SMU port. It keeps the SMU descriptor and an Fl object that holds the filter
 * switch. On SetUp it resolves the descriptor in the context and writes that Fl for the resolved
 * channel. Units with a GnduQualifier, VsuQualifier or VmuQualifier report Mutable as false and
 * get no Fl write; the VSU and VMU cases instead require the legacy device license. Series
 * resistor, output voltage comparison, low state and high capacitance return fixed values, and
 * their setters ignore input.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.License;
using Agilent.B1500.License.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuPortSetup : ChannelUnitPortSetup, ISmuPortSetup
	{
		private SmuDescriptor smuDscr;
		/// <summary>
		/// Holds the filter state and starts at Switch.On; its channel is assigned only inside
		/// SetUp.
		/// </summary>
		private Fl fl;

		ISmuDescriptor ISmuPortSetup.SmuDscr
		{
			get
			{
				return SmuDscr;
			}
		}

		public virtual SmuDescriptor SmuDscr
		{
			get
			{
				return smuDscr;
			}
			set
			{
				SetSmuDscr(Verify.NotNull(value));
			}
		}

		public override bool Mutable
		{
			get
			{
				if (smuDscr.Qualifier is GnduQualifier)
				{
					return false;
				}
				if (smuDscr.Qualifier is VsuQualifier || smuDscr.Qualifier is VmuQualifier)
				{
					return false;
				}
				return base.Mutable;
			}
		}

		public IDescriptor SeriesResistor
		{
			get
			{
				return Resistor.R0Ohm;
			}
			set
			{
			}
		}

		public IDescriptorSet SeriesResistors
		{
			get
			{
				return Resistor.SetR0Ohm;
			}
		}

		public IDescriptor Filter
		{
			get
			{
				return fl.Filter;
			}
			set
			{
				// Any value other than Switch.On is stored as Switch.Off.
				SetFilter(Switch.On.Equals(value) ? Switch.On : Switch.Off);
			}
		}

		public IDescriptorSet Filters
		{
			get
			{
				return Switch.Set;
			}
		}

		public IQualifiedDouble OutputVoltageComparison
		{
			get
			{
				return new QualifiedDoubleWithAlias("OFF");
			}
			set
			{
			}
		}

		public IQualifiedDouble[] OutputVoltageComparisons
		{
			get
			{
				return new IQualifiedDouble[0];
			}
		}

		public int LowStateSwitchCode
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public IDescriptor LowState
		{
			get
			{
				return LowStateSwitch.Grounded;
			}
			set
			{
			}
		}

		public IDescriptorSet LowStates
		{
			get
			{
				return LowStateSwitch.GroundedSingleton;
			}
		}

		public int HighCapSwitchCode
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public IDescriptor HighCap
		{
			get
			{
				return Switch.Off;
			}
			set
			{
			}
		}

		public IDescriptorSet HighCaps
		{
			get
			{
				return Switch.OffSingleton;
			}
		}

		public SmuPortSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		public SmuPortSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context)
		{
			Verify.NotNull(smuDscr);
			this.smuDscr = smuDscr;
			fl = new Fl(Switch.On);
		}

		/// <summary>
		/// The descriptor and the Fl object are cloned rather than shared with x.
		/// </summary>
		protected SmuPortSetup(SmuPortSetup x)
			: base(x)
		{
			smuDscr = x.smuDscr.Clone();
			fl = (Fl)x.fl.Clone();
		}

		public override object Clone()
		{
			return new SmuPortSetup(this);
		}

		/// <summary>
		/// Checks the qualifier on the SMU resolved from the context here, while Mutable checks the
		/// stored descriptor.
		/// </summary>
		public override void SetUp()
		{
			Smu smu = MapInCtxt((ISmuDescriptor)smuDscr);
			if (smu.Traits.Qualifier is GnduQualifier)
			{
				return;
			}
			if (smu.Traits.Qualifier is VsuQualifier || smu.Traits.Qualifier is VmuQualifier)
			{
				try
				{
					// Claims the legacy feature and releases it at once, which serves as a license
					// check; when the feature is not licensed, the exception gets a readable
					// function name and is rethrown.
					using (Feature.Claim(LicenseServiceProvider.CreateFeatureDescriptor("legacyDeviceSupport")))
					{
					}
				}
				catch (FunctionNotLicensedException ex)
				{
					ex.Function = "415xB/C VSVMU Support";
					throw;
				}
				return;
			}
			// The channel is set just before the write, so the one Fl object always targets the
			// SMU currently mapped in the context.
			fl.Channels = new ChannelCollection(smu.Channel);
			Context.Cuio.Write(fl);
		}

		protected override ResourceDescriptor GetResDscr()
		{
			return smuDscr;
		}

		private void SetSmuDscr(SmuDescriptor value)
		{
			smuDscr = value;
		}

		private void SetFilter(Switch value)
		{
			fl.Filter = value;
		}
	}
}
