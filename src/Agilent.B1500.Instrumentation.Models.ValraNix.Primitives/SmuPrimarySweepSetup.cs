/*
 * Base class for an SMU primary sweep. It declares the sweep parameters (locus, scale, start,
 * stop, step, compliance and power compliance) as abstract members, along with the hooks that
 * subclasses implement. Its own logic covers descriptor accessors that defer to abstract get and
 * set methods, and parsing of power compliance. It also manages an optional linked bias setup,
 * whose source and compliance it rewrites from the sweep's hold bias and power compliance.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public abstract class SmuPrimarySweepSetup : Setup, ISmuPrimarySweepSetup
	{
		/// <summary>
		/// Optional bias setup linked through Associate; it starts null in both constructors, so a
		/// copy has none until Associate is called again.
		/// </summary>
		private SmuBiasSetup bias;

		ISmuDescriptor ISmuPrimarySweepSetup.SmuDscr
		{
			get
			{
				return GetSmuDscr();
			}
		}

		public SmuDescriptor SmuDscr
		{
			get
			{
				return GetSmuDscr();
			}
			set
			{
				SetSmuDscr(Verify.NotNull(value));
			}
		}

		public abstract bool PrimaryPulsed
		{
			get;
			set;
		}

		public abstract bool SynchronousPulsed
		{
			get;
			set;
		}

		public abstract string DatumName
		{
			get;
		}

		public abstract IDescriptor Locus
		{
			get;
			set;
		}

		public abstract IDescriptorSet Loci
		{
			get;
		}

		public abstract IDescriptor Scale
		{
			get;
			set;
		}

		public abstract IDescriptorSet Scales
		{
			get;
		}

		public abstract IQualifiedDouble Start
		{
			get;
			set;
		}

		public abstract IQualifiedDouble[] Starts
		{
			get;
		}

		public abstract IQualifiedDouble Stop
		{
			get;
			set;
		}

		public abstract IQualifiedDouble[] Stops
		{
			get;
		}

		public abstract IQualifiedDouble StepWidth
		{
			get;
			set;
		}

		public abstract IQualifiedDouble[] StepWidths
		{
			get;
		}

		public abstract IQualifiedDouble StepCount
		{
			get;
		}

		public abstract int SampleCount
		{
			get;
		}

		public abstract IQualifiedDouble Compliance
		{
			get;
			set;
		}

		public abstract IQualifiedDouble[] Compliances
		{
			get;
		}

		public abstract IQualifiedDouble PowerCompliance
		{
			get;
			set;
		}

		public abstract IQualifiedDouble[] PowerCompliances
		{
			get;
		}

		public virtual bool PowerCompliant
		{
			get
			{
				// Power compliance counts as on unless SetupIntrinsic.IsPwrCmpOff judges its value
				// to be off.
				return !SetupIntrinsic.IsPwrCmpOff(PowerCompliance.Value);
			}
		}

		public abstract SmuSynchronousSweepSetup Synchronous
		{
			get;
		}

		ISmuSynchronousSweepSetup ISmuPrimarySweepSetup.Synchronous
		{
			get
			{
				return Synchronous;
			}
		}

		protected SmuPrimarySweepSetup(ISetupContext context)
			: base(context)
		{
			bias = null;
		}

		protected SmuPrimarySweepSetup(SmuPrimarySweepSetup x)
			: base(x)
		{
			bias = null;
		}

		public abstract void ClearSynchronous();

		public virtual void ConfineSourceRange()
		{
		}

		public abstract void Inspect();

		public abstract void CollectData(DatumDescriptorSet collection);

		public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection);

		/// <summary>
		/// Parses a symbol into a power-compliance value and assigns it through the abstract
		/// PowerCompliance setter.
		/// </summary>
		protected void ParseAsPowerCompliance(string symbol)
		{
			PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
		}

		protected abstract SmuDescriptor GetSmuDscr();

		protected abstract void SetSmuDscr(SmuDescriptor value);

		protected void Associate(SmuBiasSetup bias)
		{
			this.bias = bias;
		}

		/// <summary>
		/// Does nothing when no bias is associated. Otherwise the bias source becomes the hold
		/// bias. With a positive power compliance, the bias compliance is capped at the absolute
		/// value of power divided by source, and the old compliance is kept when it is smaller.
		/// Example: power 0.1, source 2 and compliance 0.02 give min(0.05, 0.02) = 0.02.
		/// </summary>
		protected void FixUpBias()
		{
			if (this.bias != null)
			{
				this.bias.Source = GetHoldBias();
				if (PowerCompliance.Value > 0.0)
				{
					this.bias.Compliance = new FullScaleQualifiedDouble(Math.Min(Math.Abs(PowerCompliance.Value / this.bias.Source.Value), Math.Abs(this.bias.Compliance.Value)));
				}
			}
		}

		protected abstract IQualifiedDouble GetHoldBias();
	}
}
