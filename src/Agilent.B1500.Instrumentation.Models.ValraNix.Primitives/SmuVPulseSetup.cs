/*
 * Pulse setup for a voltage SMU whose pulse base is held in a linked pulse bias intrinsic rather
 * than in this object. Until Associate links one, the base reads as 0 and writes are dropped;
 * Associate also enables the setup.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuVPulseSetup : SmuPulseSetup, ISmuVPulseSetup
	{
		public SmuVPulseSetup()
			: this( new NullSetupContext(), SmuDescriptor.CreateVirtual() )
		{}

		protected SmuVPulseSetup( SmuVPulseSetup x )
			: base( x )
		{
			// Clones start unlinked, so a copy reads a base of 0 until it is associated again.
			vPulse = null;
		}

		public SmuVPulseSetup( ISetupContext context, SmuDescriptor smuDscr )
			: base( context, smuDscr )
		{
			this.vPulse = null;
		}

		public override IQualifiedDouble[] PulseBases
		{
			get
			{
				return GetSmu().Traits.GetTypicalVSources();
			}
		}

		public override Object Clone()
		{
			return new SmuVPulseSetup( this );
		}

		private ISmuVPulseIntrinsic vPulse;

		public void Associate( ISmuVPulseIntrinsic vPulse )
		{
			Throw.ForNull( vPulse );
			this.vPulse = vPulse;
			this.enabled = true;
		}

		protected override IQualifiedDouble GetPulseBase()
		{
			if( this.vPulse != null )
				return this.vPulse.PulseBase;
			// Unlinked setups report a base of 0.
			return SetupIntrinsic.CreateQualifiedDouble( 0.0, 0.0, false );
		}

		protected override void SetPulseBase( IQualifiedDouble value )
		{
			if( this.vPulse != null )
				this.vPulse.PulseBase = value;
		}
	}
}
