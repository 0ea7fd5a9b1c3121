using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
/// <summary>
/// This class is used to represent various states of SMU source such as staring desired 
/// voltage and current values and number of series of these values
/// </summary>
/// <version>6.1</version>
/// <example>
/// <para>Following code snippet shows how an instance of SMU source is
/// declared and its constructor is being used.</para>
/// <code>
/// SmuPrimVSweepIntrinsic setup = new SmuPrimVSweepIntrinsic();
/// </code>
/// <para>Following table contains various default values set by parameter-less
/// constructor.</para>
/// <list type="table">
/// <term>PrimVSweep (SMU Source)</term>
/// <term>Default values set by parameter-less constructor</term>
/// <listheader>
/// <term>Field</term>
/// <term>Value</term>
/// </listheader>
/// <item><term>primSMU</term><term>NONE</term></item>
/// <item><term>syncSMU</term><term>NONE</term></item>
/// <item><term>Start</term><term>0.0</term></item>
/// <item><term>Stop</term><term>1.0</term></item>
/// <item><term>Step</term><term>101</term></item>
/// </list>
/// </example>
		public abstract class SmuVSweepIntrinsic : SetupIntrinsic, ISmuPrimVSweepIntrinsic, ISmuSyncVSweepIntrinsic
		{
			protected const double ratioResolution = 1e-3;

			private Smu primSmu;

			private Smu syncSmu;

			protected double offset;

			protected double ratio;

			/// <summary>This inner class represents some useful default define values.</summary>
			public class Default
			{
				/// <summary>Tell you the default ranging.</summary>
				public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;

				/// <summary>Tell you the default step.</summary>
				public const int Step = 101;

				/// <summary>Tell you the default start.</summary>
				public const double Start = 0;

				/// <summary>Tell you the default stop.</summary>
				public const double Stop = 1;

				/// <summary>Tell you the default offset.</summary>
				public const double Offset = 0;

				/// <summary>Tell you the default ratio.</summary>
				public const double Ratio = 1;

				/// <summary>Tell you the default clamp.</summary>
				public const double Compliance = 0.1;

				/// <summary>Tell you the default power compliance.</summary>
				public const double PowerCompliance = 0;
			}

			protected SmuVSweepIntrinsic(Smu primSmu, Smu syncSmu)
			{
				Throw.ForNull(primSmu);
				this.primSmu = primSmu;
				this.syncSmu = syncSmu ?? new VirtualSmu();
				offset = Default.Offset;
				ratio = Default.Ratio;
			}

			protected SmuVSweepIntrinsic(SmuVSweepIntrinsic x) : base(x)
			{
				primSmu = x.primSmu;
				syncSmu = x.syncSmu;
				offset = x.offset;
				ratio = x.ratio;
			}

			/// <summary>Gets or sets the PRIM SMU.</summary>
			/// <value>The PRIM SMU.</value>
			public Smu PrimSmu
			{
				get { return primSmu; }
				set { primSmu = Verify.NotNull(value); }
			}

			/// <summary>Gets or sets the SYNC SMU.</summary>
			/// <value>The SYNC SMU. When an intrinsic is initialized by the default constructor, the VirtualSmu will be assigned.</value>
			public Smu SyncSmu
			{
				get { return syncSmu; }
				set { syncSmu = Verify.NotNull(value); }
			}

			/// <summary>Gets the mode according to which the measurement sweep is decited how proceed for the pairs of the PRIM and the SYNC intrinsic items.</summary>
			/// <value>The mode currently set.</value>
			public SweepMode Mode
			{
				get { return GetMode(); }
			}

			/// <summary>Gets or sets the locus.</summary>
			/// <value>The locus.</value>
			public IDescriptor Locus
			{
				get { return GetLocus(); }
				set { SetLocus(value); }
			}

			/// <summary>Gets the value set which locus will choose from.</summary>
			/// <value>The locus value set which is usable when setting the measurement sweep axis.</value>
			public IDescriptorSet Loci
			{
				get { return SweepMode.Loci; }
			}

			/// <summary>Gets or sets the <see cref="Series"/> value.</summary>
			/// <value>The <see cref="Series"/> value which was refered to by this property.</value>
			public Series Scale
			{
				get { return GetScale(); }
				set { SetScale(value); }
			}

			/// <summary>Gets the series set which the sweep measurement's series is chosen from.</summary>
			/// <value>The value currently.</value>
			public SeriesSet Scales
			{
				get { return GetScales(); }
			}

			/// <summary>Gets or sets the step of the sweep.</summary>
			/// <value>The step value.</value>
			public int Step
			{
				get { return GetStep(); }
				set { SetStep(value); }
			}

			/// <summary>Gets the total number of measurement points.</summary>
			/// <value>The total number of measurement points.</value>
			public int SampleCount
			{
				get { return GetStep() * GetMode().SampleCountCoeff; }
			}

			SmuVsRanging ISmuPrimVSweepIntrinsic.Ranging
			{
				get { return GetPrimRanging(); }
				set { SetPrimRanging(value); }
			}

			SmuVsRangingSet ISmuPrimVSweepIntrinsic.Rangings
			{
				get { return GetPrimRangings(); }
			}

			IQualifiedDouble ISmuSyncVSweepIntrinsic.Offset
			{
				get { return GetSyncOffset(); }
				set { SetSyncOffset(value); }
			}

			IQualifiedDouble ISmuSyncVSweepIntrinsic.Ratio
			{
				get { return GetSyncRatio(); }
				set { SetSyncRatio(value); }
			}

			IQualifiedDouble ISmuPrimVSweepIntrinsic.Start
			{
				get { return GetPrimStart(); }
				set { SetPrimStart(value); }
			}

			IQualifiedDouble ISmuPrimVSweepIntrinsic.Stop
			{
				get { return GetPrimStop(); }
				set { SetPrimStop(value); }
			}

			IQualifiedDouble ISmuPrimVSweepIntrinsic.Compliance
			{
				get { return GetPrimCompliance(); }
				set { SetPrimCompliance(value); }
			}

			IQualifiedDouble ISmuPrimVSweepIntrinsic.PowerCompliance
			{
				get { return GetPrimPowerCompliance(); }
				set { SetPrimPowerCompliance(value); }
			}

			SmuVsRanging ISmuSyncVSweepIntrinsic.Ranging
			{
				get { return GetSyncRanging(); }
				set { SetSyncRanging(value); }
			}

			SmuVsRangingSet ISmuSyncVSweepIntrinsic.Rangings
			{
				get { return GetSyncRangings(); }
			}

			IQualifiedDouble ISmuSyncVSweepIntrinsic.Start
			{
				get
				{
					SetSyncDomain();
					return GetSyncStart();
				}
			}

			IQualifiedDouble ISmuSyncVSweepIntrinsic.Stop
			{
				get
				{
					SetSyncDomain();
					return GetSyncStop();
				}
			}

			IQualifiedDouble ISmuSyncVSweepIntrinsic.Compliance
			{
				get { return GetSyncCompliance(); }
				set { SetSyncCompliance(value); }
			}

			IQualifiedDouble ISmuSyncVSweepIntrinsic.PowerCompliance
			{
				get { return GetSyncPowerCompliance(); }
				set { SetSyncPowerCompliance(value); }
			}

			/// <summary>Examines whether this source is complete to set up measurement sweep.</summary>
			/// <returns>A reference that refer to this instance.</returns>
			public abstract SmuVSweepIntrinsic Inspect();

			/// <summary>Converts current settings to the commands.</summary>
			/// <returns>The commands generated as the result of calling this method.</returns>
			public abstract ICommand[] ToCommands();

			/// <summary>Gets the mode according to which the measurement sweep is decited how proceed for the pairs of the PRIM and the SYNC intrinsic items.</summary>
			/// <returns>The mode which currently set.</returns>
			protected abstract SweepMode GetMode();

			/// <summary>Gets the locus.</summary>
			/// <returns>The <see cref="IDescriptor"/> object which was obtained.</returns>
			protected abstract IDescriptor GetLocus();

			/// <summary>Sets the locus.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetLocus(IDescriptor value);

			/// <summary>Gets the <see cref="Series"/> value.</summary>
			/// <returns>The <see cref="Series"/> object which was obtained.</returns>
			protected abstract Series GetScale();

			/// <summary>Sets the <see cref="Series"/> value.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetScale(Series value);

			/// <summary>Gets the <see cref="SeriesSet"/> value.</summary>
			/// <returns>The <see cref="SeriesSet"/> object which was obtained.</returns>
			protected abstract SeriesSet GetScales();

			/// <summary>Gets the step.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract int GetStep();

			/// <summary>Sets the step.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetStep(int value);

			/// <summary>Gets the PRIM ranging.</summary>
			/// <returns>The <see cref="SmuVsRanging"/> object which was obtained.</returns>
			protected abstract SmuVsRanging GetPrimRanging();

			/// <summary>Sets the PRIM ranging.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetPrimRanging(SmuVsRanging value);

			/// <summary>Gets the <see cref="SmuVsRangingSet"/> value.</summary>
			/// <returns>The <see cref="SmuVsRangingSet"/> object which was obtained.</returns>
			protected abstract SmuVsRangingSet GetPrimRangings();

			/// <summary>Gets the PRIM start value.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetPrimStart();

			/// <summary>Sets the PRIM start value.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetPrimStart(IQualifiedDouble value);

			/// <summary>Gets the PRIM stop value.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetPrimStop();

			/// <summary>Sets the PRIM stop value.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetPrimStop(IQualifiedDouble value);

			/// <summary>Gets the PRIM compliance value.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetPrimCompliance();

			/// <summary>Sets the PRIM compliance value.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetPrimCompliance(IQualifiedDouble value);

			/// <summary>Gets the PRIM power compliance value.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetPrimPowerCompliance();

			/// <summary>Sets the PRIM power compliance value.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetPrimPowerCompliance(IQualifiedDouble value);

			/// <summary>Gets the SYNC ranging.</summary>
			/// <returns>The <see cref="SmuVsRanging"/> object which was obtained.</returns>
			protected abstract SmuVsRanging GetSyncRanging();

			/// <summary>Sets the SYNC ranging.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetSyncRanging(SmuVsRanging value);

			/// <summary>Gets the <see cref="SmuVsRangingSet"/> value.</summary>
			/// <returns>The <see cref="SmuVsRangingSet"/> object which was obtained.</returns>
			protected abstract SmuVsRangingSet GetSyncRangings();

			/// <summary>Sets up this instance to adjust SYNC sweep measurement domain to PRIM sweep measurement domain.</summary>
			protected abstract void SetSyncDomain();

			/// <summary>Gets the SYNC source range.</summary>
			/// <returns>The <see cref="SmuVsRange"/> object which was obtained.</returns>
			protected abstract SmuVsRange GetSyncSourceRange();

			/// <summary>Gets the SYNC start value.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetSyncStart();

			/// <summary>Gets the SYNC stop value.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetSyncStop();

			/// <summary>Gets the SYNC compliance.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetSyncCompliance();

			/// <summary>Sets the SYNC compliance value.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetSyncCompliance(IQualifiedDouble value);

			/// <summary>Gets the SYNC power compliance.</summary>
			/// <returns>The value obtains.</returns>
			protected abstract IQualifiedDouble GetSyncPowerCompliance();

			/// <summary>Sets the SYNC power compliance.</summary>
			/// <param name="value">The value to be set.</param>
			protected abstract void SetSyncPowerCompliance(IQualifiedDouble value);

			/// <summary>Asserts that specified step may meet the PRIM sweep resolution.</summary>
			/// <exception cref="TooSmallStepWidthForPrimarySweepException">If the <see cref="Scale"><c>Scale</c></see>
			/// is <see cref="Agilent.B1500.Instrumentation.Models.Spa.Primitives.LinearSeries"></see>
			/// and given parameters are not acceptable.
			/// </exception>
			protected void AssertPrimKeepingResolution()
			{
				if (GetScale() is LinearSeries)
				{
					if (GetStep() > AdjustStepByResolution(GetPrimStart(), GetPrimStop(), GetStep()))
					{
						throw new TooSmallStepWidthForPrimarySweepException();
					}
				}
			}

			/// <summary>Asserts that specified step may meet the SYNC sweep resolution.</summary>
			/// <exception cref="TooSmallStepWidthForSyncSweepException">If the <see cref="Scale"><c>Scale</c></see>
			/// is<see cref="Agilent.B1500.Instrumentation.Models.Spa.Primitives.LinearSeries"></see>
			/// and given parameters are not acceptable.
			/// </exception>
			protected void AssertSyncKeepingResolution()
			{
				if (GetScale() is LinearSeries)
				{
					if (GetStep() > AdjustStepByResolution(GetSyncStart(), GetSyncStop(), GetStep()))
					{
						throw new TooSmallStepWidthForSyncSweepException();
					}
				}
			}

			private IQualifiedDouble GetSyncOffset()
			{
				SetSyncDomain();
				IQualifiedDouble x = CreateQualifiedDouble(offset, GetSyncSourceRange().Resolution);
				offset = x.Value;
				SetSyncDomain();
				return x;
			}

			private void SetSyncOffset(IQualifiedDouble value)
			{
				offset = (value == null) ? Default.Offset : value.Value;
				SetSyncDomain();
				offset = CreateQualifiedDouble(offset, GetSyncSourceRange().Resolution).Value;
				SetSyncDomain();
			}

			private IQualifiedDouble GetSyncRatio()
			{
				IQualifiedDouble x = CreateQualifiedDouble(ratio, ratioResolution);
				ratio = x.Value;
				SetSyncDomain();
				return x;
			}

			private void SetSyncRatio(IQualifiedDouble value)
			{
				ratio = CreateQualifiedDouble((value == null) ? Default.Ratio : value.Value, ratioResolution).Value;
				SetSyncDomain();
			}
		}
}
