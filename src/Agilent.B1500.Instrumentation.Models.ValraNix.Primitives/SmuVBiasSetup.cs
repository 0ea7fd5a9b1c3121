/*
 * Configures an SMU as a constant voltage bias through one intrinsic object that is swapped
 * between step, pulse and sampling kinds, and turns that intrinsic into instrument commands. The
 * Pulsed and Sampling setters replace the intrinsic with a new one built from the old one, so
 * values carry over where the new kind accepts them. Common mode sets the source to 0 V and the
 * compliance to the SMU's maximum current at 0 V, and then ignores source and compliance writes.
 * CollectData registers the voltage and current data names, SelectDatum builds a generator for the
 * voltage datum, and SetUp and WrapUp inspect the intrinsic before queuing its commands.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuVBiasSetup : SmuBiasSetup, ISmuVBiasSetup
	{
		/// <summary>
		/// Voltage used for common mode, and also the voltage at which the fallback maximum source
		/// voltage and maximum compliance current are looked up.
		/// </summary>
		public const double CommonModeVoltage = 0.0;

		public SmuVBiasSetup()
			: this( new NullSetupContext(), SmuDescriptor.CreateVirtual() )
		{}

		protected SmuVBiasSetup( SmuVBiasSetup x )
			: base( x )
		{
			// Clones the intrinsic, so the copy can switch kind or change values without touching
			// the original.
			this.intrinsic = (SmuVBiasIntrinsic) x.intrinsic.Clone();
			this.inCommonMode = x.inCommonMode;
		}

		public SmuVBiasSetup( ISetupContext context, SmuDescriptor smuDscr )
			: base( context, smuDscr )
		{
			// A new setup starts as a plain step bias, neither pulsed nor sampling.
			this.intrinsic = new SmuVStepBiasIntrinsic();
			this.intrinsic.Smu = this.SecureSmu( smuDscr );
			this.inCommonMode = false;
		}

		public override bool Pulsed
		{
			get
			{
				// Pulsed state is not stored separately; it is read from the concrete kind of the
				// intrinsic.
				return ( this.intrinsic is SmuVPulseBiasIntrinsic );
			}
			set
			{
				this.SetPulsed( value );
			}
		}

		public override bool Sampling
		{
			get
			{
				return ( this.intrinsic is SmuVSamplingBiasIntrinsic );
			}
			set
			{
				this.SetSampling( value );
			}
		}

		public bool InCommonMode
		{
			get
			{
				return this.inCommonMode;
			}
			set
			{
				// The assignment stores the flag first. Only true switches to step bias and
				// applies the 0 V values; false just clears the flag and leaves the current source
				// and compliance as they are.
				if( this.inCommonMode = value )
				{
					this.SetPulsed( false );
					this.SetToCommonMode();
				}
			}
		}

		public override IDescriptor SourceMode
		{
			get
			{
				return SmuOpModes.VSourceMode;
			}
		}

		public override string DatumName
		{
			get
			{
				return SmuDscr.VName;
			}
		}

		public override string IName
		{
			get
			{
				// When the compliance side is masked the current name is empty, and CollectData
				// adds no current datum either.
				if( this.maskingComplianceSide )
					return String.Empty;
				return SmuDscr.IName;
			}
		}

		public override string VName
		{
			get
			{
				return SmuDscr.VName;
			}
		}

		public override IQualifiedDouble Base
		{
			get
			{
				return this.GetBase();
			}
			set
			{
				this.SetBase( value );
			}
		}

		public IQualifiedDouble[] Bases
		{
			get
			{
				return this.GetBases();
			}
		}

		public override IQualifiedDouble Source
		{
			get
			{
				return this.intrinsic.Source;
			}
			set
			{
				// In common mode the write is dropped without error, so the 0 V source set by
				// SetToCommonMode stays.
				if( !this.inCommonMode )
					this.intrinsic.Source = value;
			}
		}

		public IQualifiedDouble[] Sources
		{
			get
			{
				if( !this.inCommonMode )
					return this.intrinsic.Smu.Traits.GetTypicalVSources();
				return new IQualifiedDouble[0];
			}
		}

		public override IQualifiedDouble Compliance
		{
			get
			{
				return this.intrinsic.Compliance;
			}
			set
			{
				if( !this.inCommonMode )
					this.intrinsic.Compliance = value;
			}
		}

		public IQualifiedDouble[] Compliances
		{
			get
			{
				if( !this.inCommonMode )
					return this.intrinsic.Smu.Traits.GetTypicalICompliances();
				return new IQualifiedDouble[0];
			}
		}

		public bool Associate( SmuVPulseSetup setup )
		{
			Throw.ForNull( setup );
			// Links only a pulse intrinsic for the same SMU. Otherwise it returns false and leaves
			// the pulse setup unlinked.
			var pulse = this.intrinsic as ISmuVPulseIntrinsic;
			if( ( pulse == null ) || !setup.SmuDscr.Equals( this.SmuDscr ) )
				return false;
			setup.Associate( pulse );
			return true;
		}

		public override void ConfineSourceRange()
		{
			// The range must cover the larger magnitude of base and peak; e.g. a base of -2 V and
			// a peak of 1.5 V confine to a range that holds 2 V.
			if( this.intrinsic is SmuVPulseBiasIntrinsic )
			{
				var pulse = this.intrinsic as SmuVPulseBiasIntrinsic;
				this.intrinsic.Smu.ConfineVsRange( pulse.Ranging, Math.Max( Math.Abs( pulse.PulseBase.Value ), Math.Abs( pulse.Source.Value ) ) );
			}
			else if( this.intrinsic is SmuVSamplingBiasIntrinsic )
			{
				var sampling = this.intrinsic as SmuVSamplingBiasIntrinsic;
				this.intrinsic.Smu.ConfineVsRange( sampling.Ranging, Math.Max( Math.Abs( sampling.Base.Value ), Math.Abs( sampling.Source.Value ) ) );
			}
			else
				this.intrinsic.Smu.ConfineVsRange( this.intrinsic.Ranging, Math.Abs( this.intrinsic.Source.Value ) );
		}

		public override void CollectData( DatumDescriptorSet collection )
		{
			Throw.ForNull( collection );

			//
			// V SRC
			//
			var vSrcDatum = this.CreateVSrcDatum();
			// Each datum name may appear once; a name already in the collection throws before this
			// datum is added.
			if( collection.IndexOf( vSrcDatum ) >= 0 )
				throw new DuplicateDataNameException( vSrcDatum.Name );
			collection.Add( vSrcDatum );

			//
			// I MEAS
			//
			if( !this.maskingComplianceSide )
			{
				var iCmpDatum = this.CreateICmpDatum();
				if( collection.IndexOf( iCmpDatum ) >= 0 )
					throw new DuplicateDataNameException( iCmpDatum.Name );
				collection.Add( iCmpDatum );
			}
		}

		public override SmuSourceDataGenerator SelectDatum( DatumDescriptorSet selection )
		{
			Throw.ForNull( selection );
			// The lookup is by the voltage name only. Null means this setup's datum was not
			// selected.
			var i = selection.IndexOf( new DatumDescriptor( this.DatumName ) );
			if( i >= 0 )
				return this.CreateDataGenerator( selection[i] );
			return null;
		}

		public override void Inspect()
		{
			this.intrinsic.Inspect();
		}

		public override void SetUp()
		{
			// Inspect runs first, so the values are verified and written into the command objects
			// before they are queued.
			this.intrinsic.Inspect();
			if( this.intrinsic is SmuVPulseBiasIntrinsic )
			{
				// A pulse is preceded by a step bias at the pulse base, so the output sits at the
				// base level before the pulse command.
				foreach( var command in this.intrinsic.CreateLeadBias().ToCommands() )
					this.Context.Cuio.Enqueue( command );
				foreach( var command in this.intrinsic.ToCommands() )
					this.Context.Cuio.Enqueue( command );
			}
			else if( this.intrinsic is SmuVSamplingBiasIntrinsic )
			{
				foreach( var command in this.intrinsic.ToCommands() )
					this.Context.Cuio.Enqueue( command );
			}
			else
			{
				foreach( var command in this.intrinsic.ToCommands() )
					this.Context.Cuio.Enqueue( command );
			}
		}

		public override void WrapUp()
		{
			// Unlike SetUp, this sends no lead bias for the pulse kind.
			this.intrinsic.Inspect();

			foreach( var command in this.intrinsic.ToCommands() )
				this.Context.Cuio.Enqueue( command );
		}

		public override Object Clone()
		{
			return new SmuVBiasSetup( this );
		}

		private SmuVBiasIntrinsic intrinsic;
		private bool inCommonMode;

		protected override Smu GetSmu()
		{
			return this.intrinsic.Smu;
		}

		protected override void SetSmu( Smu smu )
		{
			this.intrinsic.Smu = smu;

			// Common mode values depend on the SMU's maximum current, so they are applied again
			// after the SMU changes.
			if( this.inCommonMode )
				this.SetToCommonMode();
		}

		private void SetPulsed( bool pulsed )
		{
			// Pulsing is refused in common mode. A true request then turns a pulse intrinsic back
			// into a step one, the same as false.
			if( pulsed && !this.inCommonMode )
			{
				if( !( this.intrinsic is SmuVPulseBiasIntrinsic ) )
					this.intrinsic = new SmuVPulseBiasIntrinsic( this.intrinsic );
			}
			else if( ( this.intrinsic is SmuVPulseBiasIntrinsic ) )
				this.intrinsic = new SmuVStepBiasIntrinsic( this.intrinsic );
		}

		private void SetSampling( bool sampling )
		{
			if( sampling )
			{
				if( !( this.intrinsic is SmuVSamplingBiasIntrinsic ) )
					this.intrinsic = new SmuVSamplingBiasIntrinsic( this.intrinsic );
			}
			else if( ( this.intrinsic is SmuVSamplingBiasIntrinsic ) )
				this.intrinsic = new SmuVStepBiasIntrinsic( this.intrinsic );
		}

		private DatumDescriptor CreateVSrcDatum()
		{
			var range = new QualifiedDoubleRange();
			// The fallback is the SMU's largest voltage at 0 V. If the range lookup throws
			// ArgumentOutOfRangeException, the fallback is kept.
			var max = this.intrinsic.Smu.Traits.GetMaxVsFor( CommonModeVoltage );
			try
			{ max = this.intrinsic.Smu.Traits.GetVsRange( this.intrinsic.Ranging, this.intrinsic.Source.Value ).AbsMaxValue; }
			catch( ArgumentOutOfRangeException ) {}
			// The range is symmetric; e.g. a maximum of 20 gives -20 to 20.
			range.MinValue.Value = -1.0 * max;
			range.MaxValue.Value = max;
			return new DatumDescriptor( this.DatumName, null, PhysicalUnit.Voltage, range );
		}

		private DatumDescriptor CreateICmpDatum()
		{
			var range = new QualifiedDoubleRange();
			// The magnitude of the compliance sets a symmetric current range; e.g. -0.1 gives -0.1
			// to 0.1.
			var max = Math.Abs( this.intrinsic.Compliance.Value );
			range.MinValue.Value = -1.0 * max;
			range.MaxValue.Value = max;
			return new DatumDescriptor( this.SmuDscr.IName, null, PhysicalUnit.Current, range );
		}

		private void SetToCommonMode()
		{
			// A virtual SMU gets no common mode values; SetSmu applies them once another SMU is
			// set.
			if( this.intrinsic.Smu is VirtualSmu )
				return;

			var sampling = this.intrinsic as SmuVSamplingBiasIntrinsic;
			if( sampling != null )
			{
				// Sampling has a base as a second level, so the base is also pinned to 0 V.
				sampling.Base = new FullScaleQualifiedDouble( CommonModeVoltage );
				sampling.Source = new FullScaleQualifiedDouble( CommonModeVoltage );
				sampling.Compliance = new FullScaleQualifiedDouble( this.intrinsic.Smu.Traits.GetMaxIsFor( CommonModeVoltage ) );
			}
			else
			{
				this.intrinsic.Source = new FullScaleQualifiedDouble( CommonModeVoltage );
				this.intrinsic.Compliance = new FullScaleQualifiedDouble( this.intrinsic.Smu.Traits.GetMaxIsFor( CommonModeVoltage ) );
			}
		}

		private SmuSourceDataGenerator CreateDataGenerator( DatumDescriptor datum )
		{
			var sampling = this.intrinsic as SmuVSamplingBiasIntrinsic;
			if( sampling == null )
				return new SmuVBiasDataGenerator( datum, this.intrinsic.Smu.Traits, this.intrinsic.Ranging, this.intrinsic.Source.Value );
			else
				return new SmuVStepBiasDataGenerator( datum, sampling.Smu.Traits, sampling.Ranging, sampling.Base.Value, sampling.Source.Value, this.stepIndexQuery );
		}

		private IQualifiedDouble GetBase()
		{
			var sampling = this.intrinsic as SmuVSamplingBiasIntrinsic;
			if( sampling != null )
				return sampling.Base;
			// Kinds other than sampling have no base and report an invalid value, and SetBase
			// ignores writes for them.
			return CreateInvalidBaseValue();
		}

		private void SetBase( IQualifiedDouble value )
		{
			var sampling = this.intrinsic as SmuVSamplingBiasIntrinsic;
			if( sampling != null )
				sampling.Base = value;
		}

		private IQualifiedDouble[] GetBases()
		{
			var sampling = this.intrinsic as SmuVSamplingBiasIntrinsic;
			if( sampling != null )
				return sampling.Smu.Traits.GetTypicalVSources();
			return new IQualifiedDouble[0];
		}
	}
}
