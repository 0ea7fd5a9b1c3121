/*
 * Configures an SMU to measure voltage through an Rv command object whose ranging is taken from
 * the SMU's supported voltage measurement rangings. Ranging mode and boundary can be set
 * separately; each setter pairs the new part with the current other part and stores the matching
 * entry from the SMU's ranging set. SetUp checks the boundary, sends a Cmm voltage mode command
 * for SmuChannel channels, and then writes the Rv command.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using SmuRanging = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging;
using ISmuVmRanging = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ISmuVmRanging;
using ISmuVmRangingSet = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ISmuVmRangingSet;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuVMonitorSetup : SmuMonitorSetup, ISmuVMonitorSetup
	{
		public SmuVMonitorSetup()
			: this( new NullSetupContext(), SmuDescriptor.CreateVirtual() )
		{}

		protected SmuVMonitorSetup( SmuVMonitorSetup x )
			: base( x )
		{
			// Clones the command, so copies keep their own ranging and channel.
			this.rv = (Rv) x.rv.Clone();
		}

		public SmuVMonitorSetup( ISetupContext context, SmuDescriptor smuDscr )
			: base( context, smuDscr )
		{
			( this.rv = new Rv() ).Ranging = SmuVmRanging.VmAuto;
		}

		public override string DatumName
		{
			get
			{
				return SmuDscr.VName;
			}
		}

		ISmuVmRanging ISmuVMonitorSetup.Ranging
		{
			get
			{
				return this.rv.Ranging;
			}
			set
			{
				this.SetRanging( value );
			}
		}

		public SmuVmRanging Ranging
		{
			get
			{
				return this.rv.Ranging;
			}
			set
			{
				this.SetRanging( value );
			}
		}

		ISmuVmRangingSet ISmuVMonitorSetup.Rangings
		{
			get
			{
				return this.GetSmu().Traits.VmRangings;
			}
		}

		public virtual IDescriptor RangingMode
		{
			get
			{
				return this.Ranging.Mode;
			}
			set
			{
				// The mode must be one of the known modes; the boundary is kept from the current
				// ranging.
				if( SmuRanging.Mode.Set.IndexOf( value ) < 0 )
					throw new SmuVmRangingModeOutOfOptionsException( this.SmuDscr.ToString(), value, SmuRanging.Mode.Set );

				this.SetRanging( SmuVmRanging.Resolve( value, this.Ranging.Boundary ) );
			}
		}

		public IDescriptorSet RangingModes
		{
			get
			{
				return SmuRanging.Mode.Set;
			}
		}

		public virtual IDescriptor RangeBoundary
		{
			get
			{
				return this.Ranging.Boundary;
			}
			set
			{
				var set = this.RangeBoundaries;
				// None is accepted even when the SMU's boundary set does not list it.
				if( ( set.IndexOf( value ) < 0 ) && !SmuRanging.VBoundary.None.Equals( value ) )
					throw new SmuVmRangeOutOfOptionsException( this.GetSmu().Traits.Qualifier.ToString(), value, set );

				this.SetRanging( SmuVmRanging.Resolve( this.Ranging.Mode, value ) );
			}
		}

		public IDescriptorSet RangeBoundaries
		{
			get
			{
				var options = this.GetSmu().Traits.VmRangings;
				var set = new DescriptorSet();
				// Keeps distinct, non-empty boundaries in the SMU's order, so a boundary shared by
				// several rangings appears once.
				for( int i = 0; i < options.Count; i++ )
					if( ( -1 == set.IndexOf( options[i].Boundary ) ) && ( options[i].Boundary.Name.Length > 0 ) )
						set.Add( options[i].Boundary );
				return set;
			}
		}

		public override SmuMonitorDataDecoder SelectDatum( DatumDescriptorSet selection )
		{
			Throw.ForNull( selection );
			var i = selection.IndexOf( new DatumDescriptor( this.DatumName ) );
			if( i >= 0 )
				return this.GetSmu().CreateVmDataDecoder( selection[i] );
			return null;
		}

		public override void Inspect()
		{
			this.InspectBoundary();
		}

		public override SmuMonitorSetup CloneForPulsed()
		{
			var setup = new SmuVMonitorSetup( this );
			// Pulsed copies always measure with auto ranging, whatever this setup uses.
			setup.rv.Ranging = SmuVmRanging.VmAuto;
			return setup;
		}

		public override void SetUp()
		{
			this.Inspect();
			var channel = this.GetSmu().Channel;
			// Only a SmuChannel gets the Cmm voltage mode command before Rv.
			if( channel is SmuChannel )
			{
				var cmm = new Cmm();
				cmm.Mode = Cmm.Modes.Voltage;
				cmm.Channel = channel;
				this.Context.Cuio.Write( cmm );
			}
			this.rv.Channel = channel;
			this.Context.Cuio.Write( this.rv );
		}

		public override Object Clone()
		{
			return new SmuVMonitorSetup( this );
		}

		private Rv rv;

		private void SetRanging( ISmuVmRanging value )
		{
			var rangings = this.GetSmu().Traits.VmRangings;
			// Stores the SMU's own entry at the index that ContainedIn returns for the value.
			this.rv.Ranging = rangings[ Verify.ContainedIn( rangings, value ) ];
		}

		private void InspectBoundary()
		{
			var boundary = this.RangeBoundary;
			var boundaries = this.RangeBoundaries;
			// RangeBoundaries is built from the current SMU each time it is read, so the stored
			// boundary is checked against it again here.
			if( ( boundaries.IndexOf( boundary ) < 0 ) && !SmuRanging.VBoundary.None.Equals( boundary ) )
				throw new SmuVmRangeOutOfOptionsException( this.SmuDscr.ToString(), boundary, boundaries );
		}
	}
}
