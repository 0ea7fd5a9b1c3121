/*
 * Holds a voltage pulse bias in a Pv command: a pulse base, a pulse peak that serves as the
 * source, a compliance and a source ranging. Values are checked when set and again by Inspect,
 * which also asserts that power at base and at peak is in range for the compliance. Converting
 * from another bias intrinsic copies ranging, source and compliance, and falls back to the default
 * for any value that fails. ToCommands returns the Pv and a filter-off command for the same
 * channel.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuVPulseBiasIntrinsic : SmuVBiasIntrinsic, ISmuVPulseIntrinsic
	{
		public struct Default
		{
			public const Double PulseBase = 0.0;

			public const Double PulsePeak = 0.0;

			public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;

			public const Double Compliance = 0.1;
		}

		public SmuVPulseBiasIntrinsic()
			: this( new VirtualSmu() )
		{}

		protected SmuVPulseBiasIntrinsic( SmuVPulseBiasIntrinsic x )
			: base( x )
		{
			this.pv = (Pv) x.pv.Clone();
		}

		public SmuVPulseBiasIntrinsic( Smu smu )
			: base( smu )
		{
			this.pv = new Pv();
			this.pv.Ranging = Default.Ranging;
			this.pv.PulseBase = Default.PulseBase;
			this.pv.PulsePeak = Default.PulsePeak;
			this.pv.Compliance = Default.Compliance;
		}

		public SmuVPulseBiasIntrinsic( SmuVBiasIntrinsic x )
			: base( x )
		{
			this.pv = new Pv();
			// Each value is tried on its own, so one rejected value, e.g. a source outside this
			// SMU's range, falls back to its default without losing the others.
			try { this.SetRanging( x.Ranging ); }
			catch { this.pv.Ranging = Default.Ranging; }
			// The base is not carried over; a converted bias always starts at the default base.
			this.pv.PulseBase = Default.PulseBase;
			try { this.SetSource( x.Source ); }
			catch { this.pv.PulsePeak = Default.PulsePeak; }
			try { this.SetCompliance( x.Compliance ); }
			catch { this.pv.Compliance = Default.Compliance; }
		}

		public IQualifiedDouble PulseBase
		{
			get
			{
				return this.GetPulseBase();
			}
			set
			{
				this.SetPulseBase( value );
			}
		}

		public override Object Clone()
		{
			return new SmuVPulseBiasIntrinsic( this );
		}

		public override SmuVBiasIntrinsic Inspect()
		{
			// Each getter result is written back into the Pv before it is checked, so the command
			// holds the values as the getters report them.
			this.VerifySource( this.pv.PulseBase = this.GetPulseBase().Value );
			this.VerifySource( this.pv.PulsePeak = this.GetSource().Value );
			this.VerifyCompliance( this.pv.Compliance = this.GetCompliance().Value );
			base.AssertPowerInRange( this.pv.PulseBase, this.pv.Compliance );
			base.AssertPowerInRange( this.pv.PulsePeak, this.pv.Compliance );
			return this;
		}

		public override SmuVBiasIntrinsic CreateLeadBias()
		{
			// A step bias built from this one with its source at the pulse base; SetUp sends it
			// before the pulse.
			var lead = new SmuVStepBiasIntrinsic( this );
			lead.Source = this.PulseBase;
			return lead;
		}

		public override ICommand[] ToCommands()
		{
			SetupIntrinsic.AssertICmpKeepingLowerLimit( this.pv );

			// The channel is read from the SMU when commands are built, so a later SMU change is
			// picked up.
			this.pv.Channel = base.Smu.Channel;

			var filterOff = new Fl( Switch.Off );
			filterOff.Channels = new ChannelCollection( new[] {
				this.pv.Channel
			} );
			return new ICommand[] {this.pv, filterOff};
		}

		private Pv pv;

		protected override SmuVsRanging GetRanging()
		{
			return this.pv.Ranging;
		}

		protected override void SetRanging( SmuVsRanging value )
		{
			this.pv.Ranging = value;
		}

		protected override SmuVsRangingSet GetRangings()
		{
			return base.Smu.Traits.VsRangings;
		}

		protected override IQualifiedDouble GetSource()
		{
			return SetupIntrinsic.CreateQualifiedDouble( this.pv.PulsePeak, this.GetSourceRange().Resolution );
		}

		protected override void SetSource( IQualifiedDouble value )
		{
			this.pv.PulsePeak = this.VerifySource( value == null ? Default.PulsePeak : value.Value );
		}

		protected override IQualifiedDouble GetCompliance()
		{
			//
			// a) compliance cannot specify a subrange
			// b) max range might not correspond to lower limit
			//
			return base.Smu.Traits.CreateAutoRangingPulsedIsValue( this.pv.Compliance );
		}

		protected override void SetCompliance( IQualifiedDouble value )
		{
			//
			// a) compliance cannot specify a subrange
			// b) max range might not correspond to lower limit
			//
			this.pv.Compliance = this.VerifyCompliance( value == null ? Default.Compliance : value.Value );
		}

		private IQualifiedDouble GetPulseBase()
		{
			return SetupIntrinsic.CreateQualifiedDouble( this.pv.PulseBase, this.GetSourceRange().Resolution );
		}

		private void SetPulseBase( IQualifiedDouble value )
		{
			this.pv.PulseBase = this.VerifySource( value == null ? Default.PulseBase : value.Value );
		}

		private SmuVsRange GetSourceRange()
		{
			// The range must cover the larger magnitude of peak and base. If the lookup throws,
			// the resolution comes from the auto range at the SMU's maximum voltage.
			try { return this.Smu.Traits.GetVsRange( this.pv.Ranging, Math.Max( Math.Abs( this.pv.PulsePeak ), Math.Abs( this.pv.PulseBase ) ) ); }
			catch { return this.Smu.Traits.GetVsRange( SmuVsRanging.VsAuto, base.Smu.Traits.GetMaxVsFor( SmuVBiasSetup.CommonModeVoltage ) ); }
		}
	}
}
