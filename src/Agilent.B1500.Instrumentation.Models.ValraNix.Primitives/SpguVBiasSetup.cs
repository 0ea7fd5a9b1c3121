/*
 * Wraps one voltage pulse bias setup and forwards nearly all work to it: descriptor, virtual name,
 * data collection and selection, Inspect, SetUp, Preset and the channel unit all come from vPulse.
 * Its only state of its own is the dependent flag, which also decides Mutable. Bias and PulseBias
 * both return the same vPulse object, and the interface's AlwgBias always returns null.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Service = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SpguVBiasSetup : ChannelUnitBiasSetup, Service.ISpguVBiasSetup
	{
		private SpguVPulseBiasSetup vPulse;
		private bool dependent;

		public SpguVBiasSetup()
		: this(new NullSetupContext(), SpguDescriptor.CreateVirtual()) {}

		public SpguVBiasSetup(ISetupContext context, SpguDescriptor spguDscr) : base(context)
		{
			// The return value is discarded; the descriptor reaches vPulse through its constructor
			// on the next line.
			Verify.NotNull(spguDscr);
			vPulse = new SpguVPulseBiasSetup(context, spguDscr);
			dependent = false;
		}

		protected SpguVBiasSetup(ISetupContext context, SpguDescriptor spguDscr, SpguVPulseBiasSetup vPulse)
		: base(context)
		{
			// Presets the supplied pulse setup first and only then assigns the descriptor, so
			// Preset cannot overwrite the descriptor.
			Throw.ForNullArgs(new object[] {context, spguDscr, vPulse});
			(this.vPulse = vPulse).Preset(context);
			this.vPulse.SpguDscr = spguDscr;
			dependent = false;
		}

		public SpguVBiasSetup(SpguVBiasSetup x) : base(x)
		{
			// vPulse is cloned, so the copy gets its own pulse settings rather than sharing the
			// original's.
			vPulse = (SpguVPulseBiasSetup) x.vPulse.Clone();
			dependent = x.dependent;
		}

		public override bool Dependent
		{
			get { return dependent; }
			set { dependent = value; }
		}

		/// <summary>
		/// A dependent setup reports itself as not mutable.
		/// </summary>
		public override bool Mutable { get { return !dependent; } }

		IResourceDescriptor Service.ISpguVBiasSetup.SpguDscr { get { return vPulse.SpguDscr; } }

		public SpguDescriptor SpguDscr
		{
			get { return vPulse.SpguDscr; }
			set { vPulse.SpguDscr = Verify.NotNull(value); }
		}

		public string VName { get { return vPulse.VName; } }
		
		Service.ISpguBiasSetup Service.ISpguVBiasSetup.Bias { get { return vPulse; } }

		public SpguBiasSetup Bias { get { return vPulse; } }

		Service.ISpguVPulseBiasSetup Service.ISpguVBiasSetup.PulseBias { get { return vPulse; } }

		public SpguVPulseBiasSetup PulseBias { get { return vPulse; } }

		Service.ISpguVAlwgBiasSetup Service.ISpguVBiasSetup.AlwgBias { get { return null; } }

		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		public override object Clone() { return new SpguVBiasSetup(this); }

		public override void CollectData(DatumDescriptorSet collection)
		{
			vPulse.CollectData(collection);
		}

		public override ChannelDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			return vPulse.SelectDatum(selection);
		}

		public override void Inspect() {vPulse.Inspect();}

		public override void SetUp() {vPulse.SetUp();}

		/// <summary>
		/// The channel unit comes from vPulse.Spgu, which secures it on first use.
		/// </summary>
		protected override ChannelUnit GetChannelUnit() { return vPulse.Spgu; }

		protected override ResourceDescriptor GetResDscr() { return vPulse.SpguDscr; }

		protected override void SetResDscr(ResourceDescriptor value)
		{
			Throw.ForNull(value);
			// Only an SpguDescriptor is accepted; other descriptor types throw ArgumentException
			// before vPulse is changed.
			if (!(value is SpguDescriptor)) throw new ArgumentException();
			SpguDscr = (SpguDescriptor) value;
		}

		private void Preset() {vPulse.Preset(Context);}
	}
}
