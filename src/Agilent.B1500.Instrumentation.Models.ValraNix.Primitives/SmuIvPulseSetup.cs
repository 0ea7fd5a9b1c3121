/*
 * Holds a current-pulse setup and a voltage-pulse setup for one SMU side by side, and sends work
 * to whichever one the Effective switch selects. Both sub-setups are built from the same context
 * and descriptor. Pulse reads the selection and, when set, changes it. SetUp presets and runs only
 * the selected sub-setup, and only if it is enabled. Clone clones each sub-setup and copies the
 * switch.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuIvPulseSetup : Setup, ISmuIvPulseSetup
	{
		private SmuIPulseSetup iPulse;
		private SmuVPulseSetup vPulse;
		/// <summary>
		/// Selects which of iPulse or vPulse the Pulse property and SetUp use; every constructor
		/// starts it at IPulse.
		/// </summary>
		private SmuIvPulseSetup.SetupSwitch effective;

		public enum SetupSwitch
		{
			IPulse,
			VPulse
		}

		ISmuPulseSetup ISmuIvPulseSetup.Pulse
		{
			get
			{
				return Pulse;
			}
		}

		public SmuPulseSetup Pulse
		{
			get
			{
				return GetEffectivePulse();
			}
			set
			{
				SetEffectivePulse(value);
			}
		}

		public SmuIvPulseSetup.SetupSwitch Effective
		{
			get
			{
				return effective;
			}
			set
			{
				effective = value;
			}
		}

		ISmuIPulseSetup ISmuIvPulseSetup.IPulse
		{
			get
			{
				return IPulse;
			}
		}

		public SmuIPulseSetup IPulse
		{
			get
			{
				return iPulse;
			}
		}

		ISmuVPulseSetup ISmuIvPulseSetup.VPulse
		{
			get
			{
				return VPulse;
			}
		}

		public SmuVPulseSetup VPulse
		{
			get
			{
				return vPulse;
			}
		}

		public SmuIvPulseSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		public SmuIvPulseSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context)
		{
			Throw.ForNull(smuDscr);
			iPulse = new SmuIPulseSetup(context, smuDscr);
			vPulse = new SmuVPulseSetup(context, smuDscr);
			effective = SetupSwitch.IPulse;
		}

		/// <summary>
		/// Adopts sub-setups supplied by the caller: each is preset against this context and then
		/// given the shared descriptor after Preset, so both end up bound to the same SMU.
		/// </summary>
		protected SmuIvPulseSetup(ISetupContext context, SmuDescriptor smuDscr, SmuIPulseSetup iPulse, SmuVPulseSetup vPulse)
			: base(context)
		{
			Throw.ForNullArgs(smuDscr, iPulse, vPulse);
			(this.iPulse = iPulse).Preset(context);
			this.iPulse.SmuDscr = smuDscr;
			(this.vPulse = vPulse).Preset(context);
			this.vPulse.SmuDscr = smuDscr;
			effective = SetupSwitch.IPulse;
		}

		protected SmuIvPulseSetup(SmuIvPulseSetup x)
			: base(x)
		{
			iPulse = (SmuIPulseSetup)x.iPulse.Clone();
			vPulse = (SmuVPulseSetup)x.vPulse.Clone();
			effective = x.effective;
		}

		public override object Clone()
		{
			return new SmuIvPulseSetup(this);
		}

		/// <summary>
		/// Disables both sub-setups, not just the selected one.
		/// </summary>
		public void Disable()
		{
			iPulse.Disable();
			vPulse.Disable();
		}

		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		/// <summary>
		/// Only the selected pulse is programmed, and it is preset against Context right before
		/// each SetUp; a disabled selection makes this a no-op.
		/// </summary>
		public override void SetUp()
		{
			SmuPulseSetup effectivePulse = GetEffectivePulse();
			if (effectivePulse.Enabled)
			{
				effectivePulse.Preset(Context);
				effectivePulse.SetUp();
			}
		}

		private void Preset()
		{
			iPulse.Preset(Context);
			vPulse.Preset(Context);
		}

		/// <summary>
		/// Maps the switch to its sub-setup; a switch value outside the two enum members, which a
		/// cast can produce, raises InvalidOperationException.
		/// </summary>
		private SmuPulseSetup GetEffectivePulse()
		{
			switch (effective)
		 {
			case SetupSwitch.IPulse:
				return iPulse;
			case SetupSwitch.VPulse:
				return vPulse;
			default:
				throw new InvalidOperationException();
		 }
		}

		/// <summary>
		/// The argument must be one of the two held instances as compared with ==; any other value
		/// throws ArgumentException and leaves the switch unchanged.
		/// </summary>
		private void SetEffectivePulse(SmuPulseSetup x)
		{
			if (x == iPulse)
			{
				effective = SetupSwitch.IPulse;
			}
			else
			 {
				if (x != vPulse)
				{
					throw new ArgumentException();
				}
				effective = SetupSwitch.VPulse;
			}
		}
	}
}
