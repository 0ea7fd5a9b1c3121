/*
 * Models an SMU time-sampling measurement. The sampling interval, sample count and bias hold time
 * are kept in an Mt command object, while the index name, step mode and bias retention are kept in
 * fields. Setters check values against fixed ranges and option sets, and throw when a value is out
 * of range or not a known option. Inspect checks the stored values again, and then SetUp writes
 * Mcc, Mt and Msc to the context's Cuio under a license claim. Once Associate links a
 * MultiChannelBiasSetup, changing Stepping or calling SyncBiasStepping reconfigures the SMU and
 * SPGU entries in that setup's sequence.
 */
using System;
using System.Xml.XPath;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.License;
using Agilent.B1500.License.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SmuSamplingSetup : Setup, ISmuSamplingSetup, IPostOutputSetup
	{
		/// <summary>
		/// Values used by the public constructor: an interval of 4e-3 with a count of 101 gives a
		/// Duration of 4e-3 * 100 = 0.4.
		/// </summary>
		public struct Default
		{
			public const double Interval = 4e-3;
			public const int Count = 101;
			public const double HoldTime = 0.0;
			public const double BaseHoldTime = 0.0;
			public static readonly IDescriptor Stepping = SamplingStepMode.Sequential;
		}

		/// <summary>
		/// Suggested values returned by Intervals; the same array instance is handed to every
		/// caller of every instance.
		/// </summary>
		private static readonly IQualifiedDouble[] typicalIntervals =
			new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(2e-3),
				new FullScaleQualifiedDouble(5e-3),
				new FullScaleQualifiedDouble(10e-3),
				new FullScaleQualifiedDouble(50e-3),
				new FullScaleQualifiedDouble(100e-3),
				new FullScaleQualifiedDouble(500e-3),
				new FullScaleQualifiedDouble(1.0),
				new FullScaleQualifiedDouble(5.0),
				new FullScaleQualifiedDouble(10.0),
				new FullScaleQualifiedDouble(50.0)
			};

		private static readonly IQualifiedDouble[] typicalCounts =
			new IQualifiedDouble[]
			{
				new IntegralQualifiedDouble(1),
				new IntegralQualifiedDouble(2),
				new IntegralQualifiedDouble(11),
				new IntegralQualifiedDouble(101),
				new IntegralQualifiedDouble(1001),
				new IntegralQualifiedDouble(5001),
				new IntegralQualifiedDouble(10001)
			};

		private static readonly IQualifiedDouble[] typicalHoldTimes =
			new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(0.0),
				new FullScaleQualifiedDouble(1.0),
				new FullScaleQualifiedDouble(2.0),
				new FullScaleQualifiedDouble(5.0),
				new FullScaleQualifiedDouble(10.0),
				new FullScaleQualifiedDouble(20.0),
				new FullScaleQualifiedDouble(50.0)
			};

		private static readonly IQualifiedDouble[] typicalBaseHoldTimes =
			new IQualifiedDouble[]
			{
				new FullScaleQualifiedDouble(0.0)
			};

		/// <summary>
		/// Holds the interval, count and hold time, and is the object written to Cuio in SetUp, so
		/// its values are what get applied.
		/// </summary>
		private Mt mt = null;
		private Msc msc = null;
		private string indexName = null;
		private IDescriptor stepping = null;
		private Switch biasRetention = null;
		/// <summary>
		/// Set only through Associate; while it is null, stepping changes stay local to this
		/// object.
		/// </summary>
		private MultiChannelBiasSetup bias = null;

		public SmuSamplingSetup()
			: this(new NullSetupContext())
		{
		}

		public SmuSamplingSetup(ISetupContext context)
			: base(context)
		{
			this.mt = new Mt();
			this.mt.IntervalValue = Default.Interval;
			this.mt.Count = Default.Count;
			this.mt.BiasHoldTimeValue = Default.HoldTime;
			this.msc = new Msc();
			this.indexName = string.Empty;
			this.stepping = Default.Stepping;
			this.biasRetention = Switch.Off;
			this.bias = null;
		}

		/// <summary>
		/// Mt and Msc are cloned so that the copy does not share command objects with the source;
		/// bias is not carried over, so the clone must be associated again.
		/// </summary>
		protected SmuSamplingSetup(SmuSamplingSetup x)
		{
			this.mt = (Mt) x.mt.Clone();
			this.msc = (Msc) x.msc.Clone();
			this.indexName = x.indexName;
			this.stepping = x.stepping;
			this.biasRetention = x.biasRetention;
			this.bias = null;
		}

		#region ISmuSamplingSetup メンバ

		public string IndexName
		{
			get
			{
				return this.indexName;
			}

			set
			{
				// Trims the value, and turns null or whitespace-only input into an empty string,
				// which turns off the index datum in CollectData and SelectData.
				this.indexName = (null != value && 0 < (value = value.Trim()).Length)? value: string.Empty;
			}
		}

		public bool BiasRetentive
		{
			get
			{
				return Switch.On == this.biasRetention;
			}

			set	
			{
				this.biasRetention = (value)? Switch.On: Switch.Off;
			}
		}

		/// <summary>
		/// Always reports Linear; the setter only checks membership in the set and stores nothing,
		/// and a null value passes silently.
		/// </summary>
		public virtual IDescriptor Scale
		{
			get
			{
				return SmuSamplingMode.Linear;
			}

			set
			{
				// nop
				if (null != value)
				{
					int index = SmuSamplingMode.Set.IndexOf(value);
					if (0 > index)
					{
						throw new SmuSamplingModeOutOfOptionsException(value, SmuSamplingMode.Set);
					}
				}
			}
		}

		public IDescriptorSet Scales
		{
			get
			{
				return SmuSamplingMode.Set;
			}
		}

		public virtual IQualifiedDouble Interval
		{
			get
			{
				return this.mt.Interval;
			}

			set
			{
				this.SetInterval(value);
			}
		}

		public IQualifiedDouble[] Intervals
		{
			get
			{
				return typicalIntervals;
			}
		}

		public virtual IQualifiedDouble Count
		{
			get
			{
				// A new wrapper is built on each read from the integer count held in mt.
				return new IntegralQualifiedDouble(this.mt.Count);
			}

			set
			{
				this.SetCount(value);
			}
		}

		public IQualifiedDouble[] Counts
		{
			get
			{
				return typicalCounts;
			}
		}

		public int SampleCount
		{
			get
			{
				return this.mt.Count;
			}
		}

		public virtual IQualifiedDouble Duration
		{
			get
			{
				return this.CalcDuration();
			}
		}

		public virtual IQualifiedDouble HoldTime
		{
			get
			{
				return this.mt.BiasHoldTime;
			}

			set
			{
				this.SetBiasHoldTime(value);
			}
		}

		public IQualifiedDouble[] HoldTimes
		{
			get
			{
				return typicalHoldTimes;
			}
		}

		/// <summary>
		/// Fixed at zero; the setter throws for any nonzero value.
		/// </summary>
		public virtual IQualifiedDouble BaseHoldTime
		{
			get
			{
				return new FullScaleQualifiedDouble(0.0);
			}

			set
			{
				// nop：設定は適用せず、0を返すのみ
				if (0.0 != value.Value)
				{
					throw new SmuSamplingBaseHoldTimeNotAvailableException();
				}
			}
		}

		public IQualifiedDouble[] BaseHoldTimes
		{
			get
			{
				return typicalBaseHoldTimes;
			}
		}

		/// <summary>
		/// Always reports SourceValue; the setter only checks the option and throws for one that is
		/// not in the set.
		/// </summary>
		public virtual IDescriptor PostOutput
		{
			get
			{
				return PostSamplingOutput.SourceValue;
			}

			set
			{
				// nop
				if (null != value)
				{
					int index = PostSamplingOutput.Set.IndexOf(value);
					if (0 > index)
					{
						throw new PostOutputOutOfOptionsException(value, PostSamplingOutput.Set);
					}
				}
			}
		}

		public IDescriptorSet PostOutputs
		{
			get
			{
				return PostSamplingOutput.Set;
			}
		}

		public virtual IDescriptor BiasRetention
		{
			get
			{
				return this.GetBiasRetention();
			}

			set
			{
				// A null value is taken as Off instead of being rejected.
				this.SetBiasRetention((null == value)? Switch.Off: value);
			}
		}

		public IDescriptorSet BiasRetentions
		{
			get
			{
				return Switch.Set;
			}
		}

		public virtual IDescriptor Stepping
		{
			get
			{
				return this.stepping;
			}

			set
			{
				this.SetStepping(value);
			}
		}

		public IDescriptorSet Steppings
		{
			get
			{
				return SamplingStepMode.Set;
			}
		}

		public override object Clone()
		{
			return new SmuSamplingSetup(this);
		}

		/// <summary>
		/// Number of samples needed to span the given time at the current interval; see
		/// CalcSampleCountOfLinear.
		/// </summary>
		public int GetSampleCount(IQualifiedDouble time)
		{
			return this.CalcSampleCount(time);
		}

		public void Associate(MultiChannelBiasSetup bias)
		{
			this.bias = bias;
		}

		/// <summary>
		/// Applies the current Stepping to the associated bias again without needing Stepping to be
		/// set.
		/// </summary>
		public void SyncBiasStepping()
		{
			// 設定の反映の実体
			this.SwitchBiasStepping();
		}

		#endregion

		public bool IsHighSpeedSampling
		{
			get
			{
				return this.mt.IsHighSpeedSampling;
			}
		}

		#region ISetup メンバ

		public void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);
			// An index datum is added only when IndexName is non-empty; if a datum with the same
			// name is already present, DuplicateDataNameException is thrown instead of adding it a
			// second time.
			if (0 < this.indexName.Length)
			{
				DatumDescriptor index = this.CreateIndex();
				if (0 <= collection.IndexOf(index))
				{
					throw new DuplicateDataNameException(index.Name);
				}
				collection.Add(index);
			}
		}

		public IChannelDataReader SelectData(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);
			// リーダーを生成して返す
			ChannelDataGeneratorSet generators = new ChannelDataGeneratorSet();
			// A generator is created only if the caller's selection contains this setup's index
			// datum; an ArgumentException from Add is turned into DuplicateDataNameException.
			if (0 < this.indexName.Length)
			{
				DatumDescriptor index = this.CreateIndex();
				if (0 <= selection.IndexOf(index))
				{
					try
					{
						generators.Add(new IndexDataGenerator(index));
					}
					catch (ArgumentException)
					{
						throw new DuplicateDataNameException(index.Name);
					}
				}
			}
			return generators;
		}

		/// <summary>
		/// Checks interval, count and hold time in that order; the first failure throws and the
		/// later checks do not run.
		/// </summary>
		public void Inspect()
		{
			this.InspectInterval();
			this.InspectCount();
			this.InspectHoldTime();
		}

		public override void SetUp()
		{
			// レガシーデバイスサポートクレームが有効である事を確認する
			try
			{
				// The legacyDeviceSupport claim is held while the values are inspected and all
				// three commands are written; Mcc is sent before Mt and Msc.
				using (Feature.Claim(LicenseServiceProvider.CreateFeatureDescriptor("legacyDeviceSupport")))
				{
					this.Inspect();
					// パラメータを取り込み、設定を反映
					this.Context.Cuio.Write(new Mcc());
					this.Context.Cuio.Write(mt);
					this.Context.Cuio.Write(msc);
				}
			}
			catch (FunctionNotLicensedException ex)
			{
				// A missing license is rethrown with a readable function name attached.
				ex.Function = "415xB/C I/V-t Sampling Support";
				throw;
			}
		}

		#endregion

		private void SetInterval(IQualifiedDouble value)
		{
			// A null value falls back to 2e-3. The value and both bounds go through the same
			// IntervalTraits conversion, so they are compared in one representation over 6e-5 to
			// 65.534.
			double val = (null == value)? 2e-3: value.Value;
			IQualifiedDouble interval = Mt.IntervalTraits.CreateValue(val);
			IQualifiedDouble min = Mt.IntervalTraits.CreateValue(6e-5);
			IQualifiedDouble max = Mt.IntervalTraits.CreateValue(65.534);
			if (SmuSamplingSetup.InRange(interval, min, max))
			{
				this.mt.Interval = interval;
			}
			else
			{
				throw new SmuSamplingIntervalOutOfRangeException(6e-5, 65.534);
			}
		}

		private void SetCount(IQualifiedDouble value)
		{
			// A null value becomes 1, and others are rounded, for example 100.6 becomes 101;
			// values outside 1 to 10001 throw.
			int val = (null == value)? 1: (int) Math.Round(value.Value);
			if (SmuSamplingSetup.InRange(val, 1, 10001))
			{
				this.mt.Count = val;
			}
			else
			{
				throw new SmuSamplingCountOutOfRangeException(1, 10001, SmuSamplingMode.Linear.ToString());
			}
		}

		private int CalcSampleCount(IQualifiedDouble time)
		{
			return this.CalcSampleCountOfLinear(time);
		}

		/// <summary>
		/// Zero or negative time gives 1. Otherwise the result is ceil(time/interval) + 1, capped
		/// at 10001. For example, time 0.01 with interval 4e-3 gives ceil(2.5) + 1 = 4. If the
		/// conversion to int overflows, the count stays at the cap of 10001.
		/// </summary>
		private int CalcSampleCountOfLinear(IQualifiedDouble time)
		{
			if (0.0 >= time.Value)
			{
				return 1; // 最小1
			}

			int count = 10001;
			try
			{
				// 切り上げ(count = time/interval + 1)
				count = Math.Min(Convert.ToInt32(Math.Ceiling(time.Value / this.mt.Interval.Value) + 1), count);
			}
			catch (OverflowException)
			{
				// 何もしない
			}

			return count;
		}

		private IQualifiedDouble CalcDuration()
		{
			// The first sample is at time zero, so the duration spans Count - 1 intervals; the
			// resolution is taken from the interval.
			return new QualifiedDouble(this.mt.Interval.Value * (this.mt.Count - 1), int.MaxValue, this.mt.Interval.Resolution, new ValidValidityQualifier());
		}

		/// <summary>
		/// A null value becomes 0.0. This setter accepts -0.03 to 655.35, but InspectHoldTime later
		/// rejects negative values unless high-speed sampling is active.
		/// </summary>
		private void SetBiasHoldTime(IQualifiedDouble value)
		{
			double val = (null == value)? 0.0: value.Value;
			IQualifiedDouble holdTime = Mt.BiasHoldTimeTraits.CreateValue(val);
			IQualifiedDouble min = Mt.BiasHoldTimeTraits.CreateValue(-0.03);
			IQualifiedDouble max = Mt.BiasHoldTimeTraits.CreateValue(655.35);
			if (SmuSamplingSetup.InRange(holdTime, min, max))
			{
				this.mt.BiasHoldTime = holdTime;
			}
			else
			{
				throw new SmuSamplingHoldTimeOutOfRangeException(-0.03, 655.35);
			}
		}

		private IDescriptor GetBiasRetention()
		{
			return this.biasRetention;
		}

		/// <summary>
		/// Stores the set's own element at the found index rather than the object passed in, so
		/// reference comparisons elsewhere see that instance.
		/// </summary>
		private void SetBiasRetention(IDescriptor value)
		{
			// 指定されたオプションを探す
			int index = Switch.Set.IndexOf(value);
			if (0 > index)
			{
				throw new BiasRetentionOutOfOptionsException(value, Switch.Set);
			}
			// 発見されたオプションを設定する
			this.biasRetention = Switch.Set[index];
		}

		/// <summary>
		/// Stores the set's instance because SwitchBiasStepping compares stepping by reference, and
		/// then pushes the change to the associated bias right away.
		/// </summary>
		private void SetStepping(IDescriptor value)
		{
			// 指定されたオプションを探す
			int index = SamplingStepMode.Set.IndexOf(value);
			if (0 > index)
			{
				throw new SmuSamplingStepModeOutOfOptionsException(value, SamplingStepMode.Set);
			}
			// 発見されたオプションを設定する
			this.stepping = SamplingStepMode.Set[index];
			// 設定の反映の実体
			this.SwitchBiasStepping();
		}

		/// <summary>
		/// Does nothing when no bias is associated; any mode other than Simultaneous is applied as
		/// sequential stepping.
		/// </summary>
		private void SwitchBiasStepping()
		{
			if (null == this.bias)
			{
				return;
			}

			if (object.ReferenceEquals(this.stepping, SamplingStepMode.Simultaneous))
			{
				SwitchToSimultaneousStepping(bias.Sequence, new ChannelDataGenerator.IndexQuery(this.QueryStepIndex));
			}
			else
			{
				SwitchToSequentialStepping(bias.Sequence, new ChannelDataGenerator.IndexQuery(this.QueryStepIndex));
			}
		}

		private DatumDescriptor CreateIndex()
		{
			// The datum is built from the current name and Count each time, so it follows Count
			// changes made between calls.
			return IndexDataGenerator.CreateDatum(this.indexName, 1, this.mt.Count);
		}

		private void InspectInterval()
		{
			double min = 6e-5;
			double max = 65.534;
			if (!SmuSamplingSetup.InRange(this.mt.Interval, Mt.IntervalTraits.CreateValue(min), Mt.IntervalTraits.CreateValue(max)))
			{
				throw new SmuSamplingIntervalOutOfRangeForModeException(min, max, SmuSamplingMode.Linear.ToString());
			}
		}

		private void InspectCount()
		{
			if (!SmuSamplingSetup.InRange(this.mt.Count, 1, 10001))
			{
				throw new SmuSamplingCountOutOfRangeException(1, 10001, SmuSamplingMode.Linear.ToString());
			}
		}

		private void InspectHoldTime()
		{
			// High-speed sampling allows a negative hold down to -0.03, while normal sampling
			// requires a hold of zero or more.
			if (this.mt.IsHighSpeedSampling)
			{
				const double min = -0.03;
				const double max = 655.35;
				if (!SmuSamplingSetup.InRange(this.mt.BiasHoldTime, Mt.BiasHoldTimeTraits.CreateValue(min), Mt.BiasHoldTimeTraits.CreateValue(max)))
				{
					throw new SmuHighSpeedLinearSamplingHoldTimeOutOfRangeException(min, max, 2e-3);
				}
			}
			else
			{
				const double min = 0.0;
				const double max = 655.35;
				if (!SmuSamplingSetup.InRange(this.mt.BiasHoldTime, Mt.BiasHoldTimeTraits.CreateValue(min), Mt.BiasHoldTimeTraits.CreateValue(max)))
				{
					throw new SmuNormalLinearSamplingHoldTimeOutOfRangeException(min, max, 2e-3);
				}
			}
		}

		/// <summary>
		/// Handed to the bias entries as their step-index query, and reads mt on each call. A
		/// non-negative hold gives 0. A negative hold counts intervals: for example, hold -0.01
		/// with interval 4e-3 gives (int)2.5 + 1 = 3.
		/// </summary>
		private int QueryStepIndex()
		{
			Mt now = (Mt) this.mt.Clone();
			if (!(this.mt.BiasHoldTime.Value < 0.0))
			{
				return 0;
			}
			return this.CalcGridCount(Math.Abs(this.mt.BiasHoldTime.Value), now.Interval.Value);
		}

		private int CalcGridCount(double span, double interval)
		{
			double grids = span / interval;
			// A NaN quotient (0/0) or one above int.MaxValue yields 0; otherwise the quotient is
			// truncated and 1 is added.
			return ((!double.IsNaN(grids)) && (grids <= int.MaxValue))? ((int) grids) + 1: 0;
		}

		/// <summary>
		/// Every SMU entry is set to sample and receives the query, and every SPGU entry is put
		/// into simultaneous mode.
		/// </summary>
		private static void SwitchToSimultaneousStepping(BiasSetupSequence setups, ChannelDataGenerator.IndexQuery stepIndexQuery)
		{
			for (int i = 0; i < setups.Count; ++i)
			{
				// SMUバイアスセットアップ
				SmuIvBiasSetup smu = setups[i] as SmuIvBiasSetup;
				if (null != smu)
				{
					smu.Bias.Sampling = true;
					smu.Bias.SetStepIndexQuery(stepIndexQuery);
				}
				else
				{
					// SPGUバイアスセットアップ
					SpguVBiasSetup spgu = setups[i] as SpguVBiasSetup;
					if (null != spgu)
					{
						spgu.Bias.Simultaneous = true; // 同時（拡張）モード
					}
				}
			}
		}

		/// <summary>
		/// Only the last entry samples, and only if it is an SMU; all earlier SMU entries have
		/// sampling cleared and their query removed. If the last entry is not an SMU, no SMU
		/// samples at all.
		/// </summary>
		private static void SwitchToSequentialStepping(BiasSetupSequence setups, ChannelDataGenerator.IndexQuery stepIndexQuery)
		{
			// SMU
			int i = setups.Count;
			// 最後のSMUバイアスセットアップ
			SmuIvBiasSetup last = 0 < i ? setups[--i] as SmuIvBiasSetup : null;
			if (null != last)
			{
				last.Bias.Sampling = true;
				last.Bias.SetStepIndexQuery(stepIndexQuery);
			}
			while (0 < i)
			{
				// SMUバイアスセットアップ
				SmuIvBiasSetup smu = setups[--i] as SmuIvBiasSetup;
				if (null != smu)
				{
					smu.Bias.Sampling = false;
					smu.Bias.SetStepIndexQuery(null); // no sampling
				}
			}
			// SPGU
			for (int j = 0; j < setups.Count; ++j)
			{
				// SPGUバイアスセットアップ
				SpguVBiasSetup spgu = setups[j] as SpguVBiasSetup;
				if (null != spgu)
				{
					spgu.Bias.Simultaneous = false;
				}
			}
		}

		/// <summary>
		/// Both bounds are inclusive.
		/// </summary>
		private static bool InRange(IQualifiedDouble value, IQualifiedDouble min, IQualifiedDouble max)
		{
			return (min.Value <= value.Value) && (value.Value <= max.Value);
		}

		private static bool InRange(int value, int min, int max)
		{
			return (min <= value) && (value <= max);
		}
	}
}
