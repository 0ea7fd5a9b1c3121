/*
 * Keeps one setup object for each of two run modes, continuous and burst, plus a RunType
 * descriptor saying which one is in effect. Effective, Inspect and Preset all go through
 * GetEffectiveMode, so only the selected mode is read, inspected or preset, while the other keeps
 * its settings. Setting Effective accepts only the very instances this object holds, compared by
 * reference. DisableContinuous drops the continuous setup and moves the selection to burst, after
 * which continuous may be null.
 */
using System;
using Agilent.B1500.DataModels;
using Service = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SpguRunControlSetup : Setup, Service.ISpguRunControlSetup
	{
		public class RunType
		{
			public static readonly IDescriptor Continuous;

			public static readonly IDescriptor Burst;

			public static readonly IDescriptorSet Set;

			/// <summary>
			/// Creates the two descriptors and adds them to Set; they are the only values the code
			/// assigns to effective.
			/// </summary>
			static RunType()
			{
				DescriptorSet set = new DescriptorSet();
				set.Add(Continuous = new Descriptor("FREE RUN"));
				set.Add(Burst = new Descriptor("BURST"));
				Set = set;
			}

			/// <summary>
			/// Finds a descriptor retaining the specified value in the collection.
			/// </summary>
			/// <param name="value">Value</param>
			/// <returns>Descriptor retaining the value, or null if not found.</returns>
			public static IDescriptor FindInSet(string value)
			{
				for (int i = 0; i < Set.Count; i++)
				if (Set[i].ToString() == value)
					return Set[i];
				return null;
			}

			/// <summary>
			/// Matches by ToString text, so an equal-looking descriptor from elsewhere maps to the
			/// instance held in Set.
			/// </summary>
			public static IDescriptor FindInSet(IDescriptor value)
			{
				for (int i = 0; i < Set.Count; i++)
				if (Set[i].ToString() == value.ToString())
					return Set[i];
				return null;
			}
		}

		private SpguContinuousRunModeSetup continuous;
		private SpguBurstRunModeSetup burst;

		private IDescriptor effective;

		public SpguRunControlSetup() : this(new NullSetupContext()) {}

		public SpguRunControlSetup(ISetupContext context) : base(context)
		{
			continuous = new SpguContinuousRunModeSetup(context);
			burst = new SpguBurstRunModeSetup(context);
			effective = RunType.Continuous;
		}

		/// <summary>
		/// Each supplied mode is preset with the context before it is used, and the selection
		/// starts at continuous.
		/// </summary>
		protected SpguRunControlSetup(ISetupContext context, SpguContinuousRunModeSetup continuous, SpguBurstRunModeSetup burst) : base(context)
		{
			(this.continuous = continuous).Preset(context);
			(this.burst = burst).Preset(context);
			effective = RunType.Continuous;
		}

		protected SpguRunControlSetup(SpguRunControlSetup x) : base(x)
		{
			// Continuous can be null after DisableContinuous, so it is cloned only when present;
			// burst is always cloned.
			continuous = x.continuous == null ? null : (SpguContinuousRunModeSetup) x.continuous.Clone();
			burst = (SpguBurstRunModeSetup) x.burst.Clone();
			effective = x.effective;
		}

		public IDescriptor Type { get { return effective; } }

		Service.ISpguRunModeSetup Service.ISpguRunControlSetup.Effective
		{
			get { return GetEffectiveMode(); }
			set
			{
				Throw.ForNull(value);
				SetEffectiveMode(value);
			}
		}

		public SpguRunModeSetup Effective
		{
			get { return GetEffectiveMode(); }
			set
			{
				Throw.ForNull(value);
				SetEffectiveMode(value);
			}
		}

		Service.ISpguContinuousRunModeSetup Service.ISpguRunControlSetup.Continuous { get { return continuous; } }

		public SpguContinuousRunModeSetup Continuous { get { return continuous; } }

		Service.ISpguBurstRunModeSetup Service.ISpguRunControlSetup.Burst { get { return burst; } }

		public SpguBurstRunModeSetup Burst { get { return burst; } }

		/// <summary>
		/// This class has no duration mode, so interface callers always get null.
		/// </summary>
		Service.ISpguDurationRunModeSetup Service.ISpguRunControlSetup.Duration { get { return null; } }

		public override object Clone() { return new SpguRunControlSetup(this); }

		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		/// <summary>
		/// Inspects only the selected mode and returns this so calls can be chained.
		/// </summary>
		public SpguRunControlSetup Inspect()
		{
			GetEffectiveMode().Inspect();
			return this;
		}

		public override void SetUp() {}
		
		public void DisableContinuous()
		{
			continuous = null;
			// Switching to burst keeps GetEffectiveMode from returning the now-null continuous
			// setup.
			if (effective.Equals(RunType.Continuous))
				effective = RunType.Burst;
		}

		/// <summary>
		/// Presets only the selected mode and uses this object's Context rather than a passed-in
		/// one.
		/// </summary>
		private void Preset() { GetEffectiveMode().Preset(Context); }

		private SpguRunModeSetup GetEffectiveMode()
		{
			if (effective.Equals(RunType.Continuous))
				return continuous;
			if (effective.Equals(RunType.Burst))
				return burst;
			// Throws for a descriptor that is neither RunType value.
			throw new InvalidOperationException();
		}

		private void SetEffectiveMode(Service.ISpguRunModeSetup x)
		{
			// Reference comparison: a clone of either mode matches neither branch and throws.
			if (x == continuous)
				effective = RunType.Continuous;
			else if (x == burst)
				effective = RunType.Burst;
			else
				throw new InvalidOperationException();
		}
	}
}
