namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// Represents a Pulse Setting General Operations.
    /// <para>This class will not be used directly by users and its sub-classes are made public.</para>
    /// </summary>
    public abstract class SmuPulseSetup : Setup, ISmuPulseSetup
    {
        #region [Default related]

        public class Default
        {
            #region [Mode]
            /// <summary>
            /// 10m
            /// </summary>
            public const double Period = 0.01;
            #endregion [Mode]

            #region [Pulse related]
            /// <summary>
            /// 1m
            /// </summary>
            public const double Duration = 0.001;
            #endregion [Pulse related]
        }

        #endregion [Default related]

        #region [Limits]

        private const double minPeriod = 0.005;
        private const double maxPeriod = 1.0;
        private const double minDuration = 0.0005;
        private const double maxDuration = 0.1;
        private const double minOffTime = 0.004;

        private static readonly IQualifiedDouble[] typicalPeriods = new IQualifiedDouble[]
        {
            new FullScaleQualifiedDouble(0.005),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.02),
            new FullScaleQualifiedDouble(0.05),
            new FullScaleQualifiedDouble(0.1)
        };

        private static readonly IQualifiedDouble[] typicalDurations = new IQualifiedDouble[]
        {
            new FullScaleQualifiedDouble(0.0005),
            new FullScaleQualifiedDouble(0.001),
            new FullScaleQualifiedDouble(0.002),
            new FullScaleQualifiedDouble(0.005),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.02),
            new FullScaleQualifiedDouble(0.05),
            new FullScaleQualifiedDouble(0.1)
        };

        #endregion [Limits]

        #region [Constructors]

        protected bool enabled = default(bool);
        private SmuDescriptor smuDscr;

        private Smu smu;
        private Pt pt;

        /// <summary>
        /// Constructs a SmuPulseSetup.
        /// </summary>
        public SmuPulseSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// Constructs a SmuPulseSetup.
        /// </summary>
        /// <param name="context">the context.</param>
        /// <param name="smuDscr">the SmuDescriptor.</param>
        public SmuPulseSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            this.enabled = false;
            this.smuDscr = Verify.NotNull(smuDscr);
            this.smu = null;
            this.pt = new Pt();
            this.pt.PeriodValue = Default.Period;
            this.pt.DurationValue = Default.Duration;
        }

        /// <summary>
        /// Constructs a SmuPulseSetup.
        /// </summary>
        /// <param name="x">the SmuPulseSetup to clone.</param>
        protected SmuPulseSetup(SmuPulseSetup x)
            : base(x)
        {
            this.enabled = x.enabled;
            this.smuDscr = x.smuDscr.Clone();
            this.smu = null;
            this.pt = (Pt) x.pt.Clone();
        }

        #endregion [Constructors]

        #region [Properties]

        /// <summary>
        /// Gets whether this setting is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return this.enabled; }
        }

        ISmuDescriptor ISmuPulseSetup.SmuDscr
        {
            get { return this.smuDscr; }
        }

        /// <summary>
        /// Gets/sets the target SMU.
        /// </summary>
        public SmuDescriptor SmuDscr
        {
            get { return this.smuDscr; }

            set { this.smu = SecureSmu(this.smuDscr = Verify.NotNull(value)); }
        }

        /// <summary>
        /// Gets/sets the Pulse Period.
        /// <para>Set period time of pulse output, in Seconds.</para>
        /// </summary>
        public virtual IQualifiedDouble Period
        {
            get
            {
                return this.pt.Period;
            }
            set
            {
                this.SetPeriod(value);
            }
        }

        /// <summary>
        /// Gets all the values for Period.
        /// </summary>
        public IQualifiedDouble[] Periods
        {
            get { return typicalPeriods; }
        }

        /// <summary>
        /// Gets/sets the Pulse Duration.
        /// <para>Set pulse width of pulse output, in Seconds.</para>
        /// </summary>
        public virtual IQualifiedDouble Duration
        {
            get
            {
                return this.pt.Duration;
            }
            set
            {
                this.SetDuration(value);
            }
        }

        /// <summary>
        /// Gets all the values for Duration.
        /// </summary>
        public IQualifiedDouble[] Durations
        {
            get { return typicalDurations; }
        }

        /// <summary>
        /// Gets/sets the Pulse Base.
        /// <para>For the pulsed source mode, this indicates the output values before and after the pulse output (base data).</para>
        /// </summary>
        public virtual IQualifiedDouble PulseBase
        {
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }

        /// <summary>
        /// Gets the typical values for the pulse base.
        /// </summary>
        public abstract IQualifiedDouble[] PulseBases
        {
            get;
        }

        /// <summary>
        /// Inactivates this setting.
        /// </summary>
        public void Disable()
        {
            this.enabled = false;
        }

        /// <summary>
        /// Sets the time from execution of trigger to start of pulse action, in Seconds.
        /// </summary>
        /// <param name="value">hold time, in Seconds.</param>
        public void SetHoldTime(IQualifiedDouble value)
        {
            this.pt.HoldTime = value;
        }

        #endregion [Properties]

        #region [Setup related]

        /// <summary>
        /// Presets based on the ISetContext.
        /// </summary>
        /// <param name="context">ISetupContext.</param>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            this.Preset();
        }

        /// <summary>
        /// Sets up this Setup.
        /// </summary>
        public override void SetUp()
        {
            this.Inspect();
            Context.Cuio.Write(this.pt);
        }

        #endregion [Setup related]

        #region [Implemented method]

        /// <summary>
        /// Gets the Smu instance. 
        /// </summary>
        /// <returns>Smu.</returns>
        protected Smu GetSmu()
        {
            return null == this.smu ? this.smu = SecureSmu(this.smuDscr) : this.smu;
        }

        /// <summary>
        /// Gets the base (offset) value of the pulse.
        /// </summary>
        protected abstract IQualifiedDouble GetPulseBase();

        /// <summary>
        /// Sets the base (offset) value of the pulse.
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        protected abstract void SetPulseBase(IQualifiedDouble value);

        #endregion [Implemented method]

        #region [Private method]

        #region [Preset related]

        /// <summary>
        /// Presets the Setup with the default values.
        /// </summary>
        private void Preset()
        {
            this.smu = SecureSmu(this.smuDscr);
        }
        #endregion [Preset related]

        #region [Set method]

        /// <summary>
        /// Sets the effective pulse period of all SMUs that are being output or will be output in a pulsed mode.
        /// <para>ERROR-410: The period settings allows the range from 0.005 to 1 second.</para>
        /// </summary>
        /// <param name="value">pulse period, in Seconds.</param>
        private void SetPeriod(IQualifiedDouble value)
        {
            IQualifiedDouble period = this.pt.Period;
            period.Value = (value == null) ? Default.Period : value.Value;
            if (period.Value < minPeriod ||
                period.Value > maxPeriod)
            {
                throw new SmuPulsePeriodOutOfRangeException(minPeriod, maxPeriod);
            }
            this.pt.Period = period;
        }

        /// <summary>
        /// Sets the effective pulse width of all SMUs that are being output or will be output in pulsed mode.
        /// <para>ERROR-411: The pulse width setting allows the range from 0.0005 to 0.1 second.</para>
        /// </summary>
        /// <param name="value">pulse width, in Seconds.</param>
        private void SetDuration(IQualifiedDouble value)
        {
            IQualifiedDouble duration = this.pt.Duration;
            duration.Value = (value == null) ? Default.Duration : value.Value;
            if (duration.Value < minDuration ||
                duration.Value > maxDuration)
            {
                throw new SmuPulseWidthOutOfRangeException(minDuration, maxDuration);
            }
            this.pt.Duration = duration;
        }

        #endregion [Set method]

        #region [Verify method]

        /// <summary>
        /// Verifies the parameters validity based on the hardware specifications.
        /// </summary>
        private void Inspect()
        {
            this.InspectDutyCycle();
        }

        /// <summary>
        /// Inspects the duty cycle of the pulse sequence.
        /// <para>pulse period - pulse width &gt;= 0.004 sec.</para>
        /// </summary>
        private void InspectDutyCycle()
        {
            IQualifiedDouble offTime = this.pt.Period;
            offTime.Value = this.pt.Period.Value - this.pt.Duration.Value;
            if (offTime.Value < minOffTime)
            {
                throw new SmuPulseDutyCycleOutOfRangeException(minOffTime);
            }
        }

        #endregion [Verify method]

        #endregion [Private method]
    }
}
