/*
 * Holds the pulse settings of one Spgu pulse source in an Spg command object and turns them into
 * instrument commands. The public Base, Peak, Delay, Width, Leading and Trailing properties read
 * and write that object directly. The protected SetX helpers first put a default in place of null
 * and then range-check the value. Inspect checks how leading edge relates to width and peak to
 * base before either SetUp overload writes anything. SetUp(period, count) sends a filled-in clone
 * of the Spg, and SetUpForSampling copies the same fields into an Mp command; both take the
 * channel from an Spgu obtained through SecureSpgu and cached until Preset or the SpguDscr setter
 * replaces it.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Service = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SpguPulseSourceSetup : Setup, Service.ISpguPulseSourceSetup
	{
		/// <summary>
		/// Suggested base levels exposed through Bases; the setters never consult this list, so it
		/// offers choices rather than enforcing limits.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalBase = {
			new FullScaleQualifiedDouble(40.0),
			new FullScaleQualifiedDouble(10.0),
			new FullScaleQualifiedDouble(1.0),
			new FullScaleQualifiedDouble(0.1),
			new FullScaleQualifiedDouble(0.01),
			new FullScaleQualifiedDouble(0.0),
			new FullScaleQualifiedDouble(-0.01),
			new FullScaleQualifiedDouble(-0.1),
			new FullScaleQualifiedDouble(-1.0),
			new FullScaleQualifiedDouble(-10.0),
			new FullScaleQualifiedDouble(-40.0),
		};
		/// <summary>
		/// Peaks returns this very array instance, so peak and base suggestions are one shared
		/// list.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalPeak = typicalBase;
		private static readonly IQualifiedDouble[] typicalDelay = {
			new FullScaleQualifiedDouble(0.0),
			new FullScaleQualifiedDouble(0.000001),
			new FullScaleQualifiedDouble(0.00001),
			new FullScaleQualifiedDouble(0.0001),
			new FullScaleQualifiedDouble(0.001),
			new FullScaleQualifiedDouble(0.01),
			new FullScaleQualifiedDouble(0.1),
			new FullScaleQualifiedDouble(1.0),
		};
		private static readonly IQualifiedDouble[] typicalWidth = {
			new FullScaleQualifiedDouble(0.000001),
			new FullScaleQualifiedDouble(0.00001),
			new FullScaleQualifiedDouble(0.0001),
			new FullScaleQualifiedDouble(0.001),
			new FullScaleQualifiedDouble(0.01),
			new FullScaleQualifiedDouble(0.1),
			new FullScaleQualifiedDouble(1.0),
		};
		/// <summary>
		/// Runs from 1e-7 to 0.01, the same endpoints InspectLeading and InspectTrailing enforce.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalLeading = {
			new FullScaleQualifiedDouble(0.0000001),
			new FullScaleQualifiedDouble(0.000001),
			new FullScaleQualifiedDouble(0.00001),
			new FullScaleQualifiedDouble(0.0001),
			new FullScaleQualifiedDouble(0.001),
			new FullScaleQualifiedDouble(0.01),
		};
		/// <summary>
		/// Trailings returns the same array instance as Leadings.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalTrailing = typicalLeading;

		/// <summary>
		/// Cached channel unit; it is null until GetSpgu, Preset or the SpguDscr setter fills it.
		/// </summary>
		private SpguDescriptor spguDscr;
		private Spgu spgu;
		/// <summary>
		/// The live pulse settings; SetUp clones it as the template for the command it sends.
		/// </summary>
		private Spg spg;
		private bool enabled;

		public struct Default
		{
			/// <summary>
			/// Only the peak gets a value here; the other pulse fields keep whatever a new Spg
			/// starts with.
			/// </summary>
			public const double PulsePeak = 0.5;
		}

		public SpguPulseSourceSetup() : this(new NullSetupContext(), SpguDescriptor.CreateVirtual(), true) {}

		public SpguPulseSourceSetup(ISetupContext context, SpguDescriptor spguDscr) : this(context, spguDscr, true) {}

		/// <summary>
		/// The public constructors pass true, so only derived classes can create a source that
		/// starts disabled.
		/// </summary>
		protected SpguPulseSourceSetup(ISetupContext context, SpguDescriptor spguDscr, bool enabled) : base(context)
		{
			this.spguDscr = Verify.NotNull(spguDscr);
			spgu = null;
			spg = new Spg();
			spg.PulsePeak = new QualifiedDouble(Default.PulsePeak);
			this.enabled = enabled;
		}

		/// <summary>
		/// The descriptor and the Spg are cloned, so later edits to the copy do not reach this
		/// instance, but the cached Spgu reference is shared until one side secures it again.
		/// </summary>
		protected SpguPulseSourceSetup(SpguPulseSourceSetup x) : base(x)
		{
			spguDscr = x.spguDscr.Clone();
			spgu = x.spgu;
			spg = (Spg) x.spg.Clone();
			enabled = x.enabled;
		}

		public SpguDescriptor SpguDscr
		{
			get { return spguDscr; }
			// The field is assigned before SecureSpgu runs, so the new descriptor is stored and
			// the cached Spgu is replaced from it at once.
			set { spgu = SecureSpgu(spguDscr = Verify.NotNull(value)); }
		}

		/// <summary>
		/// Secures the Spgu on first access and reuses it afterwards.
		/// </summary>
		public Spgu Spgu { get { return GetSpgu(); } }

		/// <summary>
		/// Interface callers can only read the flag; the public property below reads and writes the
		/// same field.
		/// </summary>
		bool Service.ISpguPulseSourceSetup.Enabled { get { return enabled; } }

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// This setter and the ones like it store the value as given, with no null default and no
		/// range check; SetBase and the other protected helpers add both.
		/// </summary>
		public virtual IQualifiedDouble Base
		{
			get { return spg.PulseBase; }
			set { spg.PulseBase = value; }
		}

		public IQualifiedDouble[] Bases { get { return typicalBase; } }

		public virtual IQualifiedDouble Peak
		{
			get { return spg.PulsePeak; }
			set { spg.PulsePeak = value; }
		}

		public IQualifiedDouble[] Peaks { get { return typicalPeak; } }

		public virtual IQualifiedDouble Delay
		{
			get { return spg.Delay; }
			set { spg.Delay = value; }
		}

		public IQualifiedDouble[] Delays { get { return typicalDelay; } }

		public virtual IQualifiedDouble Width
		{
			get { return spg.Width; }
			set { spg.Width = value; }
		}

		public IQualifiedDouble[] Widths { get { return typicalWidth; } }

		public virtual IQualifiedDouble Leading
		{
			get { return spg.Leading; }
			set { spg.Leading = value; }
		}

		public IQualifiedDouble[] Leadings { get { return typicalLeading; } }

		public virtual IQualifiedDouble Trailing
		{
			get { return spg.Trailing; }
			set { spg.Trailing = value; }
		}

		public IQualifiedDouble[] Trailings { get { return typicalTrailing; } }

		/// <summary>
		/// Runs the base preset first, then always re-secures the Spgu from the current descriptor.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		public SpguPulseSourceSetup Inspect()
		{
			// The limit is 5e-10 s. With width 1e-6, a leading edge of 8e-7 gives 1.25 × 8e-7 −
			// 1e-6 = 0 and passes, while 1e-6 gives 2.5e-7 and throws.
			if (spg.Leading.Value * 1.25 - spg.Width.Value > Math.Min(1.0E-9, 1.0E-7) / 2)
				throw new Service.SpguPulseSourceLeadingLongerThanWidthException(spguDscr.VName);
			// The amplitude may exceed 40 by up to 0.002. Peak 40.001 with base 0 passes; peak 40
			// with base −1 gives 41 − 40 = 1 and throws.
			if (Math.Abs(spg.PulsePeak.Value - spg.PulseBase.Value) - 40.0 > 0.002)
				throw new SpguPulseWindowOutOfRangeException(0.0, 40.0, spguDscr.VName);
			return this;
		}

		/// <summary>
		/// Does nothing; the overloads that take a period and count send the commands.
		/// </summary>
		public override void SetUp() {}

		public void SetUp(IQualifiedDouble period, int count)
		{
			// Runs first so that an invalid combination throws before any command is written.
			Inspect();
			// The channel, period and count go on a clone so that they never remain in spg.
			Spg command = (Spg) spg.Clone();
			command.Channel = GetSpgu().Channel;
			command.Period = period;
			command.RelaxedPulseCount = count;
			Context.Cuio.Write(command);
		}

		/// <summary>
		/// Sends the same pulse shape as an Mp command in pulse mode, for use with sampling.
		/// </summary>
		public void SetUpForSampling(IQualifiedDouble period, int count)
		{
			Inspect();
			Mp command = new Mp();
			command.Channel = GetSpgu().Channel;
			command.Mode = SpguSimultaneousSource.Pulse;
			command.PulseBase = spg.PulseBase;
			command.PulsePeak = spg.PulsePeak;
			command.Delay = spg.Delay;
			command.Width = spg.Width;
			command.Leading = spg.Leading;
			command.Trailing = spg.Trailing;
			command.Period = period;
			command.RelaxedPulseCount = count;
			Context.Cuio.Write(command);
		}

		protected void SetBase(IQualifiedDouble value)
		{
			// Null becomes 0.0; the result must lie in [−40, 40] or InspectBase throws.
			spg.PulseBase = InspectBase(SpguPulseTraits.PulseTraits.CreateValue(value == null ? 0.0 : value.Value));
		}

		protected void SetPeak(IQualifiedDouble value)
		{
			spg.PulsePeak = InspectPeak(SpguPulseTraits.PulseTraits.CreateValue(value == null ? 0.0 : value.Value));
		}

		protected void SetDelay(IQualifiedDouble value)
		{
			spg.Delay = InspectDelay(SpguPulseTraits.DelayTraits.CreateValue(value == null ? 0.0 : value.Value));
		}

		protected void SetWidth(IQualifiedDouble value)
		{
			// Null becomes 1e-6, the smallest width InspectWidth accepts.
			spg.Width = InspectWidth(SpguPulseTraits.WidthTraits.CreateValue(value == null ? 1.0E-6 : value.Value));
		}

		protected void SetLeading(IQualifiedDouble value)
		{
			// Null becomes 1e-7, the lower bound of the transition range.
			spg.Leading = InspectLeading(SpguPulseTraits.TransitionTraits.CreateValue(value == null ? 1.0E-7 : value.Value));
		}

		protected void SetTrailing(IQualifiedDouble value)
		{
			spg.Trailing = InspectTrailing(SpguPulseTraits.TransitionTraits.CreateValue(value == null ? 1.0E-7 : value.Value));
		}

		private Spgu GetSpgu()
		{
			if (spgu != null)
				return spgu;
			// Assignment and return in one step, so later calls take the cached branch.
			return spgu = SecureSpgu(spguDscr);
		}

		private void Preset()
		{
			spgu = SecureSpgu(spguDscr);
		}

		/// <summary>
		/// Each InspectX builds its bounds with the same traits used for the value, throws its own
		/// out-of-range exception naming SpguDscr.VName, and otherwise returns the value unchanged.
		/// </summary>
		private IQualifiedDouble InspectBase(IQualifiedDouble value)
		{
			double min = -40.0;
			double max = 40.0;
			if (!InRange(value, SpguPulseTraits.PulseTraits.CreateValue(min), SpguPulseTraits.PulseTraits.CreateValue(max)))
				throw new Service.SpguPulseSourcePulseBaseOutOfRangeException(min, max, SpguDscr.VName);
			return value;
		}

		private IQualifiedDouble InspectPeak(IQualifiedDouble value)
		{
			double min = -40.0;
			double max = 40.0;
			if (!InRange(value, SpguPulseTraits.PulseTraits.CreateValue(min), SpguPulseTraits.PulseTraits.CreateValue(max)))
				throw new Service.SpguPulseSourcePulsePeakOutOfRangeException(min, max, SpguDscr.VName);
			return value;
		}

		private IQualifiedDouble InspectDelay(IQualifiedDouble value)
		{
			double min = 0.0;
			double max = 10.0;
			if (!InRange(value, SpguPulseTraits.DelayTraits.CreateValue(min), SpguPulseTraits.DelayTraits.CreateValue(max)))
				throw new Service.SpguPulseSourceDelayOutOfRangeException(min, max, SpguDscr.VName);
			return value;
		}

		private IQualifiedDouble InspectWidth(IQualifiedDouble value)
		{
			double min = 1.0E-6;
			// Allowed widths run from 1e-6 to 9.99 s, which is narrower than the 0 to 10 s allowed
			// for delay.
			double max = 9.99;
			if (!InRange(value, SpguPulseTraits.WidthTraits.CreateValue(min), SpguPulseTraits.WidthTraits.CreateValue(max)))
				throw new Service.SpguPulseSourceWidthOutOfRangeException(min, max, SpguDscr.VName);
			return value;
		}

		private IQualifiedDouble InspectLeading(IQualifiedDouble value)
		{
			double min = 1.0E-7;
			double max = 0.01;
			if (!InRange(value, SpguPulseTraits.TransitionTraits.CreateValue(min), SpguPulseTraits.TransitionTraits.CreateValue(max)))
				throw new Service.SpguPulseSourceLeadingOutOfRangeException(min, max, SpguDscr.VName);
			return value;
		}

		private IQualifiedDouble InspectTrailing(IQualifiedDouble value)
		{
			double min = 1.0E-7;
			double max = 0.01;
			if (!InRange(value, SpguPulseTraits.TransitionTraits.CreateValue(min), SpguPulseTraits.TransitionTraits.CreateValue(max)))
				throw new Service.SpguPulseSourceTrailingOutOfRangeException(min, max, SpguDscr.VName);
			return value;
		}

		/// <summary>
		/// Both bounds are inclusive: a value equal to min or max passes.
		/// </summary>
		private static bool InRange(IQualifiedDouble value, IQualifiedDouble min, IQualifiedDouble max)
		{
			return (value.Value >= min.Value && value.Value <= max.Value);
		}
	}
}
