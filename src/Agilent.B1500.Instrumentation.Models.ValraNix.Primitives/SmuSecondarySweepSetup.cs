/*
 * Abstract base for a linear, single-locus secondary sweep on an SMU. Subclasses supply the start,
 * step, count, compliance values, the SMU descriptor, the hold bias and per-step behavior. The
 * base supplies the enabled flag, conversion from StepCount to Count, count clipping and stop
 * calculation. Once Associate has linked an SmuBiasSetup, FixUpBias pushes the hold bias and a
 * current limit derived from power compliance into it.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using SmuDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public abstract class SmuSecondarySweepSetup : Setup, ISmuSecondarySweepSetup
	{
		public class Default
		{
			public const int Count = 5;
			public Default()
			{
			}
		}

		/// <summary>
		/// Upper limit applied by ClipCount.
		/// </summary>
		public const int MaxCount = 1001;

		private static readonly IQualifiedDouble[] typicalStepCounts =
			new IQualifiedDouble[]
			{
				new IntegralQualifiedDouble(2),
				new IntegralQualifiedDouble(3),
				new IntegralQualifiedDouble(4),
				new IntegralQualifiedDouble(5),
				new IntegralQualifiedDouble(10),
				new IntegralQualifiedDouble(20),
				new IntegralQualifiedDouble(50)
			};

		protected bool enabled = false;
		private SmuBiasSetup bias = null;

		protected SmuSecondarySweepSetup(ISetupContext context)
			: base(context)
		{
			this.enabled = false;
			this.bias = null;
		}

		protected SmuSecondarySweepSetup(SmuSecondarySweepSetup x)
			: base(x)
		{
			this.enabled = x.enabled;
			// The bias association is not copied, so a clone must call Associate again.
			this.bias = null;
		}

		public bool Enabled
		{
			get
			{
				return this.enabled;
			}

			set
			{
				this.enabled = value;
			}
		}

		public abstract bool Pulsed
		{
			get;
			set;
		}

		public abstract string DatumName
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

		public abstract int Count
		{
			get;
			set;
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

		public abstract void Inspect();

		public abstract void CollectData(DatumDescriptorSet collection);

		public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep);

		public abstract void Step(int index);

		#region ISmuSecondarySweepSetup メンバ

		ISmuDescriptor ISmuSecondarySweepSetup.SmuDscr
		{
			get
			{
				return this.GetSmuDscr();
			}
		}

		public SmuDescriptor SmuDscr
		{
			get
			{
				return this.GetSmuDscr();
			}

			set
			{
				this.SetSmuDscr(Verify.NotNull(value));
			}
		}

		public IDescriptor Locus
		{
			get
			{
				return SweepMode.SingleLocus;
			}
		}

		public IDescriptor Scale
		{
			get
			{
				return SweepMode.LinearScale;
			}
		}

		public virtual IQualifiedDouble StepCount
		{
			get
			{
				return new IntegralQualifiedDouble(this.Count);
			}

			set
			{
				// A null value becomes 1 and other values are rounded; any range limiting is left
				// to the subclass's Count setter.
				this.Count = (null == value)? 1: (int) Math.Round(value.Value);
			}
		}

		public IQualifiedDouble[] StepCounts
		{
			get
			{
				return typicalStepCounts;
			}
		}

		#endregion
		#region Extended SmuSecondarySweepSetup

		/// <summary>
		/// Hook for subclasses; the base does nothing.
		/// </summary>
		public virtual void ConfineSourceRange()
		{
			// nop
		}

		#endregion

		protected void ParseAsPowerCompliance(string symbol)
		{
			this.PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
		}

		protected void Associate(SmuBiasSetup bias)
		{
			this.bias = bias;
		}

		/// <summary>
		/// Returns if nothing is associated. Source is assigned first because the compliance step
		/// divides by it.
		/// </summary>
		protected void FixUpBias()
		{
			// この段階では掃引部(SmuSecondarySweep)のセットアップ情報でバイアス部(*BiasSetup)を変更する。
			if (null == this.bias)
			{
				return; // nothing
			}

			// 詳細設定をするために、指定箇所を取り込んでバイアス部(*BiasSetup)を変更する。
			this.bias.Source = this.GetHoldBias();
			// With a positive power compliance, the current limit becomes |P/V|, bounded by the
			// existing limit. For example, 0.1 W at 2 V gives 0.05 A, which replaces a 0.1 A
			// limit. A zero source gives infinity, so the existing limit is kept.
			if (0 < this.PowerCompliance.Value)
			{
				// 掃引用電力クランプ値がある場合はバイアス部(*BiasSetup)でこれを優先する(掃引部に代わって処理)
				// 得られた疑似的な電流制限値を反映する
				this.bias.Compliance = new FullScaleQualifiedDouble(Math.Min(Math.Abs(this.PowerCompliance.Value / this.bias.Source.Value), Math.Abs(this.bias.Compliance.Value)));
			}
		}

		protected static int ClipCount(int value)
		{
			// Clamps to the range 1 to MaxCount, for example 0 becomes 1 and 2000 becomes 1001.
			return Math.Max(1, Math.Min(MaxCount, value));
		}

		protected static double CalcStop(double start, double step, int count)
		{
			// Last point of a linear sweep, for example start 0, step 0.5 and count 5 give 2.0.
			return start + (step * (count - 1));
		}

		protected abstract SmuDescriptor GetSmuDscr();

		protected abstract void SetSmuDscr(SmuDescriptor value);

		protected abstract IQualifiedDouble GetHoldBias();
	}
}
